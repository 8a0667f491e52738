// Stands in for UnityEngine.Material (Unity engine): colour, textures by property name, main texture offset and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        /// <summary>
        /// Unity's Material has no parameterless constructor, only ones taking a shader or a
        /// material; this stub allows one, and keeps no shader at all.
        /// </summary>
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get; set; } = Color.white;

        public Vector2 mainTextureOffset { get; set; } = Vector2.zero;

        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            textures[propertyName] = texture;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return textures.TryGetValue(propertyName, out t) ? t : null;
        }

        // A copy has its own texture table.
        protected internal override Object CloneAsset()
        {
            Material copy = (Material)base.CloneAsset();
            copy.textures = new Dictionary<string, Texture>(textures);
            return copy;
        }
    }
}
