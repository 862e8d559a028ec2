/*
 * Plays rounds of the Game scene through StartTest: StartRound reaches a running round, Type waits
 * and presses keys, and Steer rolls the cube frame by frame. Tests read the printed frames and
 * live state: Player, blocks and coolers found by name, the PlayerGyro, PlayerPrefs and the
 * camera's AudioSource. Start seeds the random generator with 1, so the first track repeats.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A round, from the first key to the game-over screen and back, each run from the start.
/// </summary>
public class RoundTests : StartTest
{
    [Fact]
    public void AnyKeyUnfreezesTheCubeAndStartsTheMusic()
    {
        Start();
        Type("wait 2", "click Play!", "wait 1.5");
        var player = Player.Instance;
        // After 1.5 s the help shows and the cube stays frozen until a key.
        Assert.True(player.Frozen);
        Assert.Contains("sound: InGameMusic\n", Type("key Space"));
        Type("wait 2");
        Assert.True(player.transform.position.z > 5f);
        Assert.True(player.RotationSpeed > player.InitialRotationSpeed);
    }

    [Fact]
    public void TrackKeepsElevenBlocksTurnsAndPlacesACoolerASegment()
    {
        StartRound();
        var track = Track.Instance.transform;
        // Block10 one unit along X from Block9 marks the first turn.
        Assert.Equal(11, track.childCount);
        Assert.Equal(new Vector3(0f, 0f, 9f), GameObject.Find("Block9").transform.position);
        Assert.Equal(new Vector3(1f, 0f, 9f), GameObject.Find("Block10").transform.position);

        while (GameObject.Find("Block11") == null) Type("wait 0.02");
        var newest = GameObject.Find("Block11");
        Type("wait 0.02");
        Assert.NotNull(newest.GetComponent<TrackBlockIntroducer>());
        Assert.True(newest.renderer.material.color.a < 0.1f);
        Assert.NotNull(GameObject.Find("Block0").GetComponent<TrackBlockDestroyer>());
        Assert.Null(GameObject.Find("Cooler0"));

        // Leaving out blocks still being removed, eleven remain; Cooler0 lies one unit from a
        // block of the second segment.
        Type("wait 1");
        Assert.Null(GameObject.Find("Block0"));
        var live = Enumerable.Range(0, track.childCount).Select(track.GetChild)
            .Where(b => b.GetComponent<TrackBlockDestroyer>() == null).ToList();
        Assert.Equal(11, live.Count);
        var cooler = GameObject.Find("Cooler0").transform.position;
        Assert.Contains(live, b => b.position.x >= 1f && Mathf.Abs((b.position - cooler).magnitude - 1f) < 0.01f);
    }

    [Fact]
    public void TrackTurnsAnyOfTheFourWaysAside()
    {
        StartRound();
        var turns = new List<Vector3>();
        for (var round = 0; round < 5; round++) {
            Type("wait 5");
            // The second segment runs along X from (1, 0, 9); its cooler lies towards the next turn.
            var cooler = GameObject.Find("Cooler0").transform.position;
            // Dropping x gives the cooler's offset from the second segment's line, e.g. (0, 0, 1)
            // for a turn towards +Z.
            turns.Add(new Vector3(0f, cooler.y, cooler.z - 9f));
            // There is no new Start here, so the generator is not reseeded and each round gets a
            // new track.
            Type("key Return", "wait 1.5", "key Space");
        }
        Assert.Equal(4, turns.Distinct().Count());
    }

    [Fact]
    public void RightRollsTheCubeOntoTheNeighbouringFace()
    {
        StartRound();
        var roll = Type("key RightArrow", "wait 1");
        Assert.Contains("sound: RotateSound", roll);
        Assert.Contains("label: Mistakes: 0", roll);
        var player = Player.Instance;
        Assert.Equal(1, player.TurnsCount);
        // The right roll turns the gyro's up axis to +X and counts one turn without a mistake.
        Assert.True(Near(GameObject.Find("PlayerGyro").transform.up, Vector3.right));
        Assert.InRange(player.transform.position.x, 1f, 1.25f);
        Assert.Equal(0f, player.transform.position.y, 2);
    }

    [Fact]
    public void WrongTurnCountsAMistakeAndFlashesTheCountRed()
    {
        StartRound();
        // A left roll at the start is wrong: it plays MistakeSound, shows the count in red for a
        // while, and still counts one turn.
        var turn = Type("key LeftArrow", "wait 0.3");
        Assert.Contains("sound: MistakeSound", turn);
        Assert.DoesNotContain("RotateSound", turn);
        Assert.Contains("label: Mistakes: 1 [#FF0505]\nlabel: Time", turn);
        Assert.Contains("label: Mistakes: 1\n", Type("wait 1.5"));
        Assert.Equal(1, Player.Instance.TurnsCount);
    }

    [Fact]
    public void CoolerTakesAFifthOfTheHeat()
    {
        StartRound();
        var player = Player.Instance;
        float before = 0f, after = 0f;
        player.GatheredCooler += () => after = player.Overheat;
        Steer(() => {
            // stop runs before each frame, so before is the heat just ahead of the frame in which
            // the cooler is gathered.
            if (player.GatheredCount > 0) return true;
            before = player.Overheat;
            return false;
        });
        // That frame adds deltaTime / 10 before the cooler takes a fifth: with before 0.5 and
        // deltaTime 0.02, this gives 0.502 * 0.8 = 0.4016.
        Assert.Equal((before + Time.deltaTime / 10f) * 0.8f, after, 4);
        Assert.EndsWith("sound: GatherSound\n", Printed);
        Assert.Contains("label: -20% overheat", Type("wait 0.02"));
    }

    [Fact]
    public void HudShowsMistakesTimeAndAGrowingOverheatBar()
    {
        StartRound();
        // Each second the filled bar widens by 14 of 150 and its alpha rises by 0.1.
        Assert.EndsWith("label: Mistakes: 0\nlabel: Time: 1.02\nbox: 150 wide\nbox: 14.3 wide (alpha 0.60)\n\n", Type("wait 1"));
        Assert.EndsWith("label: Mistakes: 0\nlabel: Time: 2.02\nbox: 150 wide\nbox: 28.3 wide (alpha 0.70)\n\n", Type("wait 1"));
    }

    [Fact]
    public void CubeClimbsWhereTheTrackTurnsTowardsItsFace()
    {
        StartRound();
        Type("key RightArrow", "wait 3.5");
        var player = Player.Instance;
        // Facing +X before the first turn, the cube climbs it: the gyro's up axis points along -Z
        // and the cube runs on past x 2.
        Assert.True(player.collider.enabled);
        Assert.True(Near(GameObject.Find("PlayerGyro").transform.up, Vector3.back));
        Assert.InRange(player.transform.position.z, 7.7f, 8.01f);
        Assert.True(player.transform.position.x > 2f);
    }

    [Fact]
    public void FallingOffDissolvesTheCubeFadesTheMusicAndRecordsTheRound()
    {
        StartRound();
        Type("wait 3.3");
        var player = Player.Instance;
        // With no input the cube falls at the first turn; 3.3 s in it is dissolving, the music is
        // fading and the round is already saved with a best time of 3.22.
        Assert.False(player.collider.enabled);
        Assert.True(player.renderer.material.color.a < 1f);
        Assert.True(Camera.main.GetComponent<AudioSource>().volume < 0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("TotalRoundsCount"));
        Assert.Equal(3.22f, PlayerPrefs.GetFloat("BestTime"), 2);

        Type("wait 1.1");
        // 1.1 s later the cube and the music source are gone; the Wasted screen follows.
        Assert.Null(Player.Instance);
        Assert.Null(Camera.main.GetComponent<AudioSource>());
        Assert.Contains("shade: black (alpha 0.50)\nlabel: Wasted\n", Type("wait 0.5"));
    }

    [Fact]
    public void OverheatEndsTheRoundUnderARedShade()
    {
        StartRound();
        // Careful steering never falls, so heat ends the round once the collider goes off.
        Steer(() => false);
        var screen = Type("wait 1.5");
        Assert.Contains("shade: red (alpha 0.50)\nlabel: Overheat!\n", screen);
        Assert.Contains("label: Gathered coolers\nlabel: 6 / 100.00%\n", screen);
    }

    [Fact]
    public void GameOverShowsTheRoundAndABestOnlyWhenLonger()
    {
        StartRound();
        var first = Type("wait 5");
        Assert.Contains("sound: AchievementSound", first);
        Assert.Contains("label: Wasted\nlabel: Round time\nlabel: 3.22\nlabel: Gathered coolers\nlabel: 0 / 0.00%\n"
            + "label: Mistakes\nlabel: 0 / 0.00%\nlabel: New best result! [yellow]", first);
        // Bronze comes at 40 s: 40 - 3.22 = 36.78.
        Assert.Contains("label: 36.78 seconds to Bronze medal", first);

        Type("key Return", "wait 1.5", "key Space");
        // The same 3.22 s fall is not longer than the best, so there is no new best.
        var second = Type("wait 5");
        Assert.Contains("sound: FailureSound", second);
        Assert.Contains("label: 3.22\n", second);
        Assert.DoesNotContain("New best result!", second);
    }

    [Fact]
    public void MedalIsWonOnceAndTheNextOneShown()
    {
        StartRound();
        // Steering past 40.5 s, beyond Bronze's 40, wins Bronze once; the second round wins
        // nothing.
        Player.Instance.Acceleration = 100f;
        Steer(() => Player.Instance.PlayTime > 40.5f);
        var first = Type("wait 5");
        Assert.Contains("label: You won Bronze medal! [#CD7F32]", first);
        Assert.Contains("seconds to Silver medal", first);

        Type("key Return", "wait 1.5", "key Space");
        Player.Instance.Acceleration = 100f;
        Steer(() => Player.Instance.PlayTime > 40.5f);
        var second = Type("wait 5");
        Assert.Contains("seconds to Silver medal", second);
        Assert.DoesNotContain("You won", second);
    }

    [Fact]
    public void RestartByButtonOrReturnStartsANewRound()
    {
        StartRound();
        // The Restart button and Return both lead to a new round's help screen with a frozen cube.
        var restart = Type("wait 5", "click Restart", "wait 1.5");
        Assert.Contains("scene: Game", restart);
        Assert.Contains("label: (press any key to play)", restart);
        Assert.Contains("scene: Game", Type("key Space", "wait 5", "key Return", "wait 1.5"));
        Assert.True(Player.Instance.Frozen);
    }

    [Fact]
    public void MenuLeadsToStatsThatCountTheRoundAndTweetOpensTheAddress()
    {
        StartRound();
        Assert.Contains("open: http://twitter.com/intent/tweet?text=My+new+best+result+in+%23CubicRoll+is+3.22+seconds!"
            + "+Try+to+beat+my+score+at+http%3A%2F%2Fgames.example%2Fcubicroll%2F", Type("wait 5", "click Tweet"));
        // After the 3 s wait the Menu scene is up, and its stats count this one round with no
        // medal.
        var stats = Type("click Menu", "wait 3", "click Stats", "wait 0.1");
        Assert.Contains("scene: Menu", stats);
        Assert.Contains("label: Rounds\nlabel: 1\n", stats);
        Assert.Contains("label: Medal\nlabel: none\n", stats);
    }

    [Fact]
    public void SoundsAndMusicSwitchOffAndStaySoInTheNextRun()
    {
        StartRound();
        var switches = Type("wait 5", "click Sounds: on", "click Music: on", "wait 0.02");
        Assert.Contains("button: Sounds: off\nbutton: Music: off\n", switches);
        // Pointing PlayerPrefs at the same file makes the next run start from what this one
        // stored.
        Application.Quit();

        PlayerPrefs.FilePath = PrefsFile;
        var next = StartRound();
        Assert.Contains("sound: ButtonSound (muted)", next);
        Assert.Contains("sound: InGameMusic (muted)", next);
    }
}
