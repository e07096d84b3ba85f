/*
 * Builds the Frogger game's object tree. The root holds the FSM and a camera child, plus a scroll
 * whose World content carries GameLogic. Under World sit the start, ten lanes, end, traffic pool,
 * moped, gift, frog and coin particles. Rows are placed by Rect at local y, 200 units a row, and
 * GameLogic is handed the references to these parts.
 */
using SolreTec.Frogger;
using SolreTec.Frogger.Components;
using TMPro;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The Frogger game: its FSM starter, the road of ten lanes with its traffic pool, bonus moped
    /// and gift, the frog, the win coins and the seat's camera.
    /// </summary>
    public static class FroggerPrefab
    {
        public static GameObject Build()
        {
            var root = FrameLoop.CreatePrefab("Frogger");
            root.AddComponent<Canvas>();
            var fsm = root.AddComponent<FroggerGameFSM>();
            Hall.Child(root, "Camera").AddComponent<PlayerCamera>();

            // The scroll and its World content are linked both ways: the scroll's content is
            // World, and GameLogic, which sits on World, keeps the scroll as its Rect.
            var scroll = Rect(root, "Scroll", 0).gameObject.AddComponent<GameplayScroll>();
            var world = Rect(scroll.gameObject, "World", 0);
            scroll.content = world;
            var logic = fsm.LogicInstance = world.gameObject.AddComponent<GameLogic>();
            logic.Rect = scroll;
            logic.WorldObj = world;
            // Rows run from Start at 0, through the lanes at 1 to 10, to End at 11, so End sits at
            // y 2200.
            logic.StartPart = Part<JumpPartSimple>(world, "Start", 0);
            logic.EndPart = Part<JumpPartSimple>(world, "End", 11);
            logic.jumpParts = new RoadPart[10];
            for (int i = 0; i < logic.jumpParts.Length; i++)
            {
                // Lane i goes on row i + 1 with one cone and one value text named Lane i; for i =
                // 0 that is y 200 and the text Lane0.
                var part = logic.jumpParts[i] = Part<RoadPart>(world, "Road" + i, i + 1);
                part.circleAnimator = part.gameObject.AddComponent<Animator>();
                part.coneAnimators = new[] { Hall.Child(part.gameObject, "Cone").AddComponent<Animator>() };
                part.tmpValues = new TextMeshProUGUI[] { Hall.Child(part.gameObject, "Lane" + i).AddComponent<TextMeshProUGUI>() };
            }

            // The car is a separate prefab, outside the tree; the pool has a sizeStart of 4 and
            // takes Traffic as the parent for its objects.
            var car = FrameLoop.CreatePrefab("Car");
            car.AddComponent<RectTransform>();
            var traffic = Hall.Child(world.gameObject, "Traffic");
            logic.RoadPassObjects = traffic.AddComponent<RoadObjsPool>();
            logic.RoadPassObjects.Prefabs = new[] { car.AddComponent<RoadPassAnimation>() };
            logic.RoadPassObjects.sizeStart = 4;
            logic.RoadPassObjects.parent = traffic.transform;
            logic.BonusMoped = Rect(world.gameObject, "Moped", 0).gameObject.AddComponent<RoadPassAnimation>();

            var present = Rect(world.gameObject, "Present", 0).gameObject.AddComponent<PresentBonus>();
            present.Anima = present.gameObject.AddComponent<Animator>();
            present.Particles = present.gameObject.AddComponent<ParticleSystem>();
            present.Amount = Hall.Child(present.gameObject, "Gift").AddComponent<TextMeshProUGUI>();

            var frog = Rect(world.gameObject, "Frog", 0).gameObject.AddComponent<Frog>();
            frog.animator = frog.gameObject.AddComponent<Animator>();
            frog.container = (RectTransform)frog.transform;

            logic.WinCoins = Hall.Child(world.gameObject, "WinCoins").AddComponent<ParticleSystem>();
            logic.BigWinCoins = new[] { Hall.Child(world.gameObject, "BigWinCoins").AddComponent<ParticleSystem>() };
            return root;
        }

        /// <summary>
        /// A lane or road end at row y, with the marker the frog lands on.
        /// </summary>
        private static T Part<T>(RectTransform world, string name, int y) where T : JumpPartSimple
        {
            // Every part, start and end included, gets a Marker child at its own origin.
            var part = Rect(world.gameObject, name, y * 200f).gameObject.AddComponent<T>();
            part.marker = Rect(part.gameObject, "Marker", 0);
            return part;
        }

        private static RectTransform Rect(GameObject parent, string name, float y)
        {
            var rect = Hall.Child(parent, name).AddComponent<RectTransform>();
            // Positions are local, not anchored, so y is measured from the parent's origin.
            rect.localPosition = new Vector3(0f, y, 0f);
            return rect;
        }
    }
}
