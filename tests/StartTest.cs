using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the start (example/) as a user would, on typed commands, with PlayerPrefs of the test's own
/// and a seeded track. What the commands print, sounds and addresses included, is what a test reads.
/// </summary>
public abstract class StartTest : IDisposable
{
    private readonly StringWriter _out = new StringWriter();
    protected readonly string PrefsFile = Path.GetTempFileName();

    /// <summary>
    /// Each test is a new run, so the shade colour that a round may leave red starts black again.
    /// </summary>
    protected StartTest()
    {
        UI.ShadeColor = ShadeColor.Black;
        PlayerPrefs.FilePath = PrefsFile;
        Engine.Log = _out;
    }

    public void Dispose()
    {
        Engine.Log = Console.Out;
        File.Delete(PrefsFile);
    }

    /// <summary>
    /// All that the run has printed so far.
    /// </summary>
    protected string Printed
    {
        get { return _out.ToString(); }
    }

    /// <summary>
    /// Starts at the menu, as the README's start command does.
    /// </summary>
    protected string Start()
    {
        UnityEngine.Random.InitState(1);
        var start = _out.GetStringBuilder().Length;
        _out.Write(Program.Start());
        return _out.ToString().Substring(start);
    }

    protected string Type(params string[] commands)
    {
        var start = _out.GetStringBuilder().Length;
        foreach (var command in commands) {
            _out.Write(Program.Run(command));
        }
        return _out.ToString().Substring(start);
    }

    /// <summary>
    /// From the start to a round's help text, and a key that starts the round.
    /// </summary>
    protected string StartRound()
    {
        Start();
        return Type("wait 2", "click Play!", "wait 1.5", "key Space");
    }

    /// <summary>
    /// Plays as a careful player would, until the cube dies or the test says stop: before
    /// each turn of the track it rolls the cube onto the face that faces the next segment, where
    /// the cube meets the turn and climbs, and where the segment's cooler lies.
    /// </summary>
    protected void Steer(Func<bool> stop)
    {
        var player = Player.Instance;
        var gyro = GameObject.Find("PlayerGyro").transform;
        var track = Track.Instance.transform;
        var idleUntil = 0f;
        while (player.collider.enabled && !stop() && player.PlayTime < 100f) {
            Engine.Frame();
            var position = player.transform.position;
            if (Time.time < idleUntil || (position - Round(position)).magnitude > 0.05f) continue;
            var blocks = Enumerable.Range(0, track.childCount).Select(i => track.GetChild(i).position).ToList();
            var turns = blocks.SkipWhile(b => !Near(b, position - gyro.up)).ToList();
            var next = turns.Zip(turns.Skip(1), (a, b) => b - a).FirstOrDefault(d => !Near(d, gyro.forward));
            if (Near(next, Vector3.zero) || Near(next, gyro.up)) continue;
            Engine.Press(Near(next, -gyro.right) ? KeyCode.LeftArrow : KeyCode.RightArrow);
            idleUntil = Time.time + 180f / player.RotationSpeed + 0.05f;
        }
    }

    protected static bool Near(Vector3 a, Vector3 b)
    {
        return (a - b).magnitude < 0.3f;
    }

    private static Vector3 Round(Vector3 v)
    {
        return new Vector3((float) Math.Round(v.x), (float) Math.Round(v.y), (float) Math.Round(v.z));
    }
}
