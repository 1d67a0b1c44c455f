// Stand-in for Unity's input, cameras and physics (UnityEngine.Input, Touch, Camera, Collider,
// BoxCollider, Physics): the host feeds the fingers and keys each frame; rays and spheres are tested
// against the scene's active box colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>Touches, with the first finger also seen as the mouse, as on a phone.</summary>
    public static class Input
    {
        static Touch[] fingers = new Touch[0];
        static KeyCode? key;
        static Vector3 mouse;
        static bool held, down, up;

        /// <summary>The host sets what the next frame sees.</summary>
        public static void Feed(Touch[] touches, KeyCode? keyDown)
        {
            fingers = touches;
            key = keyDown;
            down = up = held = false;
            if (touches.Length > 0) {
                mouse = touches[0].position;
                down = touches[0].phase == TouchPhase.Began;
                up = touches[0].phase == TouchPhase.Ended || touches[0].phase == TouchPhase.Canceled;
                held = !up;
            }
        }

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static int touchCount => fingers.Length;
        public static Touch GetTouch(int index) => fingers[index];
        public static Touch[] touches => (Touch[])fingers.Clone();
        /// <summary>
        /// Only the single key fed for the frame can read true, unlike Unity, where several keys
        /// can go down in the same frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode k) => key == k;
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        float HalfHeight => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        /// <summary>The direction (or, orthographic, the offset) of a screen point, in half screen heights.</summary>
        Vector3 Offset(Vector3 screen)
        {
            float half = Screen.height / 2f;
            return transform.right * ((screen.x - Screen.width / 2f) / half * HalfHeight) + transform.up * ((screen.y - half) / half * HalfHeight);
        }

        public Ray ScreenPointToRay(Vector3 screen) => orthographic
            ? new Ray(transform.position + Offset(screen), transform.forward)
            : new Ray(transform.position, transform.forward + Offset(screen));

        public Vector3 ScreenToWorldPoint(Vector3 screen) => orthographic
            ? transform.position + Offset(screen) + transform.forward * screen.z
            : transform.position + (transform.forward + Offset(screen)) * screen.z;

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float scale = orthographic ? HalfHeight : local.z * HalfHeight;
            float half = Screen.height / 2f;
            return new Vector3(Screen.width / 2f + local.x / scale * half, half + local.y / scale * half, local.z);
        }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Raycast(Ray ray, out float distance, out Vector3 normal)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 o = inverse * (ray.origin - transform.position) - center;
            Vector3 d = inverse * ray.direction;
            float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++) {
                if (Math.Abs(dir[i]) < 1e-9f) {
                    if (Math.Abs(origin[i]) > half[i]) { distance = 0; normal = Vector3.zero; return false; }
                    continue;
                }
                float t1 = (-half[i] - origin[i]) / dir[i], t2 = (half[i] - origin[i]) / dir[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near) { near = t1; axis = i; }
                far = Math.Min(far, t2);
            }
            distance = near;
            var n = new float[3];
            n[axis] = dir[axis] > 0 ? -1 : 1;
            normal = transform.rotation * new Vector3(n[0], n[1], n[2]);
            return near <= far && near >= 0;
        }

        internal bool Overlaps(Vector3 point, float radius)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (point - transform.position) - center;
            var closest = new Vector3(Mathf.Clamp(p.x, -size.x / 2, size.x / 2), Mathf.Clamp(p.y, -size.y / 2, size.y / 2), Mathf.Clamp(p.z, -size.z / 2, size.z / 2));
            return Vector3.Distance(closest, p) <= radius;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static IEnumerable<BoxCollider> Colliders()
        {
            foreach (var go in Engine.SceneObjects) {
                // Only the first BoxCollider of each object is tested, unlike Unity, where every
                // collider on an object takes part in the query.
                if (go.activeInHierarchy && go.GetComponent<BoxCollider>() is BoxCollider box) yield return box;
            }
        }

        /// <summary>The nearest box collider on the ray within maxDistance, on a layer of layerMask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            hitInfo = default;
            bool found = false;
            foreach (var box in Colliders()) {
                // With the default mask of -1 every layer is hit, including Ignore Raycast, which
                // Unity's default mask leaves out.
                if ((layerMask & (1 << box.gameObject.layer)) != 0 && box.Raycast(ray, out float distance, out Vector3 normal) && distance <= maxDistance && (!found || distance < hitInfo.distance)) {
                    hitInfo = new RaycastHit { collider = box, distance = distance, normal = normal, point = ray.origin + ray.direction * distance };
                    found = true;
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var list = new List<Collider>();
            foreach (var box in Colliders()) {
                if (box.Overlaps(position, radius)) list.Add(box);
            }
            return list.ToArray();
        }
    }
}
