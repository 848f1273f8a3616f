// Stand-in for the Unity engine's services and plain components (Time, Input, Debug, Application,
// attributes, SpriteRenderer, Animator, LineRenderer, AudioSource): only the members that the
// game's scripts and the example host use. Audio is a device: nothing is heard, but each clip that
// starts is printed by name. Sprites and clips are blank placeholders with names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class Space : Attribute { }
    public class Header : Attribute { public Header(string header) { } }
    public class Tooltip : Attribute { public Tooltip(string tooltip) { } }
    public class Range : Attribute { public Range(float min, float max) { } }

    public static class Time
    {
        /// <summary>The frame time scaled by timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; internal set; }
        public static float timeScale = 1;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { Escape, M, W, A, S, D }

    /// <summary>Buttons, keys and axes as the host holds them for the frame.</summary>
    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), previous = new HashSet<string>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static string[] joysticks = new string[0];

        public static void Hold(IEnumerable<string> buttons, Dictionary<string, float> axisValues)
        {
            held = new HashSet<string>(buttons);
            axes = axisValues;
        }

        public static void SetJoysticks(params string[] names) => joysticks = names;
        internal static void EndFrame() => previous = held;

        /// <summary>
        /// An axis or button the host did not hold reads as 0 or false here. Unity throws for a
        /// name that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !previous.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !held.Contains(buttonName) && previous.Contains(buttonName);
        public static bool GetKey(KeyCode key) => GetButton(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
        public static string[] GetJoystickNames() => joysticks.ToArray();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.Quitting = true;
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Component
    {
        public string lastTrigger;
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// Only the last trigger name is recorded and no state machine runs, unlike Unity's
        /// Animator.
        /// </summary>
        public void SetTrigger(string name) => lastTrigger = name;
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class LineRenderer : Component
    {
        public float startWidth, endWidth;
        public int positionCount;
        public Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] newPositions) => positions = newPositions;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1, pitch = 1;
        /// <summary>
        /// isPlaying stays true here until Stop. In Unity it turns false once a clip that does not
        /// loop has finished.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"sound: {clip?.name}{(loop ? " (loop)" : "")}");
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            isPlaying = true;
            Console.WriteLine($"sound: {oneShot?.name}");
        }

        public void Stop()
        {
            if (isPlaying) Console.WriteLine($"sound stopped: {name}");
            isPlaying = false;
        }
    }
}
