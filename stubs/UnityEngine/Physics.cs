// Stand-in for the Unity engine, which no registry serves: box colliders as axis-aligned boxes,
// ray casts against them, and the overlaps that raise OnTriggerEnter.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger { get; set; }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal bool Live
        {
            get { return this != null && enabled; }
        }

        internal bool Overlaps(Collider other)
        {
            Bounds a = bounds, b = other.bounds;
            const float touch = 0.001f;
            return a.min.x < b.max.x - touch && b.min.x < a.max.x - touch
                && a.min.y < b.max.y - touch && b.min.y < a.max.y - touch
                && a.min.z < b.max.z - touch && b.min.z < a.max.z - touch;
        }
    }

    /// <summary>
    /// An axis-aligned box at its transform's position, its size scaled; it does not turn with
    /// the transform.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public struct RaycastHit
    {
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Finds the nearest enabled, non-trigger collider that the ray enters within the distance.
        /// A collider that holds the origin is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit {distance = float.MaxValue};
            var dir = direction.normalized;
            foreach (var collider in Engine.Components.OfType<Collider>()) {
                if (!collider.Live || collider.isTrigger) continue;
                var distance = Enter(collider.bounds, origin, dir);
                if (distance <= maxDistance && distance < hitInfo.distance) {
                    hitInfo = new RaycastHit {distance = distance, point = origin + dir * distance, collider = collider};
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// The distance along the ray at which it enters the box, or infinity when it misses the
        /// box or starts inside it.
        /// </summary>
        private static float Enter(Bounds box, Vector3 origin, Vector3 dir)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = {origin.x, origin.y, origin.z}, d = {dir.x, dir.y, dir.z};
            float[] min = {box.min.x, box.min.y, box.min.z}, max = {box.max.x, box.max.y, box.max.z};
            for (var i = 0; i < 3; i++) {
                if (d[i] == 0f) {
                    if (o[i] < min[i] || o[i] > max[i]) return float.PositiveInfinity;
                    continue;
                }
                var t1 = (min[i] - o[i]) / d[i];
                var t2 = (max[i] - o[i]) / d[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near >= 0f && near <= far ? near : float.PositiveInfinity;
        }
    }
}
