// Stands in for UnityEngine.MeshCollider (Unity engine): a mesh-shaped collider.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
    }
}
