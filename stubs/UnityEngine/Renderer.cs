// Stands in for UnityEngine.Renderer (Unity engine): what an object is drawn with (nothing is drawn). Reading
// material or materials gives this renderer its own copies of the shared materials, made once, as in Unity;
// sharedMaterial is the material itself, shared with every renderer using it.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        // Which of mats are this renderer's own copies; a copied renderer (Instantiate) owns none yet.
        [NonSerialized]
        bool[] owned;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set
            {
                SetFirst(value);
                owned[0] = false;
            }
        }

        // With no material at all, a blank one (missing art is blank).
        public Material material
        {
            get
            {
                if (mats.Length == 0)
                {
                    SetFirst(new Material { name = "Default-Diffuse" });
                }
                return Own(0);
            }
            set
            {
                SetFirst(value);
                owned[0] = true;
            }
        }

        public Material[] materials
        {
            get
            {
                Material[] list = new Material[mats.Length];
                for (int i = 0; i < mats.Length; i++)
                {
                    list[i] = Own(i);
                }
                return list;
            }
            set
            {
                mats = (Material[])value.Clone();
                owned = new bool[mats.Length];
                for (int i = 0; i < owned.Length; i++)
                {
                    owned[i] = true;
                }
            }
        }

        void SetFirst(Material m)
        {
            if (mats.Length == 0)
            {
                mats = new Material[1];
            }
            Owned();
            mats[0] = m;
        }

        bool[] Owned()
        {
            if (owned == null || owned.Length != mats.Length)
            {
                bool[] o = new bool[mats.Length];
                if (owned != null)
                {
                    Array.Copy(owned, o, Math.Min(owned.Length, o.Length));
                }
                owned = o;
            }
            return owned;
        }

        Material Own(int i)
        {
            bool[] o = Owned();
            if (!o[i] && mats[i] != null)
            {
                Material copy = (Material)mats[i].CloneAsset();
                copy.name = mats[i].name + " (Instance)";
                mats[i] = copy;
                o[i] = true;
            }
            return mats[i];
        }
    }
}
