// Stand-in for Unity's Transform and RectTransform: a real hierarchy with local and world
// position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform pParent, bool worldPositionStays)
        {
            if (pParent == _parent) return;
            Vector3 lPosition = position; Quaternion lRotation = rotation; Vector3 lScale = lossyScale;
            bool lWasActive = gameObject.activeInHierarchy;
            if (_parent != null) _parent._children.Remove(this); else EngineLoop.roots.Remove(gameObject);
            _parent = pParent;
            if (_parent != null) _parent._children.Add(this); else EngineLoop.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = lPosition; rotation = lRotation;
                Vector3 lParentScale = _parent == null ? Vector3.one : _parent.lossyScale;
                m_LocalScale = new Vector3(Div(lScale.x, lParentScale.x), Div(lScale.y, lParentScale.y), Div(lScale.z, lParentScale.z));
            }
            bool lNowActive = gameObject.activeInHierarchy;
            if (!lWasActive && lNowActive) EngineLoop.Activate(gameObject);
            else if (lWasActive && !lNowActive) EngineLoop.Deactivate(gameObject);
        }

        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Vector3 lossyScale => _parent == null ? m_LocalScale : Vector3.Scale(_parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            get => _parent == null ? m_LocalPosition : _parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? m_LocalRotation : _parent.rotation * m_LocalRotation;
            set => m_LocalRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        /// <summary>
        /// The point is scaled by lossyScale, then rotated and offset. Under a rotated parent with
        /// non-uniform scale, this can differ from Unity's full matrix transform.
        /// </summary>
        public Vector3 TransformPoint(Vector3 pPoint) => position + rotation * Vector3.Scale(lossyScale, pPoint);

        public Vector3 InverseTransformPoint(Vector3 pPoint)
        {
            Vector3 lLocal = Quaternion.Inverse(rotation) * (pPoint - position);
            Vector3 lScale = lossyScale;
            return new Vector3(Div(lLocal.x, lScale.x), Div(lLocal.y, lScale.y), Div(lLocal.z, lScale.z));
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion lTurn = Quaternion.AngleAxis(angle, axis);
            position = point + lTurn * (position - point);
            rotation = lTurn * rotation;
        }

        public Transform Find(string pName)
        {
            // Only direct children are searched, by exact name. Unity's Find also accepts a path
            // such as "a/b" through descendants.
            foreach (Transform lChild in _children) if (lChild.gameObject.name == pName) return lChild;
            return null;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        /// <summary>
        /// The rect is built from sizeDelta alone and centred on the origin. Unity's rect also
        /// depends on the anchors, the parent's size and the pivot.
        /// </summary>
        public Rect rect => new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y);
    }
}
