/*
 * Builds the Tower game's prefab tree in code, with no scene asset: Build creates each branch
 * under the root and fills the components' fields with the rects it has just made. Block makes
 * every house block and roof prefab from one template, and Node and Size give each object its
 * RectTransform. Fields are set right after the object they point to is created, so every
 * reference in the finished tree leads to an object inside that tree or to a separate prefab made
 * here.
 */
using SolreTec.Tower;
using TMPro;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The Tower game's prefab: the FSM starter, the tower's logic with its block prefabs, the
    /// swinging claw, the scrolled gameplay and background layers, the miss markers and the win
    /// text. In world units: a 10 x 20 screen, the ground 8 below its centre, blocks 2 x 1.
    /// </summary>
    public static class TowerPrefab
    {
        public static GameObject Build()
        {
            // The root rect is sized to the whole screen. The layer rects below are given the same
            // 10 x 20 size so that they cover it exactly.
            var root = FrameLoop.CreatePrefab("Tower");
            Size(root, new Vector2(10, 20));
            // The FSM sits on the root, but its logic lives on the Gameplay rect; LogicInstance is
            // what links the two.
            var fsm = root.AddComponent<TowerGameFSM>();

            var background = Node(root, "Background", new Vector2(10, 20), Vector2.zero);
            // Background and Gameplay each carry a GameplayScroll and differ only in the setting
            // given here: 0.3 for the background against OnlyY for the gameplay.
            background.AddComponent<GameplayScroll>().DistanceMultiplier = 0.3f;
            var clouds = Node(background, "Clouds", new Vector2(10, 20), Vector2.zero);
            var pool = clouds.AddComponent<BGScrollObjectPoolT>();
            // The cloud prefab is a separate root made by CreatePrefab and is not parented under
            // the tree, so the pool can copy it. Its 2 x 1 rect matches its InitRect.
            var cloud = Node(FrameLoop.CreatePrefab("Cloud"), null, new Vector2(2, 1), Vector2.zero).AddComponent<BGScrollObjectT>();
            cloud.InitRect = new Vector2(2, 1);
            pool.prefab = cloud;
            pool.parent = clouds.transform;
            var layer = clouds.AddComponent<BGObjectsLayerT>();
            layer.TargetParent = (RectTransform)clouds.transform;
            layer.Pools = new[] { pool };
            // Clouds spawn on the left, top and right sides but not at the bottom.
            layer.SpawnSides = new BGObjectsLayerT.SpawnSide { Left = true, Top = true, Right = true };
            layer.StartSpawnHeight = 1;
            layer.StopSpawnHeight = 30;
            layer.ObjectDistanceY = 3;
            layer.ObjectYDistanceRandom = 1;
            // Each range is given as a min and a max. The x self speed is always positive (0.2 to
            // 0.6), while the y self speed is centred on zero (-0.1 to 0.1).
            layer.Rand = new BGObjectsLayerT.RandomData
            {
                RotationSpeedMin = -10, RotationSpeedMax = 10, DistanceMin = 0.5f, DistanceMax = 1,
                SelfSpeedMin = new Vector2(0.2f, -0.1f), SelfSpeedMax = new Vector2(0.6f, 0.1f), ModifyScale = true
            };

            var gameplay = Node(root, "Gameplay", new Vector2(10, 20), Vector2.zero);
            gameplay.AddComponent<GameplayScroll>().OnlyY = true;
            var logic = fsm.LogicInstance = gameplay.AddComponent<GameLogic>();
            // The ground is a zero-sized point, used only for its position.
            logic.GroundPoint = Node(gameplay, "Ground", Vector2.zero, new Vector2(0, -8)).transform;
            logic.HousePartsParent = Node(gameplay, "HouseParts", new Vector2(10, 20), Vector2.zero).transform;
            logic.DropTip = Node(gameplay, "DropTip", new Vector2(4, 1), new Vector2(0, 2));
            logic.DropTip.AddComponent<TextMeshProUGUI>().text = "Drop";
            // RoofSpawn hangs under the root rather than Gameplay, so it does not inherit
            // Gameplay's transform. At y 11 it sits one unit past the screen's half-height of 10.
            logic.TakeRoofSpawnPos = Node(root, "RoofSpawn", Vector2.zero, new Vector2(0, 11)).transform;
            logic.PointPref = (RectTransform)Node(FrameLoop.CreatePrefab("Point"), null, Vector2.zero, Vector2.zero).transform;
            // The base is 3 units wide and every other block is 2 wide.
            logic.HouseBasePref = Block("HouseBase", 3, false);
            logic.HouseBlocksPref = new[] { Block("HouseBlockA", 2, false), Block("HouseBlockB", 2, false) };
            logic.NormalRoofPref = Block("Roof", 2, true);
            logic.GoldRoofPref = Block("GoldRoof", 2, true);

            // The claw is created at (0, 9), the same point as UpPos, so it starts in the up
            // position. DownPos lies 3 units lower.
            var claw = Node(root, "Claw", new Vector2(1, 1), new Vector2(0, 9)).AddComponent<Claw>();
            claw.UpPos = new Vector2(0, 9);
            claw.DownPos = new Vector2(0, 6);
            // Both wires start at -0.5, which is the bottom edge of the 1 x 1 claw.
            claw.WireObj = Node(claw.gameObject, "Wire", Vector2.zero, new Vector2(0, -0.5f)).transform;
            claw.RoofWireObj = Node(claw.gameObject, "RoofWire", Vector2.zero, new Vector2(0, -0.5f)).transform;
            claw.StraightFallCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            // Because of the chained assignment, SlightSlipX and SwingWinX hold the same
            // AnimationCurve instance, so editing one edits the other. The same is true of the Y
            // pair on the next line.
            claw.SlightSlipX = claw.SwingWinX = new AnimationCurve(new Keyframe(0, 0, 0, 2), new Keyframe(1, 1));
            // The first key's out-tangent of -1 makes the curve dip below 0 before it rises to 1.
            claw.SlightSlipY = claw.SwingWinY = new AnimationCurve(new Keyframe(0, 0, 0, -1), new Keyframe(1, 1, 2, 0));

            var miss = Node(root, "MissUI", new Vector2(10, 20), Vector2.zero).AddComponent<MissUIHandler>();
            miss.Anima = miss.gameObject.AddComponent<Animator>();
            miss.LeftObj = (RectTransform)Node(miss.gameObject, "MissL", new Vector2(2, 1), new Vector2(-3, 0)).transform;
            miss.RightObj = (RectTransform)Node(miss.gameObject, "MissR", new Vector2(2, 1), new Vector2(3, 0)).transform;

            var win = Node(root, "WinText", new Vector2(6, 2), new Vector2(0, 4)).AddComponent<WinText>();
            win.Anima = win.gameObject.AddComponent<Animator>();
            win.WinAmountText = Node(win.gameObject, "WinAmount", new Vector2(6, 2), Vector2.zero).AddComponent<TextMeshProUGUI>();
            win.Coins = Node(win.gameObject, "Coins", Vector2.zero, Vector2.zero).AddComponent<ParticleSystem>();
            return root;
        }

        /// <summary>
        /// A block prefab standing on its bottom centre, with its landing top, tilting image and,
        /// but for the base, the flag with the floor's odds.
        /// </summary>
        private static HouseBlock Block(string name, float width, bool roof)
        {
            var go = FrameLoop.CreatePrefab(name);
            // With the pivot at (0.5, 0), the block's anchored position refers to its bottom edge.
            Size(go, new Vector2(width, 1)).pivot = new Vector2(0.5f, 0);
            var block = go.AddComponent<HouseBlock>();
            block.RoofObj = roof;
            block.WireAnchoredPos = new Vector2(0, -1.5f);
            block.TopPoint = (RectTransform)Node(go, "Top", new Vector2(width, 0), new Vector2(0, 0.5f)).transform;
            block.ImageTr = (RectTransform)Node(go, "Image", new Vector2(width, 1), Vector2.zero).transform;
            block.ImageTr.gameObject.AddComponent<UnityEngine.UI.Image>().sprite = new Sprite();
            // The base is recognised only by its name. Renaming "HouseBase" in Build would give
            // the base an Animator and a Flag as well.
            if (name != "HouseBase")
            {
                block.Anima = go.AddComponent<Animator>();
                block.ValueText = Node(go, "Flag", new Vector2(1, 0.5f), new Vector2(1, 0.5f)).AddComponent<TextMeshProUGUI>();
            }
            return block;
        }

        /// <summary>
        /// A child rect of the given size at the given anchored position (the object itself when
        /// name is null).
        /// </summary>
        private static GameObject Node(GameObject parent, string name, Vector2 size, Vector2 pos)
        {
            var go = name == null ? parent : Hall.Child(parent, name);
            Size(go, size).anchoredPosition = pos;
            return go;
        }

        /// <summary>
        /// This adds the RectTransform instead of fetching an existing one. Each object therefore
        /// passes through Size only once, either directly or through Node.
        /// </summary>
        private static RectTransform Size(GameObject go, Vector2 size)
        {
            var rt = go.AddComponent<RectTransform>();
            rt.sizeDelta = size;
            return rt;
        }
    }
}
