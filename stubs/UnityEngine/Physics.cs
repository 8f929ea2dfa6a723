// Stand-in for Unity's physics, raycasts only: box and capsule colliders taken as boxes along the
// world axes, the nearest enabled collider of an active object that a ray crosses. Every object
// is on layer 0. No triggers, no collisions.
using System;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        internal abstract Vector3 Extents { get; }
        internal abstract Vector3 Centre { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Extents => size * 0.5f;
        internal override Vector3 Centre => center;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override Vector3 Extents => new Vector3(radius, height / 2, radius);
        internal override Vector3 Centre => center;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = ~0)
        {
            hit = default;
            if ((layerMask & 1) == 0) return false;
            float best = maxDistance;
            foreach (var c in Engine.Live().SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled))
            {
                Vector3 mid = c.transform.position + c.Centre, e = c.Extents;
                // Starting the slab test at zero makes a ray whose origin lies inside a box hit it
                // at distance 0, while Unity's raycasts skip colliders that contain the origin.
                float near = 0, far = best;
                if (!Slab(ray.origin.x, ray.direction.x, mid.x, e.x, ref near, ref far)
                    || !Slab(ray.origin.y, ray.direction.y, mid.y, e.y, ref near, ref far)
                    || !Slab(ray.origin.z, ray.direction.z, mid.z, e.z, ref near, ref far)) continue;
                best = near;
                hit = new RaycastHit { collider = c, distance = near };
            }
            return hit.collider != null;
        }

        static bool Slab(float origin, float dir, float mid, float extent, ref float near, ref float far)
        {
            if (Math.Abs(dir) < 1e-9f) return Math.Abs(origin - mid) <= extent;
            float t1 = (mid - extent - origin) / dir, t2 = (mid + extent - origin) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
