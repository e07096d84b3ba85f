/*
 * Builds the Cappadocia game's object tree in canvas pixels and returns its root. Every object is
 * made by Node, which adds a RectTransform through Size, sets its size and then its anchored
 * position, so each object here passes through Size exactly once. The root carries the FSM, the
 * win setter and the background scroll, and the cloud pool and its layer sit together on their own
 * child. The balloon owns its flag, while the win flag is a sibling on the root that takes that
 * flag's rect as its source.
 */
using SolreTec.Cappadocia;
using TMPro;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The Cappadocia game's prefab: the FSM starter on a canvas, the scrolled background with its
    /// cloud layer, the balloon with its flag and win flag, the odds and cash texts and the win
    /// setter. In canvas pixels: a 1920 x 1080 screen, the balloon on the ground 400 below its
    /// centre.
    /// </summary>
    public static class CappadociaPrefab
    {
        public static GameObject Build()
        {
            var root = FrameLoop.CreatePrefab("Cappadocia");
            Size(root, new Vector2(1920, 1080));
            root.AddComponent<Canvas>();
            root.AddComponent<CappadociaFSM>();
            root.AddComponent<ViewWinSetter>();

            var scroll = root.AddComponent<BGScroll>();
            // The background is 4000 tall against the 1080 screen; the cast holds because Node has
            // just put a RectTransform on it.
            scroll.BG = (RectTransform)Node(root, "Background", new Vector2(1920, 4000), Vector2.zero).transform;

            var clouds = Node(root, "Clouds", new Vector2(1920, 1080), Vector2.zero);
            var pool = clouds.AddComponent<BGScrollObjectPool>();
            // With a null name, Node sizes the Cloud prefab root itself, so the pooled object's
            // rect is 200 x 100, the same as its InitRect below.
            var cloud = Node(FrameLoop.CreatePrefab("Cloud"), null, new Vector2(200, 100), Vector2.zero).AddComponent<BGScrollObject>();
            cloud.gameObject.AddComponent<UnityEngine.UI.Image>().sprite = new Sprite();
            cloud.InitRect = new Vector2(200, 100);
            pool.prefab = cloud;
            pool.parent = clouds.transform;
            pool.sizeStart = 3;
            var layer = clouds.AddComponent<BGObjectsLayer>();
            layer.Pools = new[] { pool };
            layer.SpawnSides = new BGObjectsLayer.SpawnSide { Top = true };
            layer.StartSpawnHeight = 0;
            // Spawning is limited to the top side, within heights 0 to 20000, with an
            // ObjectDistanceY of 300.
            layer.StopSpawnHeight = 20000;
            layer.ObjectDistanceY = 300;
            layer.Rand = new BGObjectsLayer.RandomData
            {
                RotationSpeedMin = -5, RotationSpeedMax = 5, DistanceMin = 0.5f, DistanceMax = 1,
                SelfSpeedMin = new Vector2(-20, -5), SelfSpeedMax = new Vector2(20, 5), ModifyScale = true
            };

            // The balloon is placed at y -400, the same value given to its GroundY, so it is built
            // standing on the ground.
            var aerostat = Node(root, "Aerostat", new Vector2(300, 400), new Vector2(0, -400)).AddComponent<AerostatAnimations>();
            aerostat.tr = (RectTransform)aerostat.transform;
            aerostat.Anima = aerostat.gameObject.AddComponent<Animator>();
            aerostat.GroundY = -400;
            aerostat.StartY = 0;
            aerostat.FlyYMin = -50;
            aerostat.FlyYMax = 50;
            aerostat.FlyYSpeed = 30;
            aerostat.FlagObj = Node(aerostat.gameObject, "Flag", new Vector2(100, 60), new Vector2(100, 150));

            var flag = aerostat.WinFlag = Node(root, "WinFlag", new Vector2(200, 120), Vector2.zero).AddComponent<WinFlag>();
            // The win flag lives on the root rather than under the balloon, with the balloon's
            // flag rect as its source and its end point 300 above the centre.
            flag.FlagSource = (RectTransform)aerostat.FlagObj.transform;
            flag.End = (RectTransform)Node(root, "WinFlagEnd", Vector2.zero, new Vector2(0, 300)).transform;
            flag.ScaleObj = Node(flag.gameObject, "Scale", new Vector2(200, 120), Vector2.zero).transform;
            flag.WinText = Text(flag.ScaleObj.gameObject, "WinFlagText");
            flag.Coins = Node(flag.gameObject, "Coins", Vector2.zero, Vector2.zero).AddComponent<ParticleSystem>();
            // Built hidden.
            flag.gameObject.SetActive(false);

            var kf = Text(root, "Kf");
            kf.gameObject.AddComponent<ViewKF>().TargetText = kf;
            var cash = Text(root, "Cash");
            cash.gameObject.AddComponent<ViewCashValue>().TargetText = cash;
            return root;
        }

        private static TMP_Text Text(GameObject parent, string name)
        {
            return Node(parent, name, new Vector2(400, 100), Vector2.zero).AddComponent<TextMeshProUGUI>();
        }

        /// <summary>
        /// A child rect of the given size at the given anchored position (the object itself when
        /// name is null).
        /// </summary>
        private static GameObject Node(GameObject parent, string name, Vector2 size, Vector2 pos)
        {
            // A null name reuses parent, so the RectTransform and size go on the given object
            // instead of on a new child.
            var go = name == null ? parent : Hall.Child(parent, name);
            Size(go, size).anchoredPosition = pos;
            return go;
        }

        private static RectTransform Size(GameObject go, Vector2 size)
        {
            var rt = go.AddComponent<RectTransform>();
            rt.sizeDelta = size;
            return rt;
        }
    }
}
