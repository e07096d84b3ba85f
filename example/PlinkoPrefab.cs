using System.Collections.Generic;
using System.Linq;
using SolreTec.Plinko;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The Plinko game's prefab, in canvas pixels: the FSM starter, GameLogic and GatesData on the
    /// root; a staggered board of nails (grid x doubled: a row's nails at every second x, rows
    /// shifted by one; even rows hold 8 nails from x 0 to 14, odd rows 7) whose edge nails of even
    /// rows let a ball fall out; the eight gates under the last row, each with its gate nail; the
    /// swinging aim ball over row 0; the pools of balls and of edge hints.
    /// </summary>
    public static class PlinkoPrefab
    {
        private const int Rows = 8, LastX = 14;
        private const float StepX = 30, StepY = 55, Top = 240;

        public static GameObject Build()
        {
            var root = FrameLoop.CreatePrefab("Plinko");
            Node(root, null, Vector2.zero);
            root.AddComponent<Canvas>();
            var fsm = root.AddComponent<PlinkoGameFSM>();
            var logic = fsm.LogicInstance = root.AddComponent<GameLogic>();
            root.AddComponent<GatesData>().StartData = Enumerable.Range(0, 4).Select(_ => new GatesData.Data
            {
                GateSprite = new Sprite(), LabelSprite = new Sprite(), LabelMaterial = new Material(), WinEffect1 = new Sprite(), WinEffect2 = new Sprite()
            }).ToArray();

            var board = Node(root, "Board", Vector2.zero);
            var nails = new Dictionary<Vector2Int, Nail>();
            for (int y = 0; y < Rows; y++)
            {
                for (int x = y % 2; x <= LastX - y % 2; x += 2)
                {
                    nails[new Vector2Int(x, y)] = NewNail(board, x, y);
                }
            }

            // Sorted odds go to Gates in order, so the lowest lands in the middle, the highest at
            // the edges.
            var gates = new Dictionary<Vector2Int, PlinkoGate>();
            logic.Gates = new[] { 3, 4, 2, 5, 1, 6, 0, 7 }.Select(i => NewGate(root, i, gates)).ToArray();
            foreach (var nail in nails.Values)
            {
                var p = nail.Position;
                nail.Near = new[]
                {
                    Item(PathItem.Dirs.Right, p.x + 2, p.y, nails, gates),
                    Item(PathItem.Dirs.BottomRight, p.x + 1, p.y + 1, nails, gates),
                    Item(PathItem.Dirs.BottomLeft, p.x - 1, p.y + 1, nails, gates),
                    Item(PathItem.Dirs.Left, p.x - 2, p.y, nails, gates),
                    Item(PathItem.Dirs.TopLeft, p.x - 1, p.y - 1, nails, gates),
                    Item(PathItem.Dirs.TopRight, p.x + 1, p.y - 1, nails, gates),
                };
            }
            logic.Pathfinder = board.AddComponent<NailPathfinder>();
            logic.Pathfinder.Nails = nails.Values.ToArray();

            var aim = Node(root, "Aim", new Vector2(0, Top + 60));
            ((RectTransform)aim.transform).sizeDelta = new Vector2(LastX * StepX, 0);
            logic.AimBall = aim.AddComponent<AimBallController>();
            logic.AimBall.StartNails = nails.Values.Where(n => n.Position.y == 0).OrderBy(n => n.Position.x).ToArray();
            logic.AimBall.BallObj = Node(aim, "AimBall", Vector2.zero).transform;
            logic.AimBall.Alpha = logic.AimBall.BallObj.gameObject.AddComponent<CanvasGroup>();

            var balls = Node(root, "Balls", Vector2.zero);
            logic.BallsParent = balls.transform;
            logic.BallPool = balls.AddComponent<BallsPool>();
            logic.BallPool.parent = balls.transform;
            logic.BallPool.prefab = NewBall();

            var outUI = root.AddComponent<OutUIHandler>();
            outUI.LeftPool = HintPool(root, "OutLeft", -LastX * StepX / 2 - 40);
            outUI.RightPool = HintPool(root, "OutRight", LastX * StepX / 2 + 40);
            return root;
        }

        private static Vector2 At(int x, int y) => new Vector2((x - LastX / 2) * StepX, Top - y * StepY);

        private static Nail NewNail(GameObject parent, int x, int y)
        {
            var nail = Node(parent, $"Nail {x},{y}", At(x, y)).AddComponent<Nail>();
            nail.Init(new Vector2Int(x, y));
            nail.HitImage = Node(nail.gameObject, "Hit", Vector2.zero).AddComponent<Image>();
            return nail;
        }

        /// <summary>
        /// The gate at position index of the row under the board, with its gate nail.
        /// </summary>
        private static PlinkoGate NewGate(GameObject root, int index, Dictionary<Vector2Int, PlinkoGate> gates)
        {
            var pos = new Vector2Int(index * 2, Rows);
            var gate = Node(root, $"Gate {index}", At(pos.x, pos.y)).AddComponent<PlinkoGate>();
            gate.GateType = Mathf.Abs(2 * index - 7) / 2;
            gate.Anima = gate.gameObject.AddComponent<Animator>();
            gate.RelatedNail = NewNail(gate.gameObject, pos.x, pos.y);
            gate.RelatedNail.transform.localPosition = Vector3.zero;
            gate.GateImage = Node(gate.gameObject, "Gate", Vector2.zero).AddComponent<Image>();
            gate.WinLabel = Node(gate.gameObject, "Label", Vector2.zero).AddComponent<Image>();
            gate.WinText = Node(gate.gameObject, "Odds", Vector2.zero).AddComponent<TextMeshProUGUI>();
            gate.WinEffect1 = Node(gate.gameObject, "Effect1", Vector2.zero).AddComponent<Image>();
            gate.WinEffect2 = Node(gate.gameObject, "Effect2", Vector2.zero).AddComponent<Image>();
            gate.WinParticles = Node(gate.gameObject, "Particles", Vector2.zero).AddComponent<ParticleSystem>();
            gates[pos] = gate;
            return gate;
        }

        /// <summary>
        /// The neighbour in one direction: a gate (Win), a nail, off the board downward (Out), or
        /// nothing (CantMove).
        /// </summary>
        private static PathItem Item(PathItem.Dirs dir, int x, int y, Dictionary<Vector2Int, Nail> nails, Dictionary<Vector2Int, PlinkoGate> gates)
        {
            var item = new PathItem { Dir = dir, GridPos = new Vector2Int(x, y), Type = PathItem.Types.CantMove };
            if (gates.TryGetValue(item.GridPos, out var gate))
            {
                item.Type = PathItem.Types.Win;
                item.Gate = gate;
                item.Nail = gate.RelatedNail;
            }
            else if (nails.TryGetValue(item.GridPos, out var nail))
            {
                item.Type = PathItem.Types.NextPin;
                item.Nail = nail;
            }
            else if (dir == PathItem.Dirs.BottomLeft || dir == PathItem.Dirs.BottomRight)
            {
                item.Type = PathItem.Types.Out;
            }
            return item;
        }

        private static PlinkoBall NewBall()
        {
            var go = FrameLoop.CreatePrefab("PlinkoBall");
            Node(go, null, Vector2.zero);
            var ball = go.AddComponent<PlinkoBall>();
            ball.BallRotation = Node(go, "Image", Vector2.zero).transform;
            ball.StartPart = Part(0.2f, 10, 0.5f);
            ball.DownParts = new[] { Part(0.3f, 20, 0.4f), Part(0.35f, 25, 0.3f) };
            ball.SideParts = new[] { Part(0.35f, 30, 0.5f) };
            ball.BouncePart = Part(0.4f, 10, 0.5f);
            return ball;
        }

        private static PlinkoBall.AnimationPart Part(float duration, float midY, float midX)
        {
            return new PlinkoBall.AnimationPart
            {
                Duration = duration, MidpointYMin = midY / 2, MidpointYMax = midY, MidpointX_NormalizedMin = midX - 0.1f, MidpointX_NormalizedMax = midX + 0.1f
            };
        }

        private static OutUIPool HintPool(GameObject root, string name, float x)
        {
            var pool = Node(root, name, new Vector2(x, 0)).AddComponent<OutUIPool>();
            pool.parent = pool.transform;
            var hint = FrameLoop.CreatePrefab("OutHint");
            hint.AddComponent<Animator>();
            pool.prefab = hint.AddComponent<OutUIHint>();
            return pool;
        }

        /// <summary>
        /// A rect at the given anchored position under the parent (the object itself when name is
        /// null).
        /// </summary>
        private static GameObject Node(GameObject parent, string name, Vector2 pos)
        {
            var go = name == null ? parent : Hall.Child(parent, name);
            go.AddComponent<RectTransform>().anchoredPosition = pos;
            return go;
        }
    }
}
