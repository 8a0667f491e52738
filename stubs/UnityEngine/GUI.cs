// Stands in for UnityEngine.GUI (Unity engine): immediate-mode buttons, drawn nowhere; a button returns true
// once when the host has pressed it with EngineHost.PressButton (a texture button by the texture's name).
namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, Texture image)
        {
            return EngineHost.TakePress(image == null ? "" : image.name);
        }
    }
}
