// Stands in for the Unity engine: Debug prints to standard output, marking warnings and errors.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Engine.Print("Warning: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogError(object message)
        {
            Engine.Print("Error: " + (message == null ? "Null" : message.ToString()));
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
