// Stands in for UnityEngine.BoxCollider (Unity engine): a box-shaped collider with its size and centre, kept.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        public Vector3 center { get; set; }
    }
}
