// A plain stand-in for the Unity engine: time, input held by the host, application, log, attributes and plain components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => 0.02f * timeScale;
    }

    public enum KeyCode { Escape }

    /// <summary>The host holds names (buttons, keys, axes) with their values; a "Down" call is true in the first frame a name is held.</summary>
    public static class Input
    {
        static Dictionary<string, float> held = new Dictionary<string, float>();
        static HashSet<string> down = new HashSet<string>();

        public static void Hold(Dictionary<string, float> names)
        {
            down = new HashSet<string>(names.Keys.Where(n => !held.ContainsKey(n)));
            held = names;
        }

        internal static void EndFrame() => down.Clear();

        public static float GetAxis(string axisName) => held.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKey(KeyCode key) => held.ContainsKey(key.ToString());
    }

    public static class Application
    {
        /// <summary>The scene is swapped at the end of the frame.</summary>
        public static void LoadLevel(string name) => Engine.pending = name;
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RequireComponentAttribute : Attribute
    {
        public RequireComponentAttribute(Type type) { }
    }

    public enum DepthTextureMode { None, Depth, DepthNormals }

    public class Camera : Component
    {
        public DepthTextureMode depthTextureMode;
    }

    public class Animator : Component
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class AudioSource : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }
}
