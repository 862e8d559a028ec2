/*
 * Shows the player's totals and best round on a shaded panel. Start caches the shared singletons,
 * measures line heights and computes a fixed block height so that the panel is centred vertically.
 * OnGUI then draws the rows from top to bottom by advancing a running position. The Back button
 * returns control to the main menu by swapping enabled flags, and the Tweet button opens a
 * prefilled tweet in the browser.
 */
using JetBrains.Annotations;
using UnityEngine;

public class StatisticsScreen : MonoBehaviour
{
    private const float BlockWidth = 500.0f;
    private const float SpaceAfterTitle = 50.0f;
    private const float SpaceBetweenTextLines = 0.0f;
    private const float SpaceBeforeButtons = 40.0f;
    /// <summary>
    /// Nine rows follow the title: four totals, the subtitle and four best-result rows.
    /// </summary>
    private const int RowsCount = 9; // for height calculation only
    private const float ButtonHeight = 70.0f;
    private const float ButtonWidth = 150.0f;


    private UI _ui;
    private MainMenuScreen _mainMenu;
    private PlayerStatistics _playerStats;
    private Sound _sound;

    private float _lineHeight;
    private float _titleHeight;

    private float _blockTop;
    private string _bestMedalName;


    public static StatisticsScreen Instance
    {
        get { return FindObjectOfType<StatisticsScreen>(); }
    }


    [UsedImplicitly]
    private void Start()
    {
        _ui = UI.Instance;
        _mainMenu = MainMenuScreen.Instance;
        _playerStats = PlayerStatistics.Instance;
        _sound = Sound.Instance;

        _lineHeight = _ui.GetLineHeight("Line");
        _titleHeight = _ui.GetLineHeight("Title", FontSize.Large);

        var blockHeight = CalculateHeight();
        _blockTop = _ui.GetCenteredBlockTop(blockHeight);

        // The medal name is read only once here, so it stays fixed for as long as this component's
        // Start does not run again.
        _bestMedalName = _playerStats.BestMedal != null ? _playerStats.BestMedal.Name : "none";
    }

    [UsedImplicitly]
    private void OnGUI()
    {
        _ui.ShadeScreen(0.5f);

        // Each call advances pos inline before passing it, so every row sits one line below the
        // previous row. The first row sits a title height plus 50 below the top.
        var pos = _blockTop;
        RenderTitle(pos);
        RenderStatsRow("Total play time", _playerStats.TotalTime.ToString("0.00"), pos += _titleHeight + SpaceAfterTitle);
        RenderStatsRow("Rounds", _playerStats.TotalRoundsCount.ToString("0"), pos += _lineHeight);
        RenderStatsRow("Gathered coolers", string.Format("{0:D} / {1:F}%", _playerStats.TotalGatherCount, _playerStats.TotalGatherPercent), pos += _lineHeight);
        RenderStatsRow("Mistakes", string.Format("{0:D} / {1:F}%", _playerStats.TotalMistakesCount, _playerStats.TotalMistakesPercent), pos += _lineHeight);

        RenderSubtitle("Best result", pos += _lineHeight);
        RenderStatsRow("Round time", _playerStats.BestTime.ToString("0.00"), pos += _lineHeight);
        RenderStatsRow("Gathered coolers", string.Format("{0:D} / {1:F}%", _playerStats.BestGatherCount, _playerStats.BestGatherPercent), pos += _lineHeight);
        RenderStatsRow("Mistakes", string.Format("{0:D} / {1:F}%", _playerStats.BestMistakesCount, _playerStats.BestMistakesPercent), pos += _lineHeight);
        RenderStatsRow("Medal", _bestMedalName, pos += _lineHeight);

        // Both buttons share this top. Offsets of -100 and +100 put their centres 200 apart, which
        // with a width of 150 leaves a 50-pixel gap.
        RenderBackButton(pos += _lineHeight + SpaceBeforeButtons);
        RenderShareButton(pos);
    }


    private float CalculateHeight()
    {
        return _titleHeight + SpaceAfterTitle + _lineHeight * RowsCount + SpaceBeforeButtons + ButtonHeight;
    }

    private void RenderStatsRow(string leftText, string rightText, float top)
    {
        // Both labels use the same 500-wide rect, one aligned left and one aligned right, so the
        // name and the value sit at opposite edges.
        _ui.RenderCenteredLabel(leftText, BlockWidth, _lineHeight, top, TextAnchor.MiddleLeft);
        _ui.RenderCenteredLabel(rightText, BlockWidth, _lineHeight, top, TextAnchor.MiddleRight);
    }

    private void RenderSubtitle(string text, float top)
    {
        _ui.RenderCenteredLabel(text, BlockWidth, _lineHeight, top, TextAnchor.MiddleCenter);
    }

    private void RenderBackButton(float top)
    {
        if (_ui.RenderCenteredButton("Back", ButtonWidth, ButtonHeight, top, -100.0f))
        {
            _sound.PlayButtonSound();
            // Disabling this component stops its OnGUI, which hides the panel while the menu takes
            // over.
            _mainMenu.enabled = true;
            enabled = false;
        }
    }

    private void RenderShareButton(float top)
    {
        if (_ui.RenderCenteredButton("Tweet", ButtonWidth, ButtonHeight, top, 100.0f))
        {
            _sound.PlayButtonSound();
            const string tweet = "My best result in #CubicRoll is {0:F} seconds! (with {1:F}% coolers gathered and {2:F}% mistakes). Set your own at http://game-studio.example/cubicroll/";
            // {0:F} formats with two decimals; EscapeURL then encodes the whole text so it can go
            // into the query string.
            var tweetText = string.Format(tweet, _playerStats.BestTime, _playerStats.BestGatherPercent, _playerStats.BestMistakesPercent);
            Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(tweetText));
        }
    }

    private void RenderTitle(float top)
    {
        _ui.RenderCenteredLabel("Statistics", BlockWidth, _titleHeight, top, TextAnchor.MiddleCenter, FontSize.Large);
    }
}
