using Coffee.UIExtensions;
using SolreTec;
using SolreTec.Balloon;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ZalmeNo.Base;
using ZalmeNo.Model;

namespace Example
{
    /// <summary>
    /// The Balloon game: its FSM starter, the balloon with its tube from the pump to the knot, the
    /// burst, the pull button and the win amount with its effects. In world units: the pump stands
    /// at the bottom left, the knot rises by one a level.
    /// </summary>
    public static class BalloonPrefab
    {
        public static GameObject Build()
        {
            var root = FrameLoop.CreatePrefab("Balloon");
            root.AddComponent<Canvas>();
            root.AddComponent<BalloonGameFSM>();

            var balloon = Rect(root, "Balloon", Vector2.zero).gameObject.AddComponent<BalloonAnimations>();
            balloon.Anima = balloon.gameObject.AddComponent<Animator>();
            balloon.FloorPoint = Rect(root, "Floor", new Vector2(0, -8));
            balloon.TubeFailPoint = Rect(root, "TubeFail", new Vector2(0, -8));
            balloon.TubeEndPoints = new RectTransform[9];
            for (int i = 0; i < balloon.TubeEndPoints.Length; i++)
            {
                balloon.TubeEndPoints[i] = Rect(balloon.gameObject, "Knot" + i, new Vector2(0, i - 4));
            }
            var tube = balloon.TubeSource = Rect(root, "Tube", Vector2.zero).gameObject.AddComponent<BalloonTubePoints>();
            tube.target = tube.GetComponent<UILineRenderer>();
            tube.StartPoint = Rect(root, "Pump", new Vector2(-4, -6));
            balloon.Boom = Rect(balloon.gameObject, "Boom", Vector2.zero).gameObject.AddComponent<BoomAnimation>();
            balloon.Boom.Anima = balloon.Boom.gameObject.AddComponent<Animator>();
            balloon.Boom.gameObject.SetActive(false);
            balloon.gameObject.AddComponent<BalloonClipEvents>().Balloon = balloon;

            var pull = Rect(root, "PullButton", new Vector2(-4, -7)).gameObject.AddComponent<PullButtonAnimator>();
            pull.Anima = pull.gameObject.AddComponent<Animator>();

            var win = Rect(root, "WinAmount", new Vector2(0, 6)).gameObject.AddComponent<WinAmountUI>();
            win.TextObj = Rect(win.gameObject, "WinText", Vector2.zero).gameObject;
            var amount = win.gameObject.AddComponent<CurrencyDataBindAnimatedPro>();
            amount.fieldName = "WinAmount";
            amount.TargetText = win.TextObj.AddComponent<TextMeshProUGUI>();
            win.TextShadow = Rect(win.gameObject, "Shadow", Vector2.zero).gameObject.AddComponent<Image>();
            win.TextShadow.sprite = new Sprite();
            win.Particles = win.gameObject.AddComponent<ParticleSystem>();
            win.Poof = Hall.Child(win.gameObject, "Poof").AddComponent<Animator>();
            win.BigWin = Hall.Child(win.gameObject, "BigWin").AddComponent<Animator>();
            return root;
        }

        private static RectTransform Rect(GameObject parent, string name, Vector2 pos)
        {
            var rect = Hall.Child(parent, name).AddComponent<RectTransform>();
            rect.anchoredPosition = pos;
            return rect;
        }
    }

    /// <summary>
    /// Stands in for the events that the balloon's clips carry in Unity and the headless Animator
    /// does not run: a win clip moves the tube's end to the grown balloon's knot; a lose clip drops
    /// the tube and bursts the balloon, whose boom hides when its own clip ends.
    /// </summary>
    public class BalloonClipEvents : MonoBehaviourExtBind
    {
        public BalloonAnimations Balloon;

        [Bind("BetWin")]
        private void Grown()
        {
            Balloon.A_SwitchEndPoint(System.Math.Min(Model.GetInt("BalloonLVL") + 1, Balloon.TubeEndPoints.Length - 1));
        }

        [Bind("BetLose")]
        private void Burst()
        {
            Balloon.A_LoseTubeAnimation();
            Balloon.A_LoseBoomAnimation(0);
            Invoke(nameof(BoomOver), 0.5f);
        }

        private void BoomOver()
        {
            Balloon.Boom.SetDisable();
        }
    }
}
