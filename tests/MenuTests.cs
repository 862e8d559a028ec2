/*
 * Drives the menu through StartTest's typed commands and matches the text each step prints: shades
 * with their alpha, labels, buttons, sounds, opened addresses and quit. Start seeds the random
 * generator and gives PlayerPrefs a temporary file of the test's own, so the frames repeat from
 * run to run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu, each case run from the start on typed commands.
/// </summary>
public class MenuTests : StartTest
{
    [Fact]
    public void MenuFadesInFromBlackWhileTheDecorativeCubeRolls()
    {
        // The first frame after the start is nearly black; two seconds later the menu's title and
        // buttons are up.
        Assert.Contains("shade: black (alpha 0.98)", Start());
        var screen = Type("wait 2");
        Assert.Contains("label: Cubic Roll\nbutton: Play!\nbutton: Stats\nbutton: About\n", screen);

        // After twenty seconds the decorative cube has rolled past z 50 without falling, and every
        // block of the menu's track lies at x 0, so the track there never turns aside.
        Type("wait 20");
        var player = Player.Instance;
        Assert.True(player.transform.position.z > 50f);
        Assert.True(player.collider.enabled);
        var track = Track.Instance.transform;
        Assert.All(Enumerable.Range(0, track.childCount), i => Assert.Equal(0f, track.GetChild(i).position.x));
    }

    [Fact]
    public void AboutShowsTheCreditsOverAShadeAndBackReturns()
    {
        Start();
        var about = Type("wait 2", "click About", "wait 0.1");
        Assert.Contains("shade: black (alpha 0.50)\nlabel: About Cubic Roll\nlabel: Coding, art and audio by Dalmefen Jalroro\n", about);
        Assert.Contains("sound: ButtonSound", about);

        var menu = Type("click Back", "wait 0.1");
        Assert.EndsWith("label: Cubic Roll\nbutton: Play!\nbutton: Stats\nbutton: About\n\n", menu);
    }

    [Fact]
    public void StatsShowTheSavedTotalsAndBestRound()
    {
        // One saved value per line as type, key and value; the expected percentages come from
        // these, e.g. 1 mistake in 8 turns gives 12.50%.
        File.WriteAllLines(PrefsFile, new[] {
            "float TotalTime 95.5", "int TotalRoundsCount 3", "int TotalGatherCount 3", "int TotalSkipCount 1",
            "int TotalMistakesCount 1", "int TotalTurnsCount 8", "float BestTime 81.25", "int BestGatherCount 3",
            "int BestTurnsCount 4", "int BestMedalIndex 1"
        });
        Start();
        var stats = Type("wait 2", "click Stats", "wait 0.1");
        Assert.Contains("label: Total play time\nlabel: 95.50\nlabel: Rounds\nlabel: 3\n"
            + "label: Gathered coolers\nlabel: 3 / 75.00%\nlabel: Mistakes\nlabel: 1 / 12.50%\n"
            + "label: Best result\nlabel: Round time\nlabel: 81.25\nlabel: Gathered coolers\nlabel: 3 / 100.00%\n"
            + "label: Mistakes\nlabel: 0 / 0.00%\nlabel: Medal\nlabel: Silver\n", stats);

        // The tweet text is URL-encoded: spaces as +, # as %23 and % as %25.
        Assert.Contains("open: http://twitter.com/intent/tweet?text=My+best+result+in+%23CubicRoll+is+81.25+seconds!"
            + "+(with+100.00%25+coolers+gathered+and+0.00%25+mistakes).", Type("click Tweet"));
        Assert.EndsWith("button: About\n\n", Type("click Back", "wait 0.1"));
    }

    [Fact]
    public void EscapeQuits()
    {
        Start();
        Assert.EndsWith("button: About\n\nquit\n", Type("wait 2", "key Escape"));
        Assert.True(Engine.Quitting);
    }

    [Fact]
    public void PlayFadesToBlackAndTheGameShowsItsHelpUntilAKey()
    {
        Start();
        // 0.3 s after Play the shade is still fading to black; 0.3 s more brings the Game scene
        // with no labels, and its help shows only after three seconds.
        Assert.Contains("shade: black (alpha 0.60)", Type("wait 2", "click Play!", "wait 0.3"));
        var game = Type("wait 0.3");
        Assert.Contains("scene: Game", game);
        Assert.DoesNotContain("label", game);
        Assert.Contains("shade: black (alpha 0.", game);

        var help = Type("wait 3");
        Assert.Contains("label: Rotate sideways to stay on the track", help);
        Assert.Contains("label: (press any key to play)", help);
        Assert.Contains("label: Mistakes: 0", Type("key Space"));
    }

    [Fact]
    public void BackgroundImageIsStretchedToTheScreen()
    {
        Assert.StartsWith("scene: Menu\nimage: 1280x720 at (-640, -360)\n", Start());
    }
}
