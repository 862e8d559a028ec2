/*
 * Draws the main menu title and three buttons through the UI helper, fading the block in, and
 * hands control to the game, statistics or about screen. Start caches the scene singletons,
 * disables the component and runs a fade from 1 to 0 whose callback re-enables it, so the menu
 * neither draws nor reacts to Escape until that fade ends. Each button handler disables this
 * component before enabling another screen or starting a fade into the game, and Escape quits the
 * application.
 */
using JetBrains.Annotations;
using UnityEngine;

public class MainMenuScreen : MonoBehaviour
{
    private const float TitleHeight = 100f;
    private const float TitleWidth = 900f;
    /// <summary>
    /// With the title and button heights this makes a block of 100 + 300 + 70 = 470, which Start
    /// centres vertically through the UI helper.
    /// </summary>
    private const float SpaceAfterTitle = 300f;
    private const float ButtonHeight = 70f;
    private const float ButtonWidth = 150f;
    /// <summary>
    /// Passed as the button offset, negated for Stats and positive for About, while Play is drawn
    /// with none.
    /// </summary>
    private const float ButtonOffset = 170f;
    private const float AlphaSpeed = 1f;

    private UI _ui;
    private StatisticsScreen _statisticsScreen;
    private AboutScreen _aboutScreen;
    private float _blockHeight;
    private float _blockTop;
    private float _alpha;
    private Sound _sound;

    /// <summary>
    /// Searches the scene on every access instead of caching the result.
    /// </summary>
    public static MainMenuScreen Instance
    {
        get { return FindObjectOfType<MainMenuScreen>(); }
    }

    [UsedImplicitly]
    private void Start()
    {
        _ui = UI.Instance;
        _statisticsScreen = StatisticsScreen.Instance;
        _aboutScreen = AboutScreen.Instance;
        _blockHeight = GetBlockHeight();
        _blockTop = _ui.GetCenteredBlockTop(_blockHeight);
        _sound = Sound.Instance;

        enabled = false;
        Task.Create<FadeScreen>(1.0f, true)
            .StartAlpha(1.0f).EndAlpha(0.0f).EndCallback(() => {
                enabled = true;
                UI.ShadeColor = ShadeColor.Black;
            })
            .Run();
    }

    private float GetBlockHeight()
    {
        return (TitleHeight + SpaceAfterTitle + ButtonHeight);
    }

    [UsedImplicitly]
    private void OnGUI()
    {
        // Alpha keeps growing past 1 with no clamp, so at speed 1 the menu is fully shown one
        // second after it starts drawing. It grows on the repaint alone, once a frame.
        if (Event.current.type == EventType.Repaint) _alpha += Time.deltaTime * AlphaSpeed;
        // Kept so the alpha in place before this menu drew is put back at the end of OnGUI.
        var oldAlpha = GUI.color.a;
        _ui.SetAlpha(_alpha);

        var currentTop = _blockTop;
        RenderTitle(currentTop);
        // The buttons row starts 400 below the block top, and all three buttons share that top.
        currentTop += TitleHeight + SpaceAfterTitle;

        RenderPlayButton(currentTop);
        RenderStatsButton(currentTop);
        RenderAboutButton(currentTop);

        _ui.SetAlpha(oldAlpha);
    }

    [UsedImplicitly]
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }

    private void RenderTitle(float top)
    {
        _ui.RenderCenteredLabel("Cubic Roll",
            TitleWidth, TitleHeight, top,
            TextAnchor.MiddleCenter, FontSize.VeryLarge, 2);
    }

    private void RenderPlayButton(float top)
    {
        if (_ui.RenderCenteredButton("Play!", ButtonWidth, ButtonHeight, top)) {
            _sound.PlayButtonSound();
            // Disabled at once so no further clicks are taken during the 0.5 second fade that ends
            // in Game.Restart.
            enabled = false;
            Task.Create<FadeScreen>(0.5f, false)
                .StartAlpha(0).EndAlpha(1).EndCallback(Game.Restart)
                .Run();
        }
    }

    private void RenderStatsButton(float top)
    {
        if (_ui.RenderCenteredButton("Stats", ButtonWidth, ButtonHeight,
            top, offset: -ButtonOffset)) {
            _sound.PlayButtonSound();
            enabled = false;
            _statisticsScreen.enabled = true;
        }
    }

    private void RenderAboutButton(float top)
    {
        if (_ui.RenderCenteredButton("About", ButtonWidth, ButtonHeight,
            top, offset: ButtonOffset)) {
            _sound.PlayButtonSound();
            enabled = false;
            _aboutScreen.enabled = true;
        }
    }
}
