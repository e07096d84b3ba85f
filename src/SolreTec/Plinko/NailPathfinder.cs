/*
 * Finds a route for a ball between two nails with an A*-style search over the Near links of each
 * nail. Awake indexes the nails by grid position into the Model's "NailDictionary". FindPath
 * allows only downward and sideways moves, adds a random amount to each heuristic so repeated
 * searches can take different routes, and returns the route as PathItems from start to end. The
 * open and closed lists are fields reused by each call, so searches must not overlap.
 */
using System.Collections.Generic;
using System.Linq;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.Path;
using UnityEngine;

namespace SolreTec.Plinko
{
    public class NailPathfinder : MonoBehaviourLight
    {
        public int RandomHMin;
        public int RandomHMax = 3;
        public Nail[] Nails;
        
        private List<PathFinderNode> openList = new List<PathFinderNode>();
        private List<PathFinderNode> closedList = new List<PathFinderNode>();

        [Space(10)]
        public Nail DEV_Start;
        public Nail DEV_End;
        public PathItem[] DEV_testPath;

        public void Awake()
        {
            var dict = new Dictionary<Vector2Int, Nail>();
            foreach (var nail in Nails)
            {
                // Two nails with the same Position make Add throw.
                dict.Add(nail.Position, nail);
            }
            Model.Set("NailDictionary", dict);
        }
        
        internal class PathFinderNode
        {
            public Nail Nail;
            public Vector2Int Pos;
            public PathFinderNode Parent;
            /// <summary>
            /// Direction taken from the parent into this node; OrderPathFromLastNode uses it to
            /// pick the parent's matching Near item.
            /// </summary>
            public PathItem.Dirs NextDir;
            
            public int F; //Score: G + H
            public int G; //Steps
            public int H; //H - Heuristic distance value
        }
        
        public PathItem[] FindPath(Nail start, Nail end)
        {
            PathFinderNode currentNode = null;

            int step = 0;
            openList.Clear();
            closedList.Clear();
            
            // The start node has F of 0, so it is expanded first.
            openList.Add(new PathFinderNode()
            {
                Nail = start,
                Pos = start.Position,
                Parent = null,
            });
            
            int nodesVisited = 0;
            while (openList.Count > 0)
            {
                //Iterate a lowest F score node from list
                var lowest = openList.Min(l => l.F);
                // On equal F the node added earliest wins; both lookups scan the whole list on
                // every iteration.
                currentNode = openList.First(l => l.F == lowest);

                //Add the current square to the closed list
                closedList.Add(currentNode);
                nodesVisited++;

                //Remove it from the open list
                openList.Remove(currentNode);

                //If we added the destination to the closed list, we've found a path
                if (currentNode.Pos == end.Position)
                {
                    print("Path Found! nodesVisited: " + nodesVisited);
                    return OrderPathFromLastNode(currentNode);
                }

                var legalNearNodes = GetLegalNearPoints(currentNode.Nail, end);
                // G is set from this count of expansions, so it grows with every node expanded
                // rather than with the node's depth.
                step++;

                foreach (var node in legalNearNodes)
                {
                    if (closedList.Exists(l => l.Pos == node.Pos))
                    {
                        continue;
                    }

                    if (!openList.Exists(l => l.Pos == node.Pos))
                    {
                        node.G = step;
                        // H already holds the direction penalty from GetLegalNearPoints, hence +=.
                        // A sideways node 3 cells from the end with a random 1 gets 4 + 3 + 1 = 8.
                        // The integer Random.Range excludes its maximum, so the +1 makes
                        // RandomHMax reachable.
                        node.H += HeuristicDistance(node.Pos.x, node.Pos.y, end.Position.x, end.Position.y) + Random.Range(RandomHMin, RandomHMax + 1);
                        node.F = node.G + node.H;
                        node.Parent = currentNode;
                        openList.Add(node);
                    }
                    else if (openList.Find(l => l.Pos == node.Pos) is var open && step + open.H < open.F)
                    {
                        open.G = step;
                        open.F = open.G + open.H;
                        open.Parent = currentNode;
                    }
                }
            }

            Log.Info("Path from " + start.name + " -> " + end.name + " is NOT Found! nodesVisited: " + nodesVisited);
            // An empty array means no route was found.
            return new PathItem[0];
        }

        //Manhattan distance
        private static int HeuristicDistance(int x, int y, int targetX, int targetY)
        {
            return Mathf.Abs(targetX - x) + Mathf.Abs(targetY - y);
        }

        private static PathItem[] OrderPathFromLastNode(PathFinderNode endNode)
        {
            var resultedPathStack = new Stack<PathItem>();
            
            var currentNode = endNode;
            // Walks back from the end node, pushing for each node the parent's Near item in that
            // node's direction. The start item is pushed last, so ToArray, which lists items in
            // pop order, runs from start to end.
            while (currentNode.Parent != null)
            {
                resultedPathStack.Push(
                    currentNode.Parent.Nail.Near.First(x => x.Dir == currentNode.NextDir));
                currentNode = currentNode.Parent;
            }
            
            resultedPathStack.Push(new PathItem{Nail = currentNode.Nail, GridPos = currentNode.Nail.Position});
            
            return resultedPathStack.ToArray();
        }
        
        private static PathFinderNode[] GetLegalNearPoints(Nail source, Nail end)
        {
            // Drops blocked items, exits, upward moves and any Win item that does not belong to
            // the end nail, so a path can only reach its own target gate.
            var filteredNear = source.Near.Where(x => 
                x.Type != PathItem.Types.CantMove && 
                x.Type != PathItem.Types.Out &&
                x.Dir != PathItem.Dirs.TopLeft && 
                x.Dir != PathItem.Dirs.TopRight &&
                (x.Type != PathItem.Types.Win || x.Nail == end));

            // On the end nail's row only sideways moves remain, so the search cannot descend below
            // its target.
            if (source.Position.y == end.Position.y)
            {
                filteredNear = filteredNear.Where(x => 
                    x.Dir != PathItem.Dirs.BottomLeft && 
                    x.Dir != PathItem.Dirs.BottomRight);
            }
            
            var setArray = filteredNear.ToArray();

            
            var nodes = new PathFinderNode[setArray.Length];
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i] = new PathFinderNode();
                nodes[i].NextDir = setArray[i].Dir;
                nodes[i].Pos = setArray[i].GridPos;
                if (setArray[i].Nail != null)
                {
                    nodes[i].Nail = setArray[i].Nail;
                }

                // Sideways moves carry a penalty of 4 and downward moves none, so the search
                // prefers descending.
                nodes[i].H = nodes[i].NextDir switch
                {
                    PathItem.Dirs.Right => 4,
                    PathItem.Dirs.Left => 4,
                    PathItem.Dirs.TopLeft => 8,
                    PathItem.Dirs.TopRight => 8,
                    _ => 0
                };
            }

            return nodes;
        }
        
        public void TryMakeTestPath()
        {
            DEV_testPath = FindPath(DEV_Start, DEV_End);
        }

        public void LoadNailsInArray()
        {
            // Fills Nails from the direct children in order; a child without a Nail component
            // leaves a null entry.
            Nails = new Nail[transform.childCount];
            for (int i = 0; i < Nails.Length; i++)
            {
                Nails[i] = transform.GetChild(i).GetComponent<Nail>();
            }
        }
    }
}
