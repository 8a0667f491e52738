// Stands in for UnityEngine.RenderTexture (Unity engine): a texture a camera renders into (nothing is drawn).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }
}
