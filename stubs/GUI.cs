// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUIContent): draws nothing,
// records the text of each OnGUI pass, and answers buttons and fields from the host API. Not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperCenter }

    public class GUIStyle
    {
        public TextAnchor alignment;
    }

    public class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
        public GUIStyle GetStyle(string name) => styles.TryGetValue(name, out var s) ? s : styles[name] = new GUIStyle();
    }

    public class GUIContent
    {
        public string text = "";
        /// <summary>
        /// The image is ignored and the text stays empty here, whereas Unity's GUIContent keeps the
        /// texture.
        /// </summary>
        public GUIContent(Texture image) { }
    }

    public class GUILayoutOption { }

    public static class GUI
    {
        internal static readonly List<string> drawn = new List<string>();
        internal static string clicked, typed;
        static GUISkin current, builtin = new GUISkin();
        public static string tooltip = "";

        internal static void Reset() { drawn.Clear(); clicked = typed = null; current = null; builtin = new GUISkin(); }

        public static GUISkin skin { get => current ?? builtin; set => current = value; }

        internal static bool Pressed(string text)
        {
            drawn.Add(text);
            if (clicked != text) return false;
            clicked = null;
            return true;
        }

        internal static string Field(string text)
        {
            if (typed != null) { text = typed; typed = null; }
            drawn.Add(text);
            return text;
        }

        public static bool Button(Rect position, string text) => Pressed(text);
        public static void Label(Rect position, string text) => drawn.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => drawn.Add(text);
        /// <summary>
        /// Control names and focus are not tracked here, unlike in Unity, so FocusControl changes
        /// nothing.
        /// </summary>
        public static void SetNextControlName(string name) { }
        public static void FocusControl(string name) { }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        /// <summary>
        /// Returns the position unchanged, since nothing scrolls here.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static void Label(string text, params GUILayoutOption[] options) => GUI.drawn.Add(text);
        public static void Label(GUIContent content, params GUILayoutOption[] options) => GUI.drawn.Add(content.text);
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Pressed(text);
        public static string TextField(string text, params GUILayoutOption[] options) => GUI.Field(text);
    }
}
