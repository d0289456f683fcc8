// Stands in for what Unity's player does with a loaded scene: it runs the frames and sets the input.
// Not a Unity API: the example and the tests play the host through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Scene
    {
        internal static readonly List<Component> Components = new List<Component>();

        // Start on each new enabled script, then Update on each enabled one, in the order they were added.
        public static void Frame(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            Time.unscaledTime += deltaTime;
            List<MonoBehaviour> behaviours = Components.OfType<MonoBehaviour>().ToList();

            foreach(MonoBehaviour behaviour in behaviours.Where(b => b.enabled && !b.Started))
            {
                behaviour.Started = true;
                behaviour.Call("Start");
            }

            foreach(MonoBehaviour behaviour in behaviours.Where(b => b.enabled && b.Started && Components.Contains(b)))
                behaviour.Call("Update");

            Input.Keys.Clear();
            Array.Clear(Input.ButtonsDown);
            Array.Clear(Input.ButtonsUp);
        }

        public static void PressKey(KeyCode key)
        {
            Input.Keys.Add(key);
        }

        public static void MouseButton(int button, bool down, Vector3 position)
        {
            Input.mousePosition = position;
            (down ? Input.ButtonsDown : Input.ButtonsUp)[button] = true;
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.Touches = touches;
        }

        // As a loaded scene sets a [SerializeField] field; an enum takes its value's name or number.
        public static void Set(Component component, string field, object value)
        {
            FieldInfo info = component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info.SetValue(component, info.FieldType.IsEnum ? Enum.Parse(info.FieldType, value.ToString()) : value);
        }

        // Back to an empty scene on a 1920 x 1080 desktop screen.
        public static void Clear()
        {
            foreach(GameObject gameObject in Components.Select(c => c.gameObject).Distinct().ToList())
                Object.Destroy(gameObject);
            Input.Touches = new Touch[0];
            Application.platform = RuntimePlatform.LinuxPlayer;
            Screen.SetResolution(1920, 1080, true);
        }
    }
}
