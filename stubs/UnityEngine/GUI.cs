// Stands in for Unity's immediate-mode GUI (IMGUI): GUI, GUILayout, GUIStyle, GUISkin, GUIContent,
// Event and the few types around them, with only the members the game's scripts call.
// Nothing is rendered: drawing records the text of each control for the host's screen (GUIHost),
// a button returns true once when the host presses its label, a text field returns the text the
// host filled for the label drawn just before it (or for its control name). Layout calls keep no
// layout: they return plain values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>What the host (the Player) sees of and does to the IMGUI.</summary>
    public static class GUIHost
    {
        static List<string> current = new List<string>();
        static readonly List<string> presses = new List<string>();
        static readonly List<KeyValuePair<string, string>> fills = new List<KeyValuePair<string, string>>();

        // The text of the label drawn just before the next control (null when something else came between).
        internal static string lastLabel;
        // The name given by GUI.SetNextControlName to the next control.
        internal static string nextControlName;

        /// <summary>What the last complete frame drew: one line a text-bearing control.</summary>
        public static List<string> LastFrame { get; private set; } = new List<string>();

        /// <summary>Called by the engine just before the frame's OnGUI calls.</summary>
        public static void BeginFrame()
        {
            current = new List<string>();
            lastLabel = null;
            nextControlName = null;
            GUI.skin = null;
            Event.current = Event.FromInput();
        }

        /// <summary>Called by the engine after the frame's OnGUI calls.</summary>
        public static void EndFrame()
        {
            LastFrame = current;
            Event.current = new Event();
        }

        /// <summary>The next button drawn with exactly this text returns true (once).</summary>
        public static void Press(string label)
        {
            presses.Add(label);
        }

        /// <summary>The next text field drawn right after the label <paramref name="labelOrName"/>, or
        /// named so by GUI.SetNextControlName, returns <paramref name="text"/> (once).</summary>
        public static void Fill(string labelOrName, string text)
        {
            fills.Add(new KeyValuePair<string, string>(labelOrName, text));
        }

        internal static void Record(string line)
        {
            if (!string.IsNullOrEmpty(line)) current.Add(line);
        }

        internal static bool TakePress(string label)
        {
            if (string.IsNullOrEmpty(label)) return false;
            int i = presses.IndexOf(label);
            if (i < 0) return false;
            presses.RemoveAt(i);
            return true;
        }

        internal static bool TakeFill(string label, string name, out string text)
        {
            for (int i = 0; i < fills.Count; i++)
            {
                string key = fills[i].Key;
                if ((label != null && key == label) || (!string.IsNullOrEmpty(name) && key == name))
                {
                    text = fills[i].Value;
                    fills.RemoveAt(i);
                    return true;
                }
            }
            text = null;
            return false;
        }

        // The control name the next control takes (and clears).
        internal static string TakeControlName()
        {
            string n = nextControlName;
            nextControlName = null;
            return string.IsNullOrEmpty(n) ? null : n;
        }
    }

    public enum EventType
    {
        KeyDown = 4,
        Repaint = 7
    }

    /// <summary>The GUI event being handled. Each frame is one Repaint, or a KeyDown when a key went
    /// down this frame (Input), with the key's character for Return and Tab.</summary>
    public class Event
    {
        public static Event current { get; internal set; } = new Event();

        public EventType type = EventType.Repaint;
        public KeyCode keyCode;
        public char character;

        internal static Event FromInput()
        {
            var e = new Event();
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
            {
                if (k == KeyCode.None || k >= KeyCode.Mouse0) continue;
                if (!Input.GetKeyDown(k)) continue;
                e.type = EventType.KeyDown;
                e.keyCode = k;
                e.character = k == KeyCode.Return ? '\n' : k == KeyCode.Tab ? '\t' : '\0';
                break;
            }
            return e;
        }
    }

    public class GUIContent
    {
        public string text = "";

        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState();
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
        public bool richText;
        public float fixedWidth;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            font = other.font;
            fontSize = other.fontSize;
            alignment = other.alignment;
            richText = other.richText;
            fixedWidth = other.fixedWidth;
        }
    }

    public class GUISkin : Object
    {
        public Font font;
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
        public GUIStyle textArea = new GUIStyle { name = "textarea" };
        public GUIStyle verticalScrollbar = new GUIStyle { name = "verticalscrollbar" };
        public GUIStyle scrollView = new GUIStyle { name = "scrollview" };
        readonly List<GUIStyle> customStyles = new List<GUIStyle>();

        /// <summary>The style of that name (any case); a name the skin lacks gets a new plain style.</summary>
        public GUIStyle GetStyle(string styleName)
        {
            foreach (var s in new[] { label, button, textArea, verticalScrollbar, scrollView })
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            foreach (var s in customStyles)
                if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            var made = new GUIStyle { name = styleName };
            customStyles.Add(made);
            return made;
        }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUILayoutUtility
    {
        public static Rect GetLastRect() { return new Rect(0, 0, 0, 0); }
    }

    public static class GUI
    {
        static GUISkin defaultSkin;
        static GUISkin currentSkin;
        static string focusedControl = "";

        public static Color color = Color.white;
        public static bool enabled = true;

        public static GUISkin skin
        {
            get
            {
                if (currentSkin != null) return currentSkin;
                if (defaultSkin == null) defaultSkin = new GUISkin { name = "GameSkin" };
                return defaultSkin;
            }
            set { currentSkin = value; }
        }

        public static void Label(Rect position, string text) { DoLabel(text); }
        public static void Label(Rect position, string text, GUIStyle style) { DoLabel(text); }
        public static void Label(Rect position, Texture image) { DoImage(); }

        public static void Box(Rect position, string text) { DoBox(text); }

        /// <summary>A drawn image shows on the host's screen as its name in brackets.</summary>
        public static void DrawTexture(Rect position, Texture image) { if (image != null) GUIHost.Record("(" + image.name + ")"); }

        public static bool Button(Rect position, string text) { return DoButton(text); }
        public static bool Button(Rect position, Texture image) { return DoButton(image == null ? null : image.name); }

        public static void SetNextControlName(string name) { GUIHost.nextControlName = name; }
        public static string GetNameOfFocusedControl() { return focusedControl; }
        public static void FocusControl(string name) { focusedControl = name ?? ""; }
        public static void UnfocusWindow() { }

        // A label: its text is shown and a text field right after it can be filled by it.
        internal static void DoLabel(string text)
        {
            GUIHost.TakeControlName();
            GUIHost.Record(text);
            GUIHost.lastLabel = text;
        }

        internal static void DoImage()
        {
            GUIHost.TakeControlName();
            GUIHost.lastLabel = null;
        }

        internal static void DoBox(string text)
        {
            GUIHost.TakeControlName();
            GUIHost.Record(text);
            GUIHost.lastLabel = null;
        }

        // A button shows as [text] (an image button by its texture's name) and returns true once pressed.
        internal static bool DoButton(string text)
        {
            GUIHost.TakeControlName();
            GUIHost.lastLabel = null;
            if (!string.IsNullOrEmpty(text)) GUIHost.Record("[" + text + "]");
            return enabled && GUIHost.TakePress(text);
        }

        // A text field shows as <label or name: text>; a fill for its label or name replaces the text.
        internal static string DoTextField(string text, int maxLength)
        {
            string name = GUIHost.TakeControlName();
            string label = GUIHost.lastLabel;
            GUIHost.lastLabel = null;
            if (enabled && GUIHost.TakeFill(label, name, out string filled))
            {
                text = filled ?? "";
                if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
                if (name != null) focusedControl = name;
            }
            if (text == null) text = "";
            string key = name ?? label;
            if (string.IsNullOrEmpty(key)) GUIHost.Record("<" + text + ">");
            else GUIHost.Record("<" + key + (key.EndsWith(":") ? " " : ": ") + text + ">");
            return text;
        }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { GUI.DoLabel(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.DoLabel(text); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.DoLabel(content == null ? null : content.text); }
        public static void Label(Texture image, params GUILayoutOption[] options) { GUI.DoImage(); }

        public static void Box(string text, params GUILayoutOption[] options) { GUI.DoBox(text); }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DoButton(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.DoButton(text); }

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.DoTextField(text, maxLength); }
        public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.DoTextField(text, -1); }
        public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) { return GUI.DoTextField(text, maxLength); }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }

        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
