// Stand-in for the Unity engine, which no registry serves: the immediate-mode GUI records what
// each frame draws, for the host to print; the screen has a fixed size.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor
    {
        MiddleLeft, MiddleCenter, MiddleRight
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum EventType
    {
        Repaint
    }

    /// <summary>
    /// The GUI event that OnGUI handles. The stand-in runs OnGUI once a frame, for its repaint.
    /// </summary>
    public class Event
    {
        public static Event current { get; } = new Event();
        public EventType type { get { return EventType.Repaint; } }
    }

    public class GUIContent
    {
        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.white;
    }

    public class GUIStyle
    {
        public string name { get; set; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();

        /// <summary>
        /// Each character is half the font size wide, and a line one and a half times as high.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            return new Vector2(content.text.Length * fontSize / 2f, fontSize * 1.5f);
        }
    }

    public class GUISkin : Object
    {
        internal GUIStyle[] Styles = new GUIStyle[0];

        public GUIStyle label { get { return GetStyle("label"); } }
        public GUIStyle button { get { return GetStyle("button"); } }

        public GUIStyle GetStyle(string styleName)
        {
            return Styles.FirstOrDefault(s => s.name == styleName);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads a skin from Resources/{path}.guiskin beside the program, one style a line: its name
        /// and font size. Gives null when there is no such resource.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".guiskin");
            if (typeof(T) != typeof(GUISkin) || !File.Exists(file)) return null;
            var styles = File.ReadAllLines(file).Select(line => line.Split(' '))
                .Select(words => new GUIStyle {name = words[0], fontSize = int.Parse(words[1])});
            return (T) (Object) new GUISkin {name = path, Styles = styles.ToArray()};
        }
    }

    /// <summary>
    /// What one call of the GUI drew: its kind (label, box, button or texture), place, text and
    /// colour, GUI.color's alpha included.
    /// </summary>
    public class Drawn
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public Color Color;
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Draw("label", position, text, style.normal.textColor);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            Draw("box", position, text, Color.white);
        }

        /// <summary>
        /// True in the frame that a click names the button's text.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Draw("button", position, text, Color.white);
            if (Engine.Clicked != text) return false;
            Engine.Clicked = null;
            return true;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Draw("texture", position, null, ColorOf(image));
        }

        internal static Color ColorOf(Texture image)
        {
            var texture = image as Texture2D;
            return texture != null ? texture.GetPixel(0, 0) : Color.white;
        }

        internal static void Draw(string kind, Rect position, string text, Color tint)
        {
            Engine.Drawing.Add(new Drawn {Kind = kind, Rect = position, Text = text, Color = tint * color});
        }
    }
}
