// Stands in for UnityEngine.Debug (Unity engine): messages to the console and into EngineHost.Log;
// LogException also into EngineHost.Exceptions.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message);
        }

        /// <summary>
        /// The context is ignored here; Unity uses it only to link the console entry to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(message);
        }

        public static void LogWarning(object message)
        {
            Write(message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(message);
        }

        public static void LogError(object message)
        {
            Write(message);
        }

        public static void LogError(object message, Object context)
        {
            Write(message);
        }

        public static void LogException(Exception exception)
        {
            EngineHost.Exceptions.Add(exception);
            EngineHost.Log.Add(exception.GetType().FullName + ": " + exception.Message);
            Console.WriteLine(exception.ToString());
        }

        static void Write(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            EngineHost.Log.Add(text);
            Console.WriteLine(text);
        }
    }
}
