/*
 * Plays whole days through Play's console commands, such as click, press, move, wait and type. It
 * then checks the results on objects found by name, on the Managers' state and in the printed
 * output, where sounds appear as "[sound] NAME". Each test opens its own Play in a using block,
 * clicks Start and then acts, so every step depends on the waits, plantings and harvests before
 * it. Cash figures are traced from the day's opening debt and the payments that follow.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Rush orders, cops and deer (day 2), and the ends of days and games.
/// </summary>
public class DayTests
{
    /// <summary>
    /// Looked up by name on every use, so it finds the banner only while its clone exists.
    /// </summary>
    static RushOrderBanner Banner => Play.Find<RushOrderBanner>("RushOrderBanner(Clone)");

    [Fact]
    public void ARushOrderShowsWhenDueAndTheHarvestThatFulfilsItPaysTheBonus()
    {
        using var play = new Play();
        play.Do("click Start");
        play.PlayDayAndContinue();
        Play.Sexes(0, Sex.Female);
        // One NextSeed moves from the opening strain to Purple Haze, the strain the rush order
        // names.
        play.Do("press NextSeed");
        play.Plant(Play.Mounds[0]);
        play.Plant(Play.Mounds[1]);
        play.Do("wait 4");
        // The banner's texts in order: the strain, how many are still owed and the seconds left.
        var texts = Banner.GetComponentsInChildren<TMPro.TMP_Text>();
        Assert.Equal("Purple Haze", texts[0].text);
        Assert.Equal("x2", texts[1].text);
        Assert.True(int.Parse(texts[2].text) < 25);

        play.Harvest(Play.Mounds[0]);
        Assert.Equal("x1", texts[1].text);
        play.Harvest(Play.Mounds[1]);

        // Day 2 opens at -6000, and the two harvests and the rush bonus each add 2500: -6000 +
        // 7500 = 1500.
        Assert.Equal(-6000 + 2500 + 2500 + 2500, Managers.Player.Cash);
        Assert.True(Banner.GetComponentInChildren<UnityEngine.UI.Toggle>().isOn);
        // With the order met, the countdown shows -- instead of seconds.
        Assert.Equal("--", texts[2].text);
        Assert.Contains("[sound] Congrats", play.Output);
        // The true marks a harvest that fulfilled a rush order; FieldTests shows false for an
        // ordinary one.
        Assert.Contains((GanjaType.PurpleHaze, true), Managers.Level.LevelResults().Ganjas);
    }

    [Fact]
    public void ARushOrderNotDeliveredInTimeFails()
    {
        using var play = new Play();
        play.Do("click Start");
        play.PlayDayAndContinue();

        // Nothing is planted, so after 31 seconds the order's time has run out and its strain is
        // struck through.
        play.Do("wait 31");

        Assert.Equal("<s>Purple Haze</s>", Banner.GetComponentsInChildren<TMPro.TMP_Text>()[0].text);
        Assert.Contains("[sound] Fail", play.Output);
    }

    /// <summary>
    /// Day 2's deer comes at second 30 and its cop at 45, each onto the one plant, planted seven
    /// seconds before, that will live long enough.
    /// </summary>
    static GanjaGrower PlantBefore(Play play, int second, Func<GanjaGrower, bool> arrived)
    {
        play.Do("click Start");
        play.PlayDayAndContinue();
        // For the cop at second 45 this waits 38 seconds, and for the deer at 30 it waits 23.
        play.Do($"wait {second - 7}");
        var mound = Play.Mounds[3];
        play.Plant(mound);
        play.WaitUntil(() => arrived(mound));
        return mound;
    }

    [Fact]
    public void ACopOnAPlantIsBribedWithAction()
    {
        using var play = new Play();
        var mound = PlantBefore(play, 45, m => m.HasCop);
        var cash = Managers.Player.Cash;

        // Holding Action on the mound for one second pays the 2000 bribe.
        play.Hold(mound, 1);

        Assert.False(mound.HasCop);
        Assert.Equal(cash - 2000, Managers.Player.Cash);
        Assert.Contains("Bribe", Play.Find("BadToast(Clone)").GetComponentInChildren<TMPro.TMP_Text>().text);
        // Eight seconds is past the seven after which an unbribed cop busts the farmer, so the
        // absence of GameOver shows the bribe held.
        play.Do("wait 8");
        Assert.Null(Play.Find("GameOver"));
    }

    [Fact]
    public void AnUnbribedCopBustsTheFarmer()
    {
        using var play = new Play();
        PlantBefore(play, 45, m => m.HasCop);

        play.Do("wait 7");

        Assert.Contains("busted", Play.Text("Info"));
        Assert.Contains("Game Over", Play.Text("GameOverLabel"));
    }

    [Fact]
    public void ADeerOnAPlantIsShooedWithAction()
    {
        using var play = new Play();
        var mound = PlantBefore(play, 30, m => m.HasDeer);

        // Holding Action for 1.3 seconds chases the deer off.
        play.Hold(mound, 1.3f);

        Assert.False(mound.HasDeer);
        Assert.Contains("[sound] Shoo", play.Output);
        // Six seconds is what a deer left alone needs to eat the plant, so a plant still standing
        // proves the shoo worked.
        play.Do("wait 6");
        Assert.True(mound.HasGanja);
    }

    [Fact]
    public void ADeerLeftAloneEatsThePlant()
    {
        using var play = new Play();
        var mound = PlantBefore(play, 30, m => m.HasDeer);

        play.Do("wait 6");

        Assert.False(mound.HasGanja);
        Assert.False(mound.HasDeer);
        Assert.Contains("[sound] Chomp", play.Output);
    }

    [Fact]
    public void ADeerWhoseCountdownEndsWithTheDayEatsNothingOnTheNextDaysField()
    {
        using var play = new Play();
        // Day 1's only deer is moved to second 56, so its countdown is still running when the day
        // ends.
        Managers.Config.GetLevelConfig(1).Deer = new List<int> { 56 };
        play.Do("click Start", "press NextSeed");
        var start = Time.time;
        play.Plant(Play.Mounds[0]);
        play.Plant(Play.Mounds[1]);
        play.Harvest(Play.Mounds[0]);
        play.Harvest(Play.Mounds[1]);
        play.WaitUntil(() => Time.time - start > 49, 60);
        var mound = Play.Mounds[3];
        play.Plant(mound);
        play.WaitUntil(() => mound.HasDeer);
        play.WaitUntil(() => Play.Find("LevelResult") != null);

        // Continuing to day 2 and waiting must raise no engine error from the old deer's
        // countdown.
        play.Do("wait 0.6", "click Continue", "wait 3");

        Assert.Equal(2, Managers.Level.Current);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADayEndedInTheBlackBanksTheCashShowsItsCropsAndContinuesToTheNextDay()
    {
        using var play = new Play();
        play.Do("click Start");

        play.PlayDay();

        Assert.Contains("Good job", Play.Text("Info"));
        // Seven crops at 2500, less the 4000 owed at the start of day 1, bank 13500, the same
        // savings the high-score tests expect.
        Assert.Equal(7 * 2500 - 4000, Managers.Player.Savings);
        play.Do("wait 0.3");
        // Counted after 0.3 seconds and again 2 seconds later, so the crops must appear one by
        // one, not all at once.
        var shown = Play.Find("Crops").transform.childCount;
        play.Do("wait 2");
        Assert.InRange(shown, 1, 6);
        Assert.Equal(7, Play.Find("Crops").transform.childCount);
        play.Do("click Continue");
        Assert.Equal(2, Managers.Level.Current);
        Assert.Null(Play.Find("LevelResult"));
        // Day 2 opens owing 6000.
        Assert.Equal("-$6,000", Play.Text("Cash"));
    }

    [Fact]
    public void ADayEndedInTheRedIsGameOverAndWithSavingsTheInitialsKeepALocalHighScore()
    {
        using var play = new Play();
        // Idling through day 1 leaves the 4000 debt, so the day ends in the red with nothing saved
        // and no initials are asked for.
        play.Do("click Start", "wait 61");
        Assert.Contains("didn't save a penny", Play.Text("Info"));
        Assert.Null(Play.Find("Initials"));
        play.Do("click Continue");

        // The short wait lets the scene load, which happens at the end of a frame, before Start is
        // clicked on the menu.
        play.Do("wait 0.1", "click Start");
        play.PlayDayAndContinue();
        // The second run banks 13500 on day 1, then idles day 2 into the red, which is a game over
        // with savings.
        play.Do("wait 61");
        Assert.Contains("Good run", Play.Text("Info"));
        play.Do("type Initials ZZ", "click Continue");

        var scores = LocalHighScores.LoadHighScores(play.DataPath).Scores;
        Assert.Equal(new[] { ("ZZ", 13500) }, scores.Select(s => (s.Name, s.Amount)));
        play.Do("wait 0.1");
        // Level 0 with MainMenu present means the game went back to the menu.
        Assert.Equal(0, Managers.Level.Current);
        Assert.NotNull(Play.Find("MainMenu"));
        Assert.Contains("--- Level 1 ---", File.ReadAllText(Path.Combine(play.DataPath, "Logs", "ganja.log")));
    }

    [Fact]
    public void ADayEndedWithCashAtExactlyZeroIsGameOver()
    {
        using var play = new Play();
        play.Do("click Start");
        play.Plant(Play.Mounds[0]);
        play.Plant(Play.Mounds[1]);
        play.Harvest(Play.Mounds[0]);
        play.Harvest(Play.Mounds[1]);
        // -4000 + 2000 + 2000 from two OG Kush harvests leaves exactly 0.
        Assert.Equal(0, Managers.Player.Cash);

        // Waiting out the rest of the day ends it at zero, which counts as the red: a game over
        // with no day result.
        play.Do("wait 55");

        Assert.Contains("Game Over", Play.Text("GameOverLabel"));
        Assert.Null(Play.Find("LevelResult"));
    }

    [Fact]
    public void TheLastDayEndedInTheBlackWinsTheGame()
    {
        using var play = new Play();
        play.Do("click Start");
        // Days 1 to 5 are played and continued; the sixth is only played, since winning it ends
        // the game.
        for (var day = 1; day < 6; day++)
        {
            if (day == 4)
            {
                // Two NextSeed presses reach Sour Diesel, and the two PreviousSeed presses return
                // to the starting strain before the day is played.
                play.Do("press NextSeed", "press NextSeed");
                Assert.Equal(GanjaType.SourDiesel, Play.Find<SeedSelector>("Farmer").CurrentGanjaType);
                play.Do("press PreviousSeed", "press PreviousSeed");
            }
            play.PlayDayAndContinue();
        }

        play.PlayDay();

        Assert.Contains("You Won!", Play.Text("GameOverLabel"));
        Assert.Contains("retire", Play.Text("Info"));
    }
}
