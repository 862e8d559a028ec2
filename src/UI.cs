/*
 * Shared immediate-mode GUI helper. Awake captures the screen size, and Start loads the "Main"
 * skin styles, builds one-pixel shade textures and then raises Initialized. Other screens call it
 * from OnGUI to measure text, place centred labels, buttons and boxes, and draw translucent
 * full-screen shades. A negative top is measured from the bottom edge. Members that use the skin,
 * styles or textures need Start to have run first.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public enum PlayerControlCommand
{
    RotateLeft, RotateRight
}

public enum ShadeColor
{
    Black, Red
}

public enum FontSize
{
    Small, Normal, Large, VeryLarge
}

public class UI : MonoBehaviour
{
    private const int ShadeDepth = 0;
    private const int ControlsDepth = 1;


    /// <summary>
    /// Starting with an empty handler lets Initialized() be invoked even when nobody has
    /// subscribed.
    /// </summary>
    public event Action Initialized = () => { };


    [UsedImplicitly]
    public Texture2D Background;


    public static UI Instance
    {
        get { return FindObjectOfType<UI>(); }
    }

    /// <summary>
    /// Static, so one shade colour applies to every caller; only this class can read it.
    /// </summary>
    public static ShadeColor ShadeColor { private get; set; }

    public GUISkin Skin { get; private set; }


    public void ShadeScreen(float alpha)
    {
        // The shade is drawn at depth 0, and the depth is then set to 1 for controls drawn
        // afterwards.
        GUI.depth = ShadeDepth;
        _colors.Push(GUI.color);
        // SetAlpha returns the previous alpha, which is restored right after drawing so that later
        // controls are not tinted.
        var previousAlpha = SetAlpha(alpha);
        // DrawTexture stretches the one-pixel texture to cover the full captured screen size.
        GUI.DrawTexture(new Rect(0.0f, 0.0f, _screenWidth, _screenHeight), GetShadeTexture(ShadeColor));
        SetAlpha(previousAlpha);
        _colors.Pop();
        GUI.depth = ControlsDepth;
    }

    private Texture2D GetShadeTexture(ShadeColor color)
    {
        switch (color)
        {
            case ShadeColor.Black:
                return _blackPixel;
            case ShadeColor.Red:
                return _redPixel;
            default:
                return _blackPixel;
        }
    }

    public float GetCenteredBlockTop(float blockHeight)
    {
        return _screenHeight/2.0f - blockHeight/2.0f;
    }

    public float GetLineHeight(string text, FontSize fontSize = FontSize.Normal)
    {
        var style = GetLabelStyle(fontSize);
        var content = new GUIContent(text);
        // Returns the height of a single line measured with the chosen style.
        return style.CalcSize(content).y;
    }

    private GUIStyle GetLabelStyle(FontSize fontSize)
    {
        switch (fontSize)
        {
            case FontSize.Small:
                return _smallLabelStyle;
            case FontSize.Normal:
                return _normalLabelStyle;
            case FontSize.Large:
                return _largeLabelStyle;
            case FontSize.VeryLarge:
                return _veryLargeLabelStyle;
            default:
                // Any value outside the four defined sizes throws.
                throw new Exception("Unknown font size");
        }
    }


    public void RenderCenteredBox(GUIStyle style, float width, float height, float top, float centerOffset)
    {
        var left = _screenWidth/2.0f - width/2.0f + centerOffset;
        // Example: a top of -20 with a height of 70 on a 1080-pixel screen gives 990, leaving the
        // bottom edge 20 pixels above the screen edge.
        if (top < 0.0f) top = _screenHeight - height + top;
        GUI.Box(new Rect(left, top, width, height), string.Empty, style);
    }

    public bool RenderCenteredButton(string text, float width, float height, float top, float offset = 0.0f)
    {
        var left = _screenWidth/2.0f - width/2.0f + offset;
        if (top < 0.0f) top = _screenHeight - height + top;
        return GUI.Button(new Rect(left, top, width, height), text, Skin.button);
    }

    public void RenderCenteredLabel(string text, float width, float height, float top, TextAnchor textAnchor, FontSize size = FontSize.Normal, int shadowOffset = 2, Color? fontColor = null)
    {
        var left = _screenWidth/2.0f - width/2.0f;
        var style = GetLabelStyle(size);
        // This changes the shared skin style, so the alignment and text colour set here carry over
        // to later users of the same style.
        style.alignment = textAnchor;
        if (top < 0.0f) top = _screenHeight - height + top;
        // A black copy is drawn first, shifted down by shadowOffset pixels, and the real text is
        // drawn on top of it.
        if (shadowOffset != 0)
        {
            style.normal.textColor = Color.black;
            GUI.Label(new Rect(left, top + shadowOffset, width, height), text, style);
        }
        style.normal.textColor = fontColor.HasValue ? fontColor.Value : Color.white;
        GUI.Label(new Rect(left, top, width, height), text, style);
    }

    public float SetAlpha(float alpha)
    {
        var color = GUI.color;
        GUI.color = new Color(color.r, color.g, color.b, alpha);
        // Returns the old alpha so that the caller can restore it.
        return color.a;
    }


    [UsedImplicitly]
    private void Awake()
    {
        // Awake runs before any Start, so other screens that lay out in Start see the size.
        _screenWidth = Screen.width;
        _screenHeight = Screen.height;
    }

    [UsedImplicitly]
    private void Start()
    {
        Skin = Resources.Load<GUISkin>("Main");
        _normalLabelStyle = Skin.label;
        _largeLabelStyle = Skin.GetStyle("LargeLabel");
        _veryLargeLabelStyle = Skin.GetStyle("VeryLargeLabel");
        _smallLabelStyle = Skin.GetStyle("SmallLabel");

        _blackPixel = new Texture2D(1, 1, TextureFormat.RGB24, false);
        _blackPixel.SetPixel(0, 0, Color.black);
        _blackPixel.Apply();

        _redPixel = new Texture2D(1, 1, TextureFormat.RGB24, false);
        _redPixel.SetPixel(0, 0, Color.red);
        _redPixel.Apply();

        _colors = new Stack<Color>();

        Initialized();
    }
    

    /// <summary>
    /// Captured once in Awake, so later resolution changes are not seen.
    /// </summary>
    private int _screenWidth;
    private int _screenHeight;
    private GUIStyle _veryLargeLabelStyle;
    private GUIStyle _largeLabelStyle;
    private GUIStyle _normalLabelStyle;
    private GUIStyle _smallLabelStyle;
    private Stack<Color> _colors;
    private Texture2D _blackPixel;
    private Texture2D _redPixel;
}
