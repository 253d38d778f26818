/*
 * Boots the game afresh for each test through Play and drives it only with console commands such
 * as click, press, move and wait. Each test then checks what those commands left behind: the scene
 * objects, Time.timeScale, music volume, saved settings or printed output lines. The help and
 * settings tests open a second Play on the first one's data folder, so they also check what was
 * saved to disk and reloaded.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Help, the menus, quitting and the gamepad.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Takes the loudest of all sources whose object name starts with MusicSource, so it reads 0
    /// only when every one of them is silent.
    /// </summary>
    static float MusicVolume => Engine.All().Where(go => go.name.StartsWith("MusicSource")).Max(go => go.GetComponent<AudioSource>().volume);

    [Fact]
    public void HelpShowsOncePausingTheGameUntilDismissedAndStaysShownInLaterRuns()
    {
        // Kept outside the first run so that the second run can reopen the same folder and read
        // the help state it saved.
        string dataPath;
        using (var play = new Play(help: true))
        {
            dataPath = play.DataPath;
            play.Do("click Start", "wait 1.1");
            Assert.Equal(Constants.Help.Intro, Play.Text("Text"));
            // A time scale of 0 shows the game is paused while the prompt is up.
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("[sound] Hey", play.Output);

            play.Do("press Dismiss");
            Assert.Null(Play.Find("HelpPrompt(Clone)"));
            Assert.Equal(1, Time.timeScale);
        }

        // The intro is not shown again because the first run recorded it as shown; a second later
        // the movement help text appears instead.
        using var again = new Play(dataPath, help: true);
        again.Do("click Start", "wait 1.1");
        Assert.Null(Play.Find("HelpPrompt(Clone)"));
        again.Do("wait 1");
        Assert.Equal(Constants.Help.Movement, Play.Text("Text"));
    }

    [Fact]
    public void TheInGameMenuPausesAndFadesTheMusicOutThenBackIn()
    {
        using var play = new Play();
        play.Do("click Start", "wait 1.5");

        play.Do("press Menu", "wait 1.1");
        Assert.NotNull(Play.Find("MainMenu"));
        Assert.Equal(0, Time.timeScale);
        // After 1.1 seconds the fade out has reached silence.
        Assert.Equal(0, MusicVolume);

        play.Do("press ReturnToGame", "wait 1.1");
        Assert.Null(Play.Find("MainMenu"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, MusicVolume);

        // Start from the in-game menu closes it at once and stays on level 1 rather than beginning
        // again.
        play.Do("press Menu", "click Start");
        Assert.Null(Play.Find("MainMenu"));
        Assert.Equal(1, Managers.Level.Current);
    }

    [Fact]
    public void OpeningTheMenuCancelsAHeldMoveAndTheActionUnderWay()
    {
        using var play = new Play();
        // Move is held for 0.05 s before the menu opens; the logged input error shows the menu
        // disables player actions, and the narrow x range shows the farmer stopped instead of
        // walking on.
        play.Do("click Start", "move 1 0", "wait 0.05", "press Menu", "move 0 0", "wait 0.5", "click Start", "wait 1");
        Assert.Contains("[player] Move is not in an enabled action map", play.Output);
        var farmer = Play.Find("Farmer").transform;
        Assert.InRange(farmer.position.x, 0.1f, 0.5f);

        var mound = Play.Mounds[3];
        play.WalkTo(mound);
        // The Action press lasts only 0.1 s, less than the 0.35 s that Plant holds for, so the
        // cancelled job leaves the mound empty.
        play.Do("press Action", "wait 0.1", "press Menu", "wait 0.5", "click Start", "wait 1");
        Assert.False(mound.HasGanja);
    }

    [Fact]
    public void SettingsActAtOnceAreSavedOnCloseAndResetHelpLetsItShowAgain()
    {
        using (var play = new Play())
        {
            // Each change takes effect before Close, as the asserts below show.
            play.Do("click Options", "click ToggleSound", "slide MusicVolume 0.4");
            Assert.True(Play.Find<AudioSource>("SoundSource").mute);
            Assert.NotNull(Play.Find("SoundsVolumeMuted"));
            Assert.Null(Play.Find("SoundsVolume"));
            Assert.Equal(0.4f, MusicVolume, 3);
            // True because Play marks every help message as shown when help is not requested.
            Assert.True(Settings.IsMessageShown(Constants.Help.Intro.GetStableHashCode()));

            play.Do("click ResetHelp", "click Close");
            Assert.False(Settings.IsMessageShown(Constants.Help.Intro.GetStableHashCode()));
            Assert.NotNull(Play.Find("MainMenu"));

            // The second Play shares this data folder, so the mute and 0.4 volume it reads come
            // from what Close saved.
            using var again = new Play(play.DataPath);
            Assert.True(Managers.Audio.SoundsMute);
            Assert.Equal(0.4f, Managers.Audio.MusicVolume, 3);
            Assert.True(Play.Find<AudioSource>("SoundSource").mute);
        }
    }

    [Fact]
    public void TheCreditsScrollByThemselvesAndWithNavigateAndLinkToKoFi()
    {
        using var play = new Play();
        play.Do("click Credits", "wait 2");
        var scroll = Play.Find<UnityEngine.UI.ScrollRect>("ScrollArea");
        // After two seconds the view has moved down from the top by itself.
        Assert.True(scroll.verticalNormalizedPosition < 1);

        play.Do("navigate 0 1");
        Assert.Equal(500, scroll.velocity.y);
        play.Do("click KoFi");
        Assert.Contains("[url] https://ko-fi.com/examplestudio", play.Output);

        play.Do("click Ok");
        Assert.Null(Engine.FindComponent<CreditsSubpopup>());
        Assert.NotNull(Play.Find("MainMenu"));
    }

    [Fact]
    public void QuittingAppendsTheDaysHarvestsToTheGameLog()
    {
        using var play = new Play();
        play.Do("click Start");
        play.Plant(Play.Mounds[0]);
        play.Harvest(Play.Mounds[0]);

        play.Do("press Menu", "click Quit");

        Assert.True(Engine.Quitting);
        var log = File.ReadAllText(Path.Combine(play.DataPath, "Logs", "ganja.log"));
        Assert.Contains("--- Level 1 ---", log);
        Assert.Contains("OGKush: ", log);
    }

    [Fact]
    public void AGamepadRumblesForAMalePlantAndTheGameOver()
    {
        using var play = new Play(gamepad: true);
        play.Do("click Start");
        Play.Sexes(0, Sex.Male);
        var mound = Play.Mounds[0];
        play.Plant(mound);
        play.WaitUntil(() => mound.GanjaGrowthStage == GrowthStage.Seedling);
        Assert.Contains("[rumble] 0.25 0.25", play.Output);

        // Running on for 61 seconds reaches the game over, which gives the stronger 0.8 rumble.
        play.Do("wait 61");
        Assert.Contains("[rumble] 0.8 0.8", play.Output);
    }
}
