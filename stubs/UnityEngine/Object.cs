// Stands in for UnityEngine.Object (Unity engine): name, null-like destroyed objects, Instantiate, Destroy.
using System;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";

        // Set once the object is really destroyed; from then on it compares equal to null.
        internal bool destroyed;

        public string name
        {
            get
            {
                Component c = this as Component;
                return !ReferenceEquals(c, null) ? c.gameObject.name : _name;
            }
            set
            {
                Component c = this as Component;
                if (!ReferenceEquals(c, null))
                {
                    c.gameObject.name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            // Two different destroyed objects compare equal here, as both count as null; Unity
            // compares their instance IDs, so a destroyed object equals only itself.
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        /// <summary>
        /// Unity hashes by instance ID; this stub has none and uses the reference hash instead.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // A member-wise copy of an asset (Material, Texture2D, AudioClip); an asset may override it.
        protected internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                Scheduler.QueueDestroy(obj, t);
            }
        }

        // The object's root survives EngineHost.LoadScene.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (go == null && c != null)
            {
                go = c.gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                Scheduler.DestroyNow(obj, true);
            }
        }
    }
}
