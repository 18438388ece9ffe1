/*
 * Drives the game through the host's Player: each test rebuilds the scene with Player.Build, types
 * commands through Player.Run and checks substrings of the returned screen, where each active Text
 * is shown as its object's name, a colon and its non-empty trimmed lines joined by " | ". Run lets
 * 0.3 s of 60 Hz frames pass after each press by default, so timed effects are checked by adding
 * wait commands and adding up the seconds. One test finds the GameManager and uses Player.Set to
 * swap its sprite lists mid-game.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The scene is static, as in Unity, so every test stays in this one class and they run one at a time.
public class GameTests
{
    // Builds the scene as the host does, runs the commands and returns the last screen.
    private static string Play(params string[] commands)
    {
        // Build clears the scene roots and the set of started behaviours, so nothing carries over
        // from an earlier test.
        Player.Build();
        // With no commands, the result is the screen right after Build's 0.3 s of frames.
        string screen = Player.Screen();
        foreach (string command in commands)
        {
            screen = Player.Run(command);
        }
        return screen;
    }

    [Fact]
    public void ClicksMakeTiesAndFiveTiesMoveToTheNextStage()
    {
        string screen = Play("click");
        Assert.Contains("LevelProgress: 1 / 5", screen);
        Assert.Contains("Money: 1 $", screen);
        Assert.Contains("Cravates conféctionnées: 1", screen);
        // Ten presses in all at 1 $ each give the 10 $ checked below, and ten ties at five per
        // stage finish stages 1-1 and 1-2.
        screen = Player.Run("click 9");
        Assert.Contains("Niveau en cours: 1-3", screen);
        Assert.Contains("CurrentProgress: 0  / 2", screen);
        Assert.Contains("Money: 10 $", screen);
    }

    [Fact]
    public void BossCountsDownExplodesAndPaysFourTimes()
    {
        string screen = Play("click 35");
        Assert.Contains("Niveau en cours: 1-Boss", screen);
        Assert.Contains("CurrentProgress: 20\n", screen);
        Assert.Contains("Tie: boss", screen);
        Assert.Contains("Tie bar: 100% red", screen);
        Assert.Contains("Money: 30 $", screen);
        // "background: " has 12 characters and "office1" to "office7" have 7, so these 19
        // characters hold the office sprite shown during the first boss, which must be gone once
        // the next world starts.
        string office = screen.Substring(screen.IndexOf("background: "), 19);
        screen = Player.Run("click 20");
        Assert.Contains("Explosion: explosion, with its sound", screen);
        Assert.Contains("Money: 42 $", screen);
        Assert.Contains("Boss batus: 1", screen);
        // The explosion plays for 1.5 s before the next world starts.
        Assert.Contains("Niveau en cours: 1-Boss", Player.Run("wait 1.1"));
        // The last of the 20 presses already let 0.3 s pass, so "wait 1.1" reaches 1.4 s, short of
        // 1.5, and this 0.2 s reaches 1.6 s.
        screen = Player.Run("wait 0.2");
        Assert.Contains("Niveau en cours: 2-1", screen);
        Assert.Contains("CurrentProgress: 0  / 5", screen);
        Assert.Contains("Tie: necktie", screen);
        Assert.DoesNotContain(office, screen);
        // With fewer sprites than boss stages or worlds, the shuffled lists start over.
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        // Set writes the private serialized fields by reflection, replacing the lists the
        // GameManager was built with.
        Player.Set(gm, "bosseSprites", new List<Sprite> { new Sprite("boss1") });
        Player.Set(gm, "officeSprites", new List<Sprite> { new Sprite("office1"), new Sprite("office2") });
        screen = Player.Run("click 195");
        Assert.Contains("Niveau en cours: 2-Boss", screen);
        Assert.Contains("Tie: boss1, background: office2", screen);
        Player.Run("click 105");
        screen = Player.Run("wait 1.5");
        Assert.Contains("Niveau en cours: 3-1", screen);
        Assert.Contains("Tie: necktie, background: office1", screen);
    }

    [Fact]
    public void HelpersAreBoughtOnlyWithEnoughMoney()
    {
        // Press reports "cannot be pressed" when the button's object is inactive or the button is
        // not interactable, so the failed purchase shows as that note.
        string screen = Play("buy 0");
        Assert.Contains("NextLevel cannot be pressed", screen);
        Assert.Contains("Améliorations achetées: 0", screen);
        Assert.DoesNotContain("Machine à coudre", screen);
        screen = Player.Run("click 5");
        screen = Player.Run("buy 0");
        Assert.Contains("Money: 0 $", screen);
        Assert.Contains("ClickPower: 2", screen);
        Assert.Contains("Argent dépensé: 5 $ | Améliorations achetées: 1", screen);
        Assert.Contains("Info: Lvl 1 | Puissance clic: 1 | Prochain niveau: 2", screen);
        Assert.Contains("NextLevelText: Prochain niveau | 7  $", screen);
        Assert.Contains("Name: Machine à coudre", screen);
        Player.Run("click 10");
        Player.Run("buy 1");
        Player.Run("click 10");
        // The third helper shows the love text for 2 s.
        Assert.Contains("LoveText: Le cœur y est !", Player.Run("buy 2"));
        // The buy press already let 0.3 s pass, so this wait brings the love text to 1.9 s, under
        // 2, and the next 0.2 s takes it to 2.1 s.
        Assert.Contains("LoveText", Player.Run("wait 1.6"));
        Assert.DoesNotContain("LoveText", Player.Run("wait 0.2"));
    }

    [Fact]
    public void HelperPriceAndPowerGrowWithEachLevel()
    {
        string screen = Play("click 5", "buy 0", "click 10", "buy 0");
        Assert.Contains("Info: Lvl 2 | Puissance clic: 3 | Prochain niveau: 3", screen);
        Assert.Contains("NextLevelText: Prochain niveau | 10  $", screen);
        Player.Run("click");
        screen = Player.Run("buy 1");
        Assert.Contains("Info: Lvl 1 | Puissance/s:1 | Prochain niveau: 1", screen);
        Assert.Contains("NextLevelText: Prochain niveau | 15  $", screen);
    }

    [Fact]
    public void AutoPowerAdvancesTiesWithNoPress()
    {
        string screen = Play("click 5", "buy 0", "click 10", "buy 1");
        Assert.Contains("CurrentProgress: 0  / 3", screen);
        screen = Player.Run("wait 1");
        Assert.Contains("CurrentProgress: 1  / 3", screen);
        Assert.Contains("Nombre de clics: 15 ", screen);
    }

    [Fact]
    public void FlagsSwitchEveryText()
    {
        string screen = Play("en");
        Assert.Contains("MoneyLabel: Money", screen);
        Assert.Contains("Intro: You work in a tie factory.", screen);
        Assert.Contains("CurrentLevel: Current level: 1-1", screen);
        Assert.Contains("Stats: Number of clicks: 0", screen);
        Assert.Contains("NextLevelText: Next level | 5  $", screen);
        Assert.Contains("Name: Tailor", screen);
        // The note shows that once English is chosen, FlagEN's button is either inactive or not
        // interactable.
        Assert.Contains("FlagEN cannot be pressed", Player.Run("en"));
        Assert.Contains("MoneyLabel: Argent", Player.Run("fr"));
    }

    [Fact]
    public void IntroShowsUntilItsButtonHidesIt()
    {
        string screen = Play();
        Assert.Contains("Intro: Vous travaillez dans une usine de cravate.", screen);
        Assert.Contains("Play: Jouer", screen);
        screen = Player.Run("play");
        // Screen lists only Texts in active objects, and Play is a child of Intro, so hiding Intro
        // removes both lines.
        Assert.DoesNotContain("Intro", screen);
        Assert.DoesNotContain("Play", screen);
    }

    [Fact]
    public void ScreenShowsValuesAndBars()
    {
        string screen = Play("click 6");
        Assert.Contains("Money: 6 $", screen);
        Assert.Contains("ClickPower: 1\n", screen);
        Assert.Contains("AutoPower: 0\n", screen);
        Assert.Contains("CurrentLevel: Niveau en cours: 1-2", screen);
        // The host's Fill gives 100 × (offsetMax.x + 720) / 720, so 20% means the stage bar's
        // offsetMax.x is −576, one tie out of five in stage 1-2.
        Assert.Contains("Tie bar: 0% green, stage bar: 20%", screen);
        Assert.Equal("99'999 ", ShowValue.FormatValue(99999));
        Assert.Equal("2'500 k", ShowValue.FormatValue(2500000));
        Assert.Equal("100 M", ShowValue.FormatValue(100000000));
        Assert.Equal("12'345 G", ShowValue.FormatValue(12345678901234));
        Assert.Equal("100 T", ShowValue.FormatValue(100000000000000));
    }

    [Fact]
    public void FullBarStaysAQuarterSecondBeforeItResets()
    {
        Player.Build();
        // A 0.2 s pause is 12 frames, so the full bar is still shown; the default 0.3 s would pass
        // the quarter second first.
        string screen = Player.Run("click", 0.2);
        Assert.Contains("CurrentProgress: 1  / 1", screen);
        Assert.Contains("Tie bar: 100% green", screen);
        // This 0.1 s brings the total to 0.3 s, past the quarter second, so the bar shows empty
        // again.
        Assert.Contains("Tie bar: 0% green", Player.Run("wait 0.1"));
    }
}
