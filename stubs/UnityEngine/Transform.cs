// Stands in for UnityEngine.Transform (Unity engine): the hierarchy and the local and world pose of an object.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition { get; set; } = Vector3.zero;

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return _parent; }
            // Unlike Unity, which refuses a parent that is this transform or one of its
            // descendants, this stub takes any parent it is given.
            set
            {
                if (ReferenceEquals(_parent, value))
                {
                    return;
                }
                Vector3 p = position;
                Quaternion r = rotation;
                Vector3 s = lossyScale;
                bool was = gameObject.activeInHierarchy;
                if (!ReferenceEquals(_parent, null))
                {
                    _parent.children.Remove(this);
                }
                _parent = value;
                if (!ReferenceEquals(value, null))
                {
                    value.children.Add(this);
                }
                position = p;
                rotation = r;
                Vector3 ps = ReferenceEquals(value, null) ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Divide(s.x, ps.x), Divide(s.y, ps.y), Divide(s.z, ps.z));
                if (was != gameObject.activeInHierarchy && gameObject.IsLive)
                {
                    Scheduler.ActivationChanged(gameObject, !was);
                }
            }
        }

        // Joins a parent keeping the local pose, as a copied tree does.
        internal void SetParentSilently(Transform value)
        {
            _parent = value;
            value.children.Add(this);
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t._parent, null))
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(_parent, null) ? localPosition : _parent.PointToWorld(localPosition); }
            set { localPosition = ReferenceEquals(_parent, null) ? value : _parent.PointFromWorld(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(_parent, null) ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value; }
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

        internal Vector3 lossyScale
        {
            // Multiplies the scales axis by axis and ignores every rotation on the way up, while
            // Unity's lossyScale accounts for rotated parents, so the two differ under a rotated
            // parent with unequal scale.
            get { return ReferenceEquals(_parent, null) ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        // A point in this transform's space, in world space.
        Vector3 PointToWorld(Vector3 p)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
            return ReferenceEquals(_parent, null) ? inParent : _parent.PointToWorld(inParent);
        }

        // A world point, in this transform's space.
        Vector3 PointFromWorld(Vector3 w)
        {
            Vector3 inParent = ReferenceEquals(_parent, null) ? w : _parent.PointFromWorld(w);
            Vector3 p = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        public void Rotate(Vector3 eulerAngles)
        {
            Rotate(eulerAngles, Space.Self);
        }

        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self)
            {
                localRotation = localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.Self ? rotation * translation : translation);
        }

        public int GetChildCount()
        {
            return children.Count;
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                {
                    if (c.gameObject.name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        // Walks the children by index, as Unity does, so children moved away meanwhile are skipped.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }
    }
}
