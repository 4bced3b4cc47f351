// Stand-in for the Unity engine: 2D bodies, box colliders and ray casts against them.
using System;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1);
        /// <summary>
        /// The box is always centred on the transform, with no offset or rotation. Unity's
        /// BoxCollider2D is also placed by its offset and the object's rotation.
        /// </summary>
        public Bounds bounds => Bounds.Of(transform, size);
    }

    public class BoxCollider2D : Collider2D { }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics2D
    {
        // The nearest box on a layer in layerMask that the ray meets within distance.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            float nearest = distance;
            foreach (var c in Engine.Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                var b = c.bounds;
                float enter = 0, exit = nearest;
                if (Slab(origin.x, direction.x, b.center.x, b.size.x, ref enter, ref exit)
                    && Slab(origin.y, direction.y, b.center.y, b.size.y, ref enter, ref exit)
                    && (hit.collider == null || enter < nearest))
                {
                    nearest = enter;
                    hit.collider = c;
                }
            }
            return hit;
        }

        static bool Slab(float origin, float direction, float center, float size, ref float enter, ref float exit)
        {
            float min = center - size / 2, max = center + size / 2;
            if (MathF.Abs(direction) < 1e-6f) return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            enter = MathF.Max(enter, MathF.Min(t1, t2));
            exit = MathF.Min(exit, MathF.Max(t1, t2));
            return enter <= exit;
        }
    }
}
