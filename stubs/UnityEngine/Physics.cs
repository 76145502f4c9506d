// Stands in for Unity's physics, boxes only: a collider's box is its object's position ± half its world scale.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        internal (Vector3 min, Vector3 max) Box()
        {
            var half = transform.lossyScale * 0.5f;
            return (transform.position - half, transform.position + half);
        }

        internal static bool Touch((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x <= b.max.x + 1e-4f && b.min.x <= a.max.x + 1e-4f && a.min.y <= b.max.y + 1e-4f &&
            b.min.y <= a.max.y + 1e-4f && a.min.z <= b.max.z + 1e-4f && b.min.z <= a.max.z + 1e-4f;

        internal static List<Collider> All() => Engine.objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled).ToList();
    }

    public class BoxCollider : Collider { }

    public class Rigidbody : Component { }

    public class ControllerColliderHit
    {
        internal Collider collider;
        /// <summary>The object of the body the collider belongs to: its own, or a parent's with a Rigidbody.</summary>
        public GameObject gameObject
        {
            get
            {
                for (var t = collider.transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() != null) return t.gameObject;
                return collider.gameObject;
            }
        }
    }

    /// <summary>Moves without being blocked, except that it comes to rest on top of what it falls onto.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            var bottom = Box().min.y;
            transform.position += motion;
            isGrounded = false;
            var others = All().Where(c => c.gameObject != gameObject).ToList();
            foreach (var other in others)
            {
                var box = other.Box();
                if (motion.y < 0 && Touch(Box(), box) && box.max.y <= bottom + 1e-4f && box.max.y > Box().min.y)
                {
                    transform.position += Vector3.up * (box.max.y - Box().min.y);
                    isGrounded = true;
                }
            }
            foreach (var other in others.Where(c => Touch(Box(), c.Box())))
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                    Engine.Send(behaviour, "OnControllerColliderHit", new ControllerColliderHit { collider = other });
        }
    }

    public static class Physics
    {
        /// <summary>A ray meets the boxes of enabled colliders, except those it starts inside, as in Unity.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            var o = new[] { origin.x, origin.y, origin.z };
            var d = new[] { direction.x, direction.y, direction.z };
            foreach (var collider in Collider.All())
            {
                var (min, max) = collider.Box();
                var lo = new[] { min.x, min.y, min.z };
                var hi = new[] { max.x, max.y, max.z };
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    inside &= o[i] > lo[i] && o[i] < hi[i];
                    if (d[i] == 0)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) far = -1;
                        continue;
                    }
                    // Distances along the ray are counted in multiples of direction, which is not
                    // normalized here, so maxDistance is in world units only for a unit direction.
                    // Unity normalizes the direction first.
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = System.Math.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, System.Math.Max(t1, t2));
                }
                if (!inside && near <= far) return true;
            }
            return false;
        }
    }
}
