// Stand-in for the Unity engine: what the plugin and the other stand-ins use.
using System;

namespace UnityEngine
{
    public class MonoBehaviour { }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Ceil(float f) => (float)Math.Ceiling(f);
    }
}
