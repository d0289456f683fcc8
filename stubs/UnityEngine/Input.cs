// Stands in for Unity's UnityEngine: input, the platform, quitting and time, as the host sets them each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        internal static readonly bool[] ButtonsDown = new bool[3];
        internal static readonly bool[] ButtonsUp = new bool[3];
        internal static Touch[] Touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => Touches.Length;

        public static bool GetKeyDown(KeyCode key) => Keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => ButtonsDown[button];
        public static bool GetMouseButtonUp(int button) => ButtonsUp[button];
        public static Touch GetTouch(int index) => Touches[index];
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        // Set by the host, as the player that Unity builds for.
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static event Action quitting;

        // Tells the host; it never ends the process.
        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public static class Time
    {
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }
}
