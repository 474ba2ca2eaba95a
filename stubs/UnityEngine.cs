// Stand-in for the Unity engine, not the engine itself: only what the RalneRex scripts use, so they
// build and run outside Unity.
using System;

namespace UnityEngine
{
    public class ScriptableObject
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
    }

    public static class Debug
    {
        /// <summary>
        /// Writes the message as one line to standard output, where Unity writes it to its console.
        /// </summary>
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
