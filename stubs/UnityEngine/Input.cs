// Stand-in for the Unity engine (not the real one): the operator's input, the screen and the
// immediate-mode GUI, with only the members that the scripts in src/ and the stage program call.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { Repaint, MouseDown, MouseMove, KeyUp, ScrollWheel }

    public enum KeyCode { None, Tab, Escape, UpArrow, DownArrow, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9 }

    /// <summary>
    /// The one input event of a frame. A key is pressed and released within its frame, so
    /// Input.GetKeyDown sees the KeyUp event that OnGUI gets.
    /// </summary>
    public class Event
    {
        public static Event current = new Event();

        public EventType type = EventType.Repaint;
        public KeyCode keyCode;
        public int button;
        /// <summary>In screen pixels from the top left, as GUI rects are.</summary>
        public Vector3 mousePosition;
        public float scroll;
    }

    public static class Input
    {
        /// <summary>In screen pixels from the bottom left.</summary>
        public static Vector3 mousePosition;

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse ScrollWheel" && Event.current.type == EventType.ScrollWheel ? Event.current.scroll : 0;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Event.current.type == EventType.MouseDown && Event.current.button == button;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Event.current.type == EventType.KeyUp && Event.current.keyCode == key;
        }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
        public static bool showCursor = true;
    }

    public class GUIStyle
    {
    }

    /// <summary>Draws nothing: it keeps what each frame drew, for the stage's display.</summary>
    public static class GUI
    {
        public static string tooltip = string.Empty;
        public static readonly List<KeyValuePair<string, Rect>> drawn = new List<KeyValuePair<string, Rect>>();

        /// <summary>True when the frame's event is a left click inside the rect.</summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            drawn.Add(new KeyValuePair<string, Rect>("button \"" + text + "\"", position));
            return Input.GetMouseButtonDown(0) && position.Contains(Event.current.mousePosition);
        }

        public static void Box(Rect position, string text, GUIStyle style = null)
        {
            drawn.Add(new KeyValuePair<string, Rect>("box \"" + text + "\"", position));
        }

        public static void Label(Rect position, string text, GUIStyle style = null)
        {
            drawn.Add(new KeyValuePair<string, Rect>("label \"" + text + "\"", position));
        }
    }

    public static class Application
    {
        /// <summary>Ends the player loop after this frame.</summary>
        public static void Quit()
        {
            Player.quit = true;
        }
    }
}
