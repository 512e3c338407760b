// Stand-in for the A* grid pathfinding library: AstarPath, Seeker, GridGraph with its height and
// collision checks, and ABPath, searched at once by A* over the active graph.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pathfinding;

public class AstarPath : MonoBehaviour {
    public static AstarPath active;
    public readonly AstarData astarData = new AstarData();
    public Heuristic heuristic = Heuristic.Euclidean;

    void Awake() {
        active = this;
    }

    public void Scan() {
        foreach (var graph in astarData.graphs) graph.Scan();
    }

    /// Searches the last graph added, at once.
    public static void StartPath(Path path) {
        // The library queues the request and finishes the path on a later frame; here it is
        // complete before this returns.
        path.Search(active.astarData.graphs.Last(), active.heuristic);
    }
}

public class Seeker : MonoBehaviour {
    /// <summary>
    /// No modifiers run here; the library's Seeker passes each finished path through its attached
    /// modifiers and cancels an earlier unfinished request.
    /// </summary>
    public Path StartPath(Vector3 start, Vector3 end) {
        var path = ABPath.Construct(start, end);
        AstarPath.StartPath(path);
        return path;
    }
}

namespace Pathfinding {
    public enum Heuristic { Manhattan, Euclidean, None }
    public enum NumNeighbours { Four, Eight }

    public class AstarData {
        public readonly List<GridGraph> graphs = new List<GridGraph>();

        public GridGraph AddGraph(Type type) {
            var graph = (GridGraph)Activator.CreateInstance(type);
            graph.active = AstarPath.active;
            graphs.Add(graph);
            return graph;
        }

        public bool RemoveGraph(GridGraph graph) => graphs.Remove(graph);
    }

    public class GraphCollision {
        public bool collisionCheck = true, heightCheck = true, unwalkableWhenNoGround = true;
        public LayerMask heightMask = -1;
        public float fromHeight = 100, diameter = 1;
    }

    public class GridNode {
        public Vector3 position;
        public bool Walkable;
    }

    public class GridGraph {
        public AstarPath active;
        public float nodeSize = 1, maxClimb = 0.4f;
        public int width, depth;
        public Vector3 center;
        public NumNeighbours neighbours = NumNeighbours.Eight;
        public GraphCollision collision = new GraphCollision();
        public GridNode[] nodes;
        Vector2 size;

        public int Width { get => width; set => width = value; }
        public int Depth { get => depth; set => depth = value; }

        public void UpdateSizeFromWidthDepth() {
            size = new Vector2(width * nodeSize, depth * nodeSize);
        }

        /// Lays node (x, z) at center - size/2 + (x+0.5, z+0.5) x nodeSize, on the ground below it when
        /// the height check is on; static solid colliders alone count.
        internal void Scan() {
            // Static solid colliders, bucketed by the node cells their footprints cover.
            var cells = new Dictionary<(int, int), List<(Collider collider, Bounds box)>>();
            var origin = center - new Vector3(size.x, 0, size.y) / 2;
            (int, int) Cell(float x, float z) => (Mathf.FloorToInt((x - origin.x) / nodeSize), Mathf.FloorToInt((z - origin.z) / nodeSize));
            foreach (var c in Physics.Colliders()) {
                // Only non-trigger colliders without a Rigidbody or CharacterController count, as
                // bounding boxes. The collision check ignores layers. The library's physics
                // queries use real collider shapes and a collision mask.
                if (c.isTrigger || c.GetComponent<CharacterController>() != null || c.GetComponent<Rigidbody>() != null) continue;
                var box = c.bounds;
                var (x0, z0) = Cell(box.min.x, box.min.z);
                var (x1, z1) = Cell(box.max.x, box.max.z);
                for (int x = x0 - 1; x <= x1 + 1; x++)
                    for (int z = z0 - 1; z <= z1 + 1; z++) {
                        if (!cells.TryGetValue((x, z), out var list)) cells[(x, z)] = list = new List<(Collider, Bounds)>();
                        list.Add((c, box));
                    }
            }
            nodes = new GridNode[width * depth];
            for (int z = 0; z < depth; z++)
                for (int x = 0; x < width; x++) {
                    var node = nodes[x + z * width] = new GridNode { Walkable = true };
                    var p = origin + new Vector3(x + 0.5f, 0, z + 0.5f) * nodeSize;
                    if (!cells.TryGetValue((x, z), out var statics)) statics = new List<(Collider, Bounds)>();
                    if (collision.heightCheck) {
                        float top = center.y + collision.fromHeight;
                        // Ground is the highest box top over the point and below fromHeight; the
                        // library instead raycasts down from fromHeight onto real surfaces.
                        var ground = statics.Where(s => (collision.heightMask & (1 << s.collider.gameObject.layer)) != 0
                            && s.box.min.x <= p.x && p.x <= s.box.max.x && s.box.min.z <= p.z && p.z <= s.box.max.z && s.box.max.y < top)
                            .Select(s => s.box.max.y).DefaultIfEmpty(float.NaN).Max();
                        if (!float.IsNaN(ground)) p.y = ground;
                        else if (collision.unwalkableWhenNoGround) node.Walkable = false;
                    }
                    if (collision.collisionCheck) {
                        float radius = collision.diameter * nodeSize / 2;
                        // One sphere a unit above the node is tested here, where the library's
                        // default check is a capsule.
                        var sphere = p + Vector3.up;
                        if (statics.Any(s => (new Vector3(Mathf.Clamp(sphere.x, s.box.min.x, s.box.max.x), Mathf.Clamp(sphere.y, s.box.min.y, s.box.max.y),
                            Mathf.Clamp(sphere.z, s.box.min.z, s.box.max.z)) - sphere).sqrMagnitude <= radius * radius)) node.Walkable = false;
                    }
                    node.position = p;
                }
        }

