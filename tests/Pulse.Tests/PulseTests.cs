/*
 * Feeds the player a script of commands through standard input, captures what it prints, and
 * checks the game from the printed GUI lines and sound messages and from the scene it leaves in
 * the static GameObject.scene. Helpers read the totals out of the game-over reports and find the
 * game time at which a text first shows.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The stand-in engine keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PulseTests
{
    // Starts the player on the commands and returns what it prints, a line each.
    static List<string> Play(string commands)
    {
        StringWriter output = new StringWriter();
        System.Console.SetIn(new StringReader(commands));
        System.Console.SetOut(output);
        // The call returns only once the loop has read every command from the StringReader, and
        // the scene it built stays in GameObject.scene for the asserts after it.
        Assembly.Load("Player").EntryPoint.Invoke(null, new object[] { new string[0] });
        return output.ToString().Split('\n').ToList();
    }

    // The totals of the game-over reports.
    static List<double> Totals(List<string> output)
    {
        // Record turns each newline in GUI text into a backslash and n, so the pattern matches
        // that pair; a line holding "total of\n9.000 seconds" gives 9.
        return output.Select(l => Regex.Match(l, @"total of\\n(\S+) seconds")).Where(m => m.Success)
            .Select(m => double.Parse(m.Groups[1].Value)).ToList();
    }

    // The game time that heads the first line holding the text.
    static double TimeOf(List<string> output, string text)
    {
        // Reads the last "time " header before the first line with the text, which is the frame
        // the text appeared in; a text that never shows leaves nothing for Last, so it throws.
        return double.Parse(output.Take(output.FindIndex(l => l.Contains(text))).Last(l => l.StartsWith("time ")).Substring(5));
    }

    // The README's round, then a round without a press after Restart.
    [Fact]
    public void ReportShowsTheTotalStopsTheSoundAndRestartStartsFromZero()
    {
        // Each click or space takes one frame, and each wait is rounded to whole frames at 60 a
        // second.
        List<string> output = Play("wait 1\nclick 300 285\nwait 6\nspace\nwait 12\nclick 340 310\nwait 1\nclick 300 255\nwait 17\n");
        Assert.Contains("Group (325, 75, 150, 150) READY", output);
        Assert.Contains("Mode: 3", output);
        Assert.Equal(2, output.Count(l => l.EndsWith("Level Select")));
        Assert.InRange(Totals(output)[0], 8.95, 9.05);
        Assert.Equal(10, Totals(output)[1]);
        Assert.Contains("stop pulse", output);
    }

    [Theory]
    [InlineData(225, 1, true, true, true)]
    [InlineData(255, 2, false, true, true)]
    [InlineData(285, 3, false, false, true)]
    [InlineData(315, 4, false, false, false)]
    [InlineData(100, 0, false, false, false)]
    public void LevelButtonSetsUpTheRoundInItsMode(int y, int mode, bool ping, bool sound, bool orb)
    {
        List<string> output = Play("click 300 " + y + "\nwait 5.1\n");
        Assert.Equal(mode > 0 ? "Mode: " + mode : null, output.Find(l => l.StartsWith("Mode")));
        Assert.Equal(ping, GameObject.scene[1].GetComponent<AudioSource>().enabled);
        Assert.Equal(sound, output.Contains("play pulse"));
        Assert.Equal(orb, GameObject.scene[1].GetComponent<Renderer>().enabled);
        Assert.Equal(orb, GameObject.scene[1].GetComponent<Light>().enabled);
    }

    [Fact]
    public void LightAndPitchFollowThePulseAndTheRoundEndsAfterTenAndAHalfSeconds()
    {
        // The third argument of Assert.Equal is the number of decimal places compared; scene[0]
        // and scene[1] are the camera and the orb, in the order the player's LoadLevel creates
        // them.
        foreach ((string wait, double intensity, double range, double pitch) in new[] { ("5.5", 2.0, 2.0, 0.5), ("6", 0, 1, 1) })
        {
            Play("click 300 225\nwait " + wait + "\n");
            Assert.Equal(intensity, GameObject.scene[1].GetComponent<Light>().intensity, 1);
            Assert.Equal(range, GameObject.scene[1].GetComponent<Light>().range, 1);
            Assert.Equal(pitch, GameObject.scene[0].GetComponent<AudioSource>().pitch, 1);
        }
        List<string> output = Play("click 300 225\nwait 17\n");
        Assert.Equal(10, output.Count(l => l == "play ping"));
        // Counts from the frame where "Mode: 1" first shows to the one where the game-over text
        // appears.
        Assert.InRange(TimeOf(output, "G-A-M-E") - TimeOf(output, "Mode: 1"), 10.5, 10.55);
    }

    // Presses by space at a whole second, by click at a half and by space at a whole again.
    [Fact]
    public void PressesAddTheirDistanceFromTheMinimumAndMissesAddOne()
    {
        List<string> output = Play("click 300 285\nwait 6\nspace\nwait 0.5\nclick 400 500\nwait 0.5\nspace\nwait 10\n");
        Assert.InRange(Totals(output).Single(), 9, 9.1);
        Assert.Equal(8, output.Count(l => l == "missed"));
    }

    [Fact]
    public void CountdownStepsOnceASecondAndStartsTheRoundAfterFive()
    {
        List<string> output = Play("click 300 285\nwait 6\n");
        for (int n = 4; n > 0; n--)
        {
            // Each countdown digit ends a label after "100) "; digit n-1 must show one second
            // after n, to one decimal place.
            Assert.Equal(TimeOf(output, "100) " + n) + 1, TimeOf(output, "100) " + (n - 1)), 1);
        }
        Assert.InRange(TimeOf(output, "Mode: 3"), 5, 5.05);
    }
}
