// Stand-in for Unity's engine: 2D colliders and point queries. A query at a point returns every
// active, enabled box whose world rectangle (size and offset scaled by the transform) holds it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        internal virtual bool Contains(Vector2 p) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override bool Contains(Vector2 p)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(offset);
            float hw = System.Math.Abs(size.x * s.x) / 2f, hh = System.Math.Abs(size.y * s.y) / 2f;
            return p.x >= c.x - hw && p.x <= c.x + hw && p.y >= c.y - hh && p.y <= c.y + hh;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider?.transform;
        public Vector2 point { get; internal set; }
    }

    public enum SimulationMode2D { FixedUpdate, Script }

    public static class Physics2D
    {
        public static SimulationMode2D simulationMode { get; set; }
        public static bool Simulate(float step) => true;
        public static void SyncTransforms() { }

        // Nearest first: by world z (the camera looks along +z), then the later-made object first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Component c in Engine.components)
                if (c is Collider2D col && col.IsLive && col.isActiveAndEnabled && col.Contains(origin)) hits.Add(col);
            return hits.OrderBy(h => h.transform.position.z).ThenByDescending(h => h.id)
                .Select(h => new RaycastHit2D { collider = h, point = origin }).ToArray();
        }
    }
}
