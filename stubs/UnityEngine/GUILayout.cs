// Stands in for UnityEngine.GUILayout (Unity engine): labels, text fields and buttons, drawn nowhere. A text
// field returns what the host typed into it (EngineHost.SetText) or its text unchanged; a button returns true
// once when the host has pressed it (EngineHost.PressButton).
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text)
        {
        }

        public static string TextField(string text)
        {
            return EngineHost.TakeText(text);
        }

        public static string TextField(string text, int maxLength)
        {
            string typed = EngineHost.TakeText(text);
            return !ReferenceEquals(typed, text) && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
        }

        public static bool Button(string text)
        {
            return EngineHost.TakePress(text);
        }
    }
}
