// Plain stand-in for the Unity engine's physics (UnityEngine): the queries are answered from the
// enabled colliders of active objects as axis-aligned boxes, filtered by the layer mask.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        public abstract Bounds bounds { get; }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.position, size); }
        }
    }

    /// <summary>The collider that a character moves with, standing on its position.</summary>
    public sealed class CharacterController : Collider
    {
        public float height { get; set; } = 2f;

        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get { return new Bounds(transform.position, new Vector3(radius * 2f, height, radius * 2f)); }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The nearest collider on the ray within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (Collider collider in Colliders(layerMask))
            {
                float distance;
                if (collider.bounds.IntersectRay(ray, out distance) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider;
        }

        /// <summary>Whether any collider touches the capsule around the segment start..end.</summary>
        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
        {
            return Colliders(layerMask).Any(collider => SqrDistance(collider.bounds, start, end) <= radius * radius);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(collider => collider.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(collider => collider.enabled && (layerMask & 1 << collider.gameObject.layer) != 0);
        }

        /// <summary>The least squared distance from the segment to the box: it is convex along the segment.</summary>
        private static float SqrDistance(Bounds bounds, Vector3 start, Vector3 end)
        {
            float low = 0f;
            float high = 1f;
            for (int i = 0; i < 40; i++)
            {
                float a = low + (high - low) / 3f;
                float b = high - (high - low) / 3f;
                if (bounds.SqrDistance(Vector3.Lerp(start, end, a)) <= bounds.SqrDistance(Vector3.Lerp(start, end, b))) high = b;
                else low = a;
            }
            return bounds.SqrDistance(Vector3.Lerp(start, end, low));
        }
    }
}
