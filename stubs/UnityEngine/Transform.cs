// Stand-in for UnityEngine.Transform and RectTransform (Unity engine is not available here): hierarchy and positions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Here the anchor-related RectTransform members are plain values, unlike Unity, where anchors,
    /// pivot, sizeDelta and the parent's rect tie them together.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform _parent;
        [NonSerialized] readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyLocal(Transform t)
        {
            localPosition = t.localPosition;
            localRotation = t.localRotation;
            localScale = t.localScale;
            var rt = this as RectTransform;
            if (rt != null)
            {
                Object.CopyFields(t, rt, new Dictionary<Object, Object>());
            }
        }

        internal void ReplaceWithRect()
        {
            var rect = new RectTransform { gameObject = gameObject, localPosition = localPosition, localRotation = localRotation, localScale = localScale };
            gameObject.components[0] = rect;
            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(this)] = rect;
                rect._parent = _parent;
            }
            foreach (var child in _children)
            {
                child._parent = rect;
                rect._children.Add(child);
            }
            destroyed = true;
        }

        internal IEnumerable<Transform> Children()
        {
            return _children.ToArray().Where(c => !c.destroyed);
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return Children().GetEnumerator();
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var pos = position;
            var rot = rotation;
            var wasActive = gameObject.activeInHierarchy;
            SetParentInternal(newParent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (gameObject.inScene)
            {
                if (!wasActive && gameObject.activeInHierarchy)
                {
                    gameObject.ActivateTree();
                }
                else if (wasActive && !gameObject.activeInHierarchy)
                {
                    gameObject.DeactivateTree();
                }
            }
        }

        internal void SetParentInternal(Transform newParent)
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = newParent;
            if (newParent != null)
            {
                newParent._children.Add(this);
            }
        }

        public void SetAsFirstSibling()
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
                _parent._children.Insert(0, this);
            }
        }

        public void SetAsLastSibling()
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
                _parent._children.Add(this);
            }
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t._children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        Vector3 ParentScale()
        {
            return _parent == null ? Vector3.one : _parent.lossyScale;
        }

        public Vector3 lossyScale
        {
            get { return Vector3.Scale(ParentScale(), localScale); }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                var o = InverseTransformPoint(Vector3.zero);
                var x = InverseTransformPoint(new Vector3(1, 0, 0)) - o;
                var y = InverseTransformPoint(new Vector3(0, 1, 0)) - o;
                var z = InverseTransformPoint(new Vector3(0, 0, 1)) - o;
                return new Matrix4x4
                {
                    m00 = x.x, m01 = y.x, m02 = z.x, m03 = o.x,
                    m10 = x.y, m11 = y.y, m12 = z.y, m13 = o.y,
                    m20 = x.z, m21 = y.z, m22 = z.z, m23 = o.z,
                    m33 = 1
                };
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }

    /// <summary>
    /// offsetMin and offsetMax are independent fields in this stub; in Unity they are computed from
    /// the anchors and sizeDelta, and setting them changes sizeDelta.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        /// <summary>
        /// This stub reads and writes the x and y of localPosition; Unity measures anchoredPosition
        /// from the anchors' reference point, so the two differ once the anchors are away from the
        /// parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The size comes from sizeDelta alone here; Unity adds the span between the anchors within
        /// the parent's rect, so stretched anchors give a different rect in this stub.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }
}
