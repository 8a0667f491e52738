// Stands in for UnityEngine.Collider (Unity engine): a collision shape (no physics runs; values kept).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }
}
