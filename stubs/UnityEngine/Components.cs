// Stand-in for the Unity engine: cameras, lights, sound, animation, rendering and physics. Nothing
// is drawn or heard; these keep what is set on them so it can be read. The Camera is a plain
// top-down mapping: screen point (x, y) is world (x, z), and rays are cast straight down.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Stored only; no method here reads it, unlike Unity's projection.
        /// </summary>
        public float fieldOfView = 60;

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, transform.position.y, pos.y), Vector3.down);
        public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(position.x, position.z, transform.position.y - position.y);
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x, transform.position.y - position.z, position.y);
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft,
    }

    public class Light : Behaviour
    {
        public LightShadows shadows = LightShadows.Soft;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;

        // There is no sound here.
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        public float speed = 1;

        /// <summary>
        /// A trigger stays set for good here, since no state machine consumes it as Unity's
        /// transitions do.
        /// </summary>
        public void SetTrigger(string name) => _parameters[name] = true;
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out object value) && (bool)value;
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Component
    {
        Material _material;
        public Material material => _material ??= new Material();
    }

    public class LineRenderer : Component
    {
        Vector3[] _positions = new Vector3[0];
        Material _material;
        public Material material => _material ??= new Material();

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, value);
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores cam and the rect's rotation, scale and pivot, and always returns true; Unity
            // casts through the camera onto the rect's plane and returns false when it misses that
            // plane.
            Vector3 origin = rect.position;
            localPoint = new Vector2(screenPoint.x - origin.x, screenPoint.y - origin.y);
            return true;
        }
    }

    public abstract class Collider : Component
    {
        internal abstract bool Raycast(Ray ray, out float distance);
        internal abstract bool Overlaps(Vector3 min, Vector3 max);
    }

    // An axis-aligned box from the transform's position and scale, the collider's center and size.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 mid = transform.position + Vector3.Scale(scale, center);
            Vector3 half = Vector3.Scale(scale, size) / 2;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            min = mid - half;
            max = mid + half;
        }

        /// <summary>
        /// With near starting at 0, a ray whose origin is inside the box hits it at distance 0;
        /// Unity's raycasts don't report colliders they start inside.
        /// </summary>
        internal override bool Raycast(Ray ray, out float distance)
        {
            Bounds(out Vector3 min, out Vector3 max);
            float near = 0;
            float far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                {
                    return false;
                }
            }
            distance = near;
            return true;
        }

        // Boxes that only touch do not overlap.
        internal override bool Overlaps(Vector3 min, Vector3 max)
        {
            Bounds(out Vector3 bmin, out Vector3 bmax);
            const float e = 1e-4f;
            return min.x < bmax.x - e && bmin.x < max.x - e && min.y < bmax.y - e && bmin.y < max.y - e && min.z < bmax.z - e && bmin.z < max.z - e;
        }
    }

    // The ground: a horizontal plane at the transform's height that rays hit and box casts do not.
    public class TerrainCollider : Collider
    {
        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = 0;
            if (Math.Abs(ray.direction.y) < 1e-8f)
            {
                return false;
            }
            distance = (transform.position.y - ray.origin.y) / ray.direction.y;
            return distance >= 0;
        }

        internal override bool Overlaps(Vector3 min, Vector3 max) => false;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders() =>
            Player.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>());

        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                if (c.Raycast(ray, out float distance) && distance < best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.origin + ray.direction * distance };
                }
            }
            return hitInfo.collider != null;
        }

        // The boxes that the cast box overlaps anywhere along its sweep of maxDistance.
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance)
        {
            // Orientation is ignored and the whole sweep is one axis-aligned box from start to
            // end, which on a diagonal also takes boxes off the path; point is the collider's
            // position and distance stays 0, unlike Unity's contact point and sweep distance.
            Vector3 end = center + direction.normalized * maxDistance;
            Vector3 min = new Vector3(Math.Min(center.x, end.x), Math.Min(center.y, end.y), Math.Min(center.z, end.z)) - halfExtents;
            Vector3 max = new Vector3(Math.Max(center.x, end.x), Math.Max(center.y, end.y), Math.Max(center.z, end.z)) + halfExtents;
            return Colliders().Where(c => c.Overlaps(min, max))
                .Select(c => new RaycastHit { collider = c, point = c.transform.position }).ToArray();
        }

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance) =>
            BoxCastAll(center, halfExtents, direction, orientation, maxDistance).Length > 0;
    }
}
