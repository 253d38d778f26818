/*
 * Checks a day's opening and a single plant's life by driving Play's console commands and reading
 * objects by name, the Managers' state and the printed output. Mound indices, hold times and waits
 * are chosen so that each step starts from the state the last one left.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// A day's start, the farmer and the life of a plant.
/// </summary>
public class FieldTests
{
    [Fact]
    public void StartingADayLaysTheFieldOwesTheGoalAndPlaysTheLevelMusic()
    {
        using var play = new Play();

        play.Do("click Start", "wait 2");

        Assert.Equal(7, Play.Mounds.Count);
        Assert.Equal("-$4,000", Play.Text("Cash"));
        Assert.Equal("money-red", Play.Find<TMPro.TMP_Text>("Cash").colorGradientPreset.name);
        Assert.Contains("[music] Green Acres Groove", play.Output);
        Assert.Equal("Green Acres Groove", Play.Text("Track"));
        Assert.Equal("Resume!", Engine.All(false).Single(go => go.name == "Start").GetComponentInChildren<TMPro.TMP_Text>().text);
        Assert.Equal(1, Time.timeScale);
        Assert.NotEqual(-2.565f, Play.Find("Sun(Clone)").transform.position.x);
    }

    [Fact]
    public void TheFarmerWalksFacingItsWayStaysInTheFieldAndHighlightsTheMoundInReach()
    {
        using var play = new Play();
        play.Do("click Start");
        var farmer = Play.Find("Farmer").transform;

        play.Do("move 1 0");
        // The farmer faces its way through the sign of its x scale: negative when walking right,
        // positive when walking left.
        Assert.True(farmer.localScale.x < 0);
        play.Do("move -1 0");
        Assert.True(farmer.localScale.x > 0);
        play.Do("move 0 1", "wait 3", "move 0 0");
        // Three seconds of moving up is enough to reach the field's top edge, where the farmer
        // stops; y is compared to 3 decimal places.
        Assert.Equal(0.55f - 0.225f, farmer.position.y, 3);

        var mound = Play.Mounds[5];
        play.WalkTo(mound);
        // The farmer ends below the mound it reaches, and the highlight is parented to that mound.
        Assert.True(farmer.position.y < mound.transform.position.y);
        var highlight = Play.Find("MoundHighlight(Clone)");
        Assert.Equal(mound.transform, highlight.transform.parent);
        // A 0.05-second step up already takes the mound out of reach, so the highlight is removed.
        play.Do("move 0 1", "wait 0.05", "move 0 0");
        Assert.Null(Play.Find("MoundHighlight(Clone)"));
    }

    [Fact]
    public void SeedsCycleThroughTheDaysStrainsWrappingAtBothEnds()
    {
        using var play = new Play();
        play.Do("click Start");
        var seeds = Play.Find<SeedSelector>("Farmer");

        // Day 1 starts on OG Kush: Next gives Purple Haze, Next again wraps to OG Kush, and
        // Previous wraps back to Purple Haze.
        play.Do("press NextSeed");
        Assert.Equal(GanjaType.PurpleHaze, seeds.CurrentGanjaType);
        Assert.NotNull(Play.Find("PurpleSeed(Clone)"));
        play.Do("press NextSeed");
        Assert.Equal(GanjaType.OGKush, seeds.CurrentGanjaType);
        play.Do("press PreviousSeed");
        Assert.Equal(GanjaType.PurpleHaze, seeds.CurrentGanjaType);
    }

    [Fact]
    public void APlantSproutsGrowsAMaturesWarnsAndDies()
    {
        using var play = new Play();
        play.Do("click Start");
        var mound = Play.Mounds[0];

        play.WalkTo(mound);
        // The progress bar shows while Action is held; after 0.35 seconds the release removes it
        // and the sprout is in place.
        play.Do("press Action", "wait 0.1");
        Assert.NotNull(Play.Find("ProgressBar(Clone)"));
        play.Do("wait 0.25", "release Action");
        Assert.Null(Play.Find("ProgressBar(Clone)"));
        Assert.True(Play.Holds(mound, "Sprout(Clone)"));

        // Counting from the release, the plant is a seedling by 2 seconds, mature by 6, dying by
        // 14 and dead and gone by 16.
        play.Do("wait 2");
        Assert.Equal(GrowthStage.Seedling, mound.GanjaGrowthStage);
        Assert.NotNull(Play.Find("FemaleIcon(Clone)"));
        play.Do("wait 4");
        Assert.Equal(GrowthStage.Mature, mound.GanjaGrowthStage);
        Assert.NotNull(Play.Find("OGKush(Clone)"));
        play.Do("wait 8");
        Assert.Equal(GrowthStage.Dying, mound.GanjaGrowthStage);
        Assert.NotNull(Play.Find("DyingIcon(Clone)"));
        play.Do("wait 2");
        Assert.Equal(GrowthStage.Dead, mound.GanjaGrowthStage);
        Assert.False(mound.HasGanja);
    }

    [Fact]
    public void HarvestingAMatureFemalePaysItsValueShowsAToastAndRecordsIt()
    {
        using var play = new Play();
        play.Do("click Start");
        var mound = Play.Mounds[0];
        play.Plant(mound);

        play.Harvest(mound);

        // -4000 + 2000 for one OG Kush harvest.
        Assert.Equal(-2000, Managers.Player.Cash);
        Assert.Contains("[sound] Money", play.Output);
        Assert.Contains("OG Kush", Play.Find("GoodToast(Clone)").GetComponentsInChildren<TMPro.TMP_Text>()[0].text);
        // C0 formats in the current culture, so the check matches however the toast writes
        // currency.
        Assert.Contains(2000.ToString("C0"), Play.Find("GoodToast(Clone)").GetComponentsInChildren<TMPro.TMP_Text>()[1].text);
        Assert.False(mound.HasGanja);
        // The false shows that no rush order was met; DayTests shows true for a harvest that met
        // one.
        Assert.Equal(new[] { (GanjaType.OGKush, false) }, Managers.Level.LevelResults().Ganjas);
    }

    [Fact]
    public void AMalePlantIsCutNotHarvested()
    {
        using var play = new Play();
        play.Do("click Start");
        Play.Sexes(0, Sex.Male);
        var mound = Play.Mounds[0];
        play.Plant(mound);
        play.WaitUntil(() => mound.GanjaGrowthStage == GrowthStage.Mature);
        Assert.False(mound.GanjaIsHarvestable);

        // Holding for 0.2 seconds cuts the male; cash stays at the opening -4000 because cutting
        // pays nothing.
        play.Hold(mound, 0.2f);

        Assert.False(mound.HasGanja);
        Assert.Contains("[sound] Cutting", play.Output);
        Assert.Equal(-4000, Managers.Player.Cash);
    }

    [Fact]
    public void AMatureMaleFertilizesTheMatureFemalesInItsZoneWhichAreThenCut()
    {
        using var play = new Play();
        play.Do("click Start");
        var female = Play.Mounds[0];
        // Mound 1 lies outside the male's zone, so it stays unfertilized.
        var farFemale = Play.Mounds[1];
        var male = Play.Mounds[2];
        play.Plant(female);
        play.Plant(farFemale);
        Play.Sexes(0, Sex.Male);
        play.Plant(male);

        play.WaitUntil(() => male.GanjaGrowthStage == GrowthStage.Mature);
        // A tenth of a second more lets the fertilization that follows maturity take effect.
        play.Do("wait 0.1");

        Assert.True(female.GanjaIsFertilized);
        Assert.True(Play.Holds(female, "FertilizedIcon(Clone)"));
        Assert.False(farFemale.GanjaIsFertilized);
        Assert.Contains("[sound] Hiss", play.Output);
        // A fertilized female is cut like a male and pays nothing.
        play.Hold(female, 0.2f);
        Assert.False(female.HasGanja);
        Assert.Equal(-4000, Managers.Player.Cash);
    }
}
