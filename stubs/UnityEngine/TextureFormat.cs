// Stands in for UnityEngine.TextureFormat (Unity engine): the pixel formats the stand-in encodes.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }
}
