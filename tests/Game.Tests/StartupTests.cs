/*
 * Boots a fresh game and checks its printed output: six managers start in a fixed order and
 * progress reaches 6/6. It then checks that the farm scene, its menu and its music are loaded,
 * along with some configuration values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests
{
    [Fact]
    public void StartupStartsTheManagersInOrderThenLoadsTheFarmWithItsMenuAndMusic()
    {
        using var play = new Play();

        var lines = play.Output.Split(Environment.NewLine);
        var starting = lines.Where(l => l.EndsWith("Manager starting...")).ToArray();
        // Each matching line starts with the manager's short name, so the first word of each line
        // gives the start order.
        Assert.Equal(new[] { "Config", "Player", "Audio", "Level", "Gamepad", "Data" }, starting.Select(l => l.Split(' ')[0]));
        Assert.Contains("progress 6/6", lines);
        Assert.Equal("TheFarm", SceneManager.GetActiveScene().name);
        Assert.Contains("[music] Sunup Serenade", lines);
        Assert.NotNull(Play.Find("MainMenu"));
        Assert.Equal(6, Managers.Config.NumberOfLevels);
        Assert.Equal(4000, Managers.Config.GetLevelConfig(1).CashGoal);
        Assert.Equal(2000, Managers.Config.GetGanjaConfig(GanjaType.OGKush).CashValue);
    }
}
