using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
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
        Assembly.Load("Player").EntryPoint.Invoke(null, new object[] { new string[0] });
        return output.ToString().Split('\n').ToList();
    }

    // The totals of the game-over reports.
    static List<double> Totals(List<string> output)
    {
        return output.Select(l => Regex.Match(l, @"total of\\n(\S+) seconds")).Where(m => m.Success)
            .Select(m => double.Parse(m.Groups[1].Value)).ToList();
    }

    // The game time that heads the first line holding the text.
    static double TimeOf(List<string> output, string text)
    {
        return double.Parse(output.Take(output.FindIndex(l => l.Contains(text))).Last(l => l.StartsWith("time ")).Substring(5));
    }

    [Fact]
    public void ReadmeRoundGoesFromLevelSelectToReportAndRestarts()
    {
        List<string> output = Play("wait 1\nclick 300 285\nwait 6\nspace\nwait 12\nclick 340 310\nwait 1\n");
        Assert.Contains("Group (325, 75, 150, 150) READY", output);
        Assert.Contains("Mode: 3", output);
        Assert.InRange(Totals(output).Single(), 8.95, 9.05);
        Assert.Equal(2, output.Count(l => l.EndsWith("Level Select")));
    }

    [Fact]
    public void CountdownStepsOnceASecondAndStartsTheRoundAfterFive()
    {
        List<string> output = Play("click 300 285\nwait 6\n");
        for (int n = 4; n > 0; n--)
        {
            Assert.Equal(TimeOf(output, "100) " + n) + 1, TimeOf(output, "100) " + (n - 1)), 1);
        }
        Assert.InRange(TimeOf(output, "Mode: 3"), 5, 5.05);
    }
}
