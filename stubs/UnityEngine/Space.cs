// Stands in for UnityEngine.Space (Unity engine): the frame Transform.Rotate and Translate work in.
namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }
}