        internal int Nearest(Vector3 position) {
            int best = -1;
            float bestDistance = float.MaxValue;
            for (int i = 0; i < nodes.Length; i++) {
                float d = (nodes[i].position - position).sqrMagnitude;
                if (nodes[i].Walkable && d < bestDistance) { best = i; bestDistance = d; }
            }
            return best;
        }

        /// Walkable neighbours within maxClimb; a diagonal step needs both of its sides walkable.
        internal IEnumerable<int> Neighbours(int index) {
            int x = index % width, z = index / width;
            bool Open(int nx, int nz) => nx >= 0 && nz >= 0 && nx < width && nz < depth && nodes[nx + nz * width].Walkable
                && Math.Abs(nodes[nx + nz * width].position.y - nodes[index].position.y) <= maxClimb;
            foreach (var (dx, dz) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
                if (Open(x + dx, z + dz)) yield return x + dx + (z + dz) * width;
            if (neighbours == NumNeighbours.Four) yield break;
            foreach (var (dx, dz) in new[] { (1, 1), (1, -1), (-1, 1), (-1, -1) })
                if (Open(x + dx, z + dz) && Open(x + dx, z) && Open(x, z + dz)) yield return x + dx + (z + dz) * width;
        }
    }

    public class Path {
        internal Vector3 start, end;
        bool done;
        public bool error;
        public List<Vector3> vectorPath = new List<Vector3>();

        public bool IsDone() => done;
        public Path GetPath() => this;

        public IEnumerator WaitForPath() {
            while (!done) yield return null;
        }

        /// A* from the walkable node nearest start to the one nearest end among those reachable from it;
        /// a graph with no walkable node is an error.
        internal void Search(GridGraph graph, Heuristic heuristic) {
            done = true;
            int from = graph.Nearest(start), to = graph.Nearest(end);
            error = from < 0 || to < 0;
            if (error) return;
            var goal = graph.nodes[to].position;
            float Estimate(int n) {
                var d = graph.nodes[n].position - goal;
                return heuristic == Heuristic.Manhattan ? Math.Abs(d.x) + Math.Abs(d.y) + Math.Abs(d.z) : heuristic == Heuristic.None ? 0 : d.magnitude;
            }
            var cost = new Dictionary<int, float> { [from] = 0 };
            var cameFrom = new Dictionary<int, int>();
            var closed = new HashSet<int>();
            var open = new PriorityQueue<int, float>();
            open.Enqueue(from, Estimate(from));
            while (open.TryDequeue(out int n, out _)) {
                if (!closed.Add(n)) continue;
                if (n == to) break;
                foreach (int m in graph.Neighbours(n)) {
                    float c = cost[n] + Vector3.Distance(graph.nodes[n].position, graph.nodes[m].position);
                    if (closed.Contains(m) || (cost.TryGetValue(m, out float known) && known <= c)) continue;
                    cost[m] = c;
                    cameFrom[m] = n;
                    open.Enqueue(m, c + Estimate(m));
                }
            }
            // Out of reach, the path ends at the reachable node nearest the target: the search has closed them all.
            if (!closed.Contains(to)) to = closed.OrderBy(n => (graph.nodes[n].position - end).sqrMagnitude).First();
            for (int n = to; ; n = cameFrom[n]) {
                vectorPath.Insert(0, graph.nodes[n].position);
                if (n == from) break;
            }
        }
    }

    public class ABPath : Path {
        public static ABPath Construct(Vector3 start, Vector3 end) => new ABPath { start = start, end = end };
    }
}
