/*
 * Runs the main menu, which is on show before any StartGame: the version line, the instruction
 * toggle, quitting, and a new game's starting resources.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Session
{
    [Fact]
    public void MenuShowsVersionTogglesInstructionsAndQuits()
    {
        Assert.Contains("UIMenu/version: 1.0.0", Show());
        Assert.Contains("UIMenu/instructions/text", Do("click btn2", "show"));
        Assert.DoesNotContain("UIMenu/instructions/text", Do("click btn2", "show"));
        Do("click btn1");
        Assert.True(Player.quit);
    }

    [Fact]
    public void NewGameShowsLoadingThenResetsResources()
    {
        // A new game shows its loading bar; one second later it has 900 coin, 40 wood and 0 of 5
        // population.
        Assert.Contains("UIMenu/load/progres [LoadingBar]", Do("click btn3", "show"));
        Do("wait 1");
        string shown = Show("UIResources");
        Assert.Contains("coinText: 900", shown);
        Assert.Contains("diaText: 40", shown);
        Assert.Contains("population: 0/5", shown);
    }
}
