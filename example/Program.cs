using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The start, doing the host's part: registers the scenes, loads "Menu" and runs frames from the
/// commands typed on standard input, one a line, printing the screen after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.Write(Start());
        string line;
        while (!Engine.Quitting && (line = Console.ReadLine()) != null) {
            Console.Write(Run(line));
        }
        if (!Engine.Quitting) Application.Quit();
    }

    /// <summary>
    /// Loads "Menu" and runs its first frame.
    /// </summary>
    public static string Start()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Engine.Quitting = false;
        Application.LoadLevel("Menu");
        Engine.Frame();
        Engine.Frame();
        return Print();
    }

    /// <summary>
    /// "key NAME" presses a key in the next frame, "click TEXT" clicks the button drawn with that
    /// text in the next frame, and "wait SECONDS" runs that much simulated time.
    /// </summary>
    public static string Run(string command)
    {
        var words = command.Trim().Split(new[] {' '}, 2);
        var argument = words.Length > 1 ? words[1] : "";
        switch (words[0]) {
            case "key":
                KeyCode key;
                if (!Enum.TryParse(argument, out key)) return "no such key: " + argument + "\n";
                Engine.Press(key);
                Engine.Frame();
                break;
            case "click":
                Engine.Click(argument);
                Engine.Frame();
                break;
            case "wait":
                float seconds;
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
                    return "not a number of seconds: " + argument + "\n";
                }
                for (var i = 0; i < Math.Round(seconds / Time.deltaTime) && !Engine.Quitting; i++) {
                    Engine.Frame();
                }
                break;
            default:
                return "commands: key NAME, click TEXT, wait SECONDS\n";
        }
        return Engine.Quitting ? "quit\n" : Print();
    }

    /// <summary>
    /// The labels, boxes, buttons, shades and images of the last frame drawn, in order. A black
    /// label just before the same text is its shadow, and is left out.
    /// </summary>
    public static string Print()
    {
        var text = new StringBuilder();
        var screen = Engine.Screen;
        for (var i = 0; i < screen.Count; i++) {
            var drawn = screen[i];
            var shadow = i + 1 < screen.Count && screen[i + 1].Kind == "label" && screen[i + 1].Text == drawn.Text;
            if (drawn.Kind == "label" && shadow && Name(drawn.Color) == "black") continue;
            switch (drawn.Kind) {
                case "box":
                    text.AppendFormat("box: {0:0.#} wide", drawn.Rect.width);
                    break;
                case "texture":
                    text.Append("shade: " + Name(drawn.Color));
                    break;
                case "image":
                    text.AppendFormat("image: {0}x{1} at ({2}, {3})", drawn.Rect.width, drawn.Rect.height, drawn.Rect.x, drawn.Rect.y);
                    break;
                default:
                    text.Append(drawn.Kind + ": " + drawn.Text);
                    if (Name(drawn.Color) != "white") text.Append(" [" + Name(drawn.Color) + "]");
                    break;
            }
            if (drawn.Color.a < 0.995f) text.AppendFormat(" (alpha {0:0.00})", drawn.Color.a);
            text.AppendLine();
        }
        return text.AppendLine().ToString();
    }

    private static string Name(Color color)
    {
        var hex = string.Format("#{0:X2}{1:X2}{2:X2}", (int) Math.Round(Mathf.Clamp01(color.r) * 255),
            (int) Math.Round(Mathf.Clamp01(color.g) * 255), (int) Math.Round(Mathf.Clamp01(color.b) * 255));
        var names = new[] {"#000000 black", "#FFFFFF white", "#FF0000 red", "#FFFF00 yellow"};
        var name = names.FirstOrDefault(n => n.StartsWith(hex));
        return name != null ? name.Substring(8) : hex;
    }
}
