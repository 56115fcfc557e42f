// Stand-in for Unity's Input, Camera, colliders, Rigidbody and Physics.Raycast (box and sphere
// colliders, nearest hit, by layer).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Set by the host each frame: one touch (finger 0), which is also mouse button 0.</summary>
    public static class Input
    {
        static bool s_pressed, s_down, s_up;
        static Vector3 s_position;

        public static Vector3 mousePosition => s_position;
        public static int touchCount => s_pressed || s_up ? 1 : 0;
        public static Touch[] touches => touchCount == 0 ? new Touch[0]
            : new[] { new Touch { position = s_position, phase = s_down ? TouchPhase.Began : s_up ? TouchPhase.Ended : TouchPhase.Moved } };
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_up;

        /// <summary>The host's pointer for the coming frame: down, held or released at a screen point.</summary>
        public static void SetPointer(Vector2 pPosition, bool pPressed)
        {
            s_position = pPosition;
            s_down = pPressed && !s_pressed;
            s_up = !pPressed && s_pressed;
            s_pressed = pPressed;
        }

        internal static void SendMouseDown()
        {
            if (!s_down || Camera.main == null) return;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(s_position), out RaycastHit lHit, Mathf.Infinity, ~0))
                foreach (Component lComponent in lHit.collider.gameObject._components.ToArray())
                    if (lComponent is MonoBehaviour && lComponent.IsEnabled) EngineLoop.Send(lComponent, "OnMouseDown");
        }

        internal static void EndFrame() { s_down = false; s_up = false; }
        internal static void Reset() { s_pressed = s_down = s_up = false; s_position = Vector3.zero; }
    }

    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_OrthographicSize = 5f;

        public static Camera main =>
            EngineLoop.components.OfType<Camera>().FirstOrDefault(c => !c._destroyed && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Always projects orthographically, because m_Orthographic is never read in this stub,
        /// whereas a Unity camera with orthographic false uses perspective; the default here is
        /// also true, unlike a new Unity camera.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 lRight = transform.rotation * Vector3.right, lUp = transform.rotation * Vector3.up, lForward = transform.rotation * Vector3.forward;
            return transform.position + lRight * ((position.x - 0.5f) * 2f * m_OrthographicSize * aspect)
                                      + lUp * ((position.y - 0.5f) * 2f * m_OrthographicSize) + lForward * position.z;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 lLocal = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((lLocal.x / (2f * m_OrthographicSize * aspect) + 0.5f) * Screen.width,
                               (lLocal.y / (2f * m_OrthographicSize) + 0.5f) * Screen.height, lLocal.z);
        }
    }

    public class PhysicMaterial : Object
    {
        public float bounciness;
        public float dynamicFriction = 0.6f;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        [SerializeField] PhysicMaterial m_Material;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public PhysicMaterial material { get => m_Material ??= new PhysicMaterial { name = "Default (Instance)" }; set => m_Material = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal virtual bool Hit(Ray pRay, out float pDistance) => bounds.IntersectRay(pRay, out pDistance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Builds an axis-aligned box from the scaled size at the transformed centre, ignoring
        /// rotation for both bounds and hits, whereas Unity tests the rotated box.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 lSize = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(lSize.x), Mathf.Abs(lSize.y), Mathf.Abs(lSize.z)));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Max(Mathf.Abs(transform.lossyScale.y), Mathf.Abs(transform.lossyScale.z)));
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * 2f * WorldRadius);

        internal override bool Hit(Ray pRay, out float pDistance)
        {
            Vector3 lToCenter = transform.TransformPoint(center) - pRay.origin;
            float lAlong = Vector3.Dot(lToCenter, pRay.direction);
            float lSquare = Vector3.Dot(lToCenter, lToCenter) - lAlong * lAlong, lRadius = WorldRadius;
            pDistance = 0;
            if (lSquare > lRadius * lRadius) return false;
            float lHalf = Mathf.Sqrt(lRadius * lRadius - lSquare);
            pDistance = lAlong - lHalf >= 0 ? lAlong - lHalf : lAlong + lHalf;
            return pDistance >= 0;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        /// <summary>
        /// A ray that starts inside a collider hits it here, at distance 0 for a box and at the far
        /// side for a sphere, whereas Unity's Raycast does not detect colliders that contain its
        /// origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float lBest = maxDistance;
            foreach (Collider lCollider in EngineLoop.components.OfType<Collider>())
            {
                if (lCollider._destroyed || !lCollider.enabled || !lCollider.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << lCollider.gameObject.layer)) == 0) continue;
                if (lCollider.Hit(ray, out float lDistance) && lDistance <= lBest)
                {
                    lBest = lDistance;
                    hitInfo = new RaycastHit { collider = lCollider, distance = lDistance, point = ray.GetPoint(lDistance) };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
