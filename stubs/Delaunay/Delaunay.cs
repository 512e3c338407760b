// Stand-in for the Delaunay/Voronoi library: Voronoi.SpanningTree gives the spanning tree of the
// sites by Kruskal's algorithm, each edge holding the very points it was given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Delaunay {
    using Geo;

    public enum KruskalType { MINIMUM, MAXIMUM }

    public class Voronoi {
        readonly List<Vector2> sites;

        /// <summary>
        /// colors and plotBounds are ignored here; the library keeps them.
        /// </summary>
        public Voronoi(List<Vector2> points, List<uint> colors, Rect plotBounds) {
            sites = points;
        }

        public List<LineSegment> SpanningTree(KruskalType type = KruskalType.MINIMUM) {
            // Every pair competes; the library takes only Delaunay edges, so MAXIMUM trees can
            // differ.
            var edges = new List<(int a, int b, float length)>();
            for (int i = 0; i < sites.Count; i++)
                for (int j = i + 1; j < sites.Count; j++) edges.Add((i, j, (sites[i] - sites[j]).magnitude));
            var ordered = type == KruskalType.MINIMUM ? edges.OrderBy(e => e.length) : edges.OrderByDescending(e => e.length);
            var set = Enumerable.Range(0, sites.Count).ToArray();
            int Find(int i) => set[i] == i ? i : set[i] = Find(set[i]);
            var tree = new List<LineSegment>();
            foreach (var (a, b, _) in ordered) {
                int ra = Find(a), rb = Find(b);
                if (ra == rb) continue;
                set[ra] = rb;
                tree.Add(new LineSegment(sites[a], sites[b]));
            }
            return tree;
        }
    }
}

namespace Delaunay.Geo {
    public class LineSegment {
        public Vector2? p0, p1;

        public LineSegment(Vector2? p0, Vector2? p1) {
            this.p0 = p0;
            this.p1 = p1;
        }
    }
}
