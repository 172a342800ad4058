// Stand-in for the Unity engine (UnityEngine): colliders, rigidbodies, contacts and raycasts.
// There is no physics simulation: a rigidbody moves only when a script moves it, and contacts
// are delivered by the host. Not Unity's code; only what the scripts call.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual bool Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        /// <summary>
        /// The world box is centred on the transform's position and ignores rotation and scale, so
        /// raycasts treat a turned or scaled box as an axis-aligned box of its own size; Unity
        /// tests the oriented, scaled collider.
        /// </summary>
        internal override bool Bounds(out Vector3 min, out Vector3 max)
        {
            min = transform.position - size / 2;
            max = transform.position + size / 2;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override bool Bounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            if (sharedMesh == null || sharedMesh.vertices.Length == 0) return false;
            foreach (Vector3 local in sharedMesh.vertices)
            {
                Vector3 v = transform.TransformPoint(local);
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            return true;
        }
    }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    public class Rigidbody : Component
    {
        public float mass = 1f, drag;
        public bool isKinematic, useGravity = true;
        public Vector3 velocity;
        public CollisionDetectionMode collisionDetectionMode;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        /// <summary>
        /// Moves at once, unlike Unity, which applies MovePosition at the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { position = p; }
        public void MoveRotation(Quaternion r) { rotation = r; }
    }

    public struct ContactPoint
    {
        public Collider thisCollider, otherCollider;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
        public Vector3 relativeVelocity, impactForceSum;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction / direction.magnitude; }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        // The nearest enabled collider whose world box the ray meets.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (GameObject g in Engine.objects)
            {
                Collider c = g.collider;
                Vector3 min, max;
                if (c == null || !c.enabled || !c.Bounds(out min, out max)) continue;
                float near = 0, far = float.MaxValue;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) far = -1; continue; }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < best) { best = near; hit.transform = g.transform; }
            }
            return hit.transform != null;
        }
    }
}
