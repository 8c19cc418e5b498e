// Stand-in for the Unity engine's physics, not the engine: ground queries answered from pieces of
// plane that the host lays out, and a CharacterController that keeps out of them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide,
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }
    }

    public struct Bounds
    {
        public Vector3 center { get; set; }

        public Vector3 min { get; set; }
    }

    public static class Physics
    {
        internal static readonly List<Ground> _ground = new List<Ground>();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction query)
        {
            return InMask(layerMask).Any(g => Mathf.Abs(g.Distance(position)) <= radius && g.Covers(position));
        }

        /// <summary>
        /// Ground the sphere already touches at its start is not hit, as in Unity.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            direction = direction.normalized;
            foreach (var ground in InMask(layerMask))
            {
                var approach = -Vector3.Dot(direction, ground.Normal);
                var start = ground.Distance(origin);
                var distance = (start - radius) / approach;
                var point = origin + direction * distance - ground.Normal * radius;
                if (approach > 0f && start >= radius && distance <= maxDistance && distance < hitInfo.distance && ground.Covers(point))
                {
                    hitInfo = new RaycastHit { point = point, normal = ground.Normal, distance = distance };
                }
            }

            return hitInfo.distance <= maxDistance;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask, query);
        }

        private static IEnumerable<Ground> InMask(int layerMask) => _ground.Where(g => (layerMask & (1 << g.Layer)) != 0);

        internal sealed class Ground
        {
            private readonly Vector3 _point;
            private readonly float _minX;
            private readonly float _maxX;

            internal Ground(Vector3 point, Vector3 normal, float minX, float maxX, int layer)
            {
                _point = point;
                Normal = normal;
                _minX = minX;
                _maxX = maxX;
                Layer = layer;
            }

            internal Vector3 Normal { get; }

            internal int Layer { get; }

            internal float Distance(Vector3 position) => Vector3.Dot(position - _point, Normal);

            /// <summary>
            /// Whether the point's foot on the plane lies within the piece's extent along x.
            /// </summary>
            internal bool Covers(Vector3 position)
            {
                var x = (position - Normal * Distance(position)).x;
                return x >= _minX && x <= _maxX;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// A capsule standing on its transform's position.
    /// </summary>
    public class CharacterController : Collider
    {
        /// <summary>
        /// Height, radius and slope limit are fixed at Unity's defaults of 2, 0.5 and 45 degrees;
        /// Unity lets scripts set them.
        /// </summary>
        public float height { get; } = 2f;

        public float radius { get; } = 0.5f;

        public float slopeLimit { get; } = 45f;

        public Bounds bounds => new Bounds
        {
            center = transform.position + Vector3.up * (height * 0.5f),
            min = transform.position - new Vector3(radius, 0f, radius),
        };

        /// <summary>
        /// Moves, then pushes the bottom sphere of the capsule out of any ground it sank into.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (!enabled)
            {
                return;
            }

            // Unlike Unity's Move, this returns no CollisionFlags, does not slide along walls and
            // never checks slopeLimit; it only pushes the bottom sphere out along each ground
            // piece's normal.
            var position = transform.position + motion;
            foreach (var ground in Physics._ground)
            {
                var bottom = position + Vector3.up * radius;
                var distance = ground.Distance(bottom);
                if (distance < radius && distance > -height && ground.Covers(bottom))
                {
                    position += ground.Normal * (radius - distance);
                }
            }

            transform.position = position;
        }
    }
}
