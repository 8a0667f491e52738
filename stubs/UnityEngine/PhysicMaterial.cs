// Stands in for UnityEngine.PhysicMaterial (Unity engine): friction and bounce settings of a collider (kept as an asset).
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
    }
}
