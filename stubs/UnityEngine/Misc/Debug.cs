// Stands in for Unity's UnityEngine.Debug: log calls write a line to the console (warnings and
// errors to standard error); DrawLine draws nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object _lock = new object();

        private static void Write(string level, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            if (!ReferenceEquals(context, null))
            {
                // The context's name is appended to the text here; Unity keeps the message as
                // given and uses the context only to highlight that object in the editor.
                text += " [" + context.name + "]";
            }
            lock (_lock)
            {
                if (level == null)
                {
                    Console.Out.WriteLine(text);
                }
                else
                {
                    Console.Error.WriteLine(level + ": " + text);
                }
            }
        }

        public static void Log(object message)
        {
            Write(null, message, null);
        }

        public static void Log(object message, Object context)
        {
            Write(null, message, context);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message, null);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning", message, context);
        }

        public static void LogError(object message)
        {
            Write("Error", message, null);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(null, string.Format(format, args), null);
        }

        public static void LogFormat(Object context, string format, params object[] args)
        {
            Write(null, string.Format(format, args), context);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write("Warning", string.Format(format, args), null);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("Error", string.Format(format, args), null);
        }

        /// <summary>Editor-only drawing: nothing to draw headless.</summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }
}
