using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class NewRunTests
{
    [Fact]
    public void NewRunShowsHelpMapBeginYearCardsAndFirstDecree()
    {
        var run = GameRun.Start();
        var screen = run.Screen();
        Assert.Contains("HelpCloseButton", screen);
        var cells = Regex.Matches(screen, @"^\s*\(-?\d+, -?\d+\) (\w+)", RegexOptions.Multiline);
        Assert.Equal(19, cells.Count);
        Assert.Equal(4, cells.Count(m => m.Groups[1].Value != "Prairie"));

        screen = run.Do("click HelpClose", "wait 3", "screen");
        Assert.Contains("\"Year 1 / 7\"", screen);
        Assert.Contains("100 gold", screen);

        screen = run.Do("click BeginYearContinue", "wait 6", "screen");
        Assert.Equal(4, Regex.Matches(screen, @"Card - \w+ - \w+").Count);
        Assert.Contains("\"House\"", screen);
        Assert.Equal(4, Regex.Matches(screen, @"DecreeChoice\(Clone\)").Count);
        Assert.Contains("Reroll (2)", screen);
        run.AssertNoErrors();
    }
}
