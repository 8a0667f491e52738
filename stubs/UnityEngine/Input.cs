// Stands in for UnityEngine.Input (Unity engine): the mouse position, which the host sets in EngineHost.MousePosition.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return EngineHost.MousePosition; }
        }
    }
}
