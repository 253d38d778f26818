/*
 * Runs a HighScoreServer on a free loopback port, with a JSON scores file and a key, and points a
 * Play at it. Each test then compares the lists the menu shows and the files the game writes.
 * xUnit builds a new instance for each test, so each test gets its own file and server, and
 * Dispose stops that server afterwards.
 */
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json;
using Xunit;

/// <summary>
/// The global high scores through Cloud Code's key and the high-score server's stand-in, and the
/// local ones.
/// </summary>
public sealed class HighScoreTests : IDisposable
{
    const string Key = "test-key";
    readonly string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "scores.json");
    readonly HighScoreServer server;
    readonly string url;

    public HighScoreTests()
    {
        // Port 0 lets the OS pick a free port; the listener is stopped at once so the server can
        // bind to it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = $"http://127.0.0.1:{port}";
        // Seeded out of order, AA 100 then BB 300, so the highest-first list must read BB, AA.
        File.WriteAllText(file, JsonConvert.SerializeObject(new[] { new HighScore("AA", 100), new HighScore("BB", 300) }));
        server = new HighScoreServer(port, file, Key);
    }

    public void Dispose() => server.Dispose();

    /// <summary>
    /// Each row has three texts, and every third one, starting at the first, is the name.
    /// </summary>
    static string[] Rows() => Play.Find("Content").GetComponentsInChildren<TMPro.TMP_Text>().Where((_, i) => i % 3 == 0).Select(t => t.text).ToArray();

    [Fact]
    public void TheGlobalListComesFromTheServerAndTheLocalListFromItsFileHighestFirst()
    {
        using var play = new Play(server: url, key: Key);

        play.Do("click HighScores");
        Assert.Equal("Global High Scores", Play.Text("Title"));
        Assert.Equal(new[] { "BB", "AA" }, Rows());
        Assert.Null(Play.Find("Placeholder"));
        play.Do("click ToggleLocalGlobal");
        // No local file exists yet, so the local list is empty and the placeholder shows.
        Assert.Empty(Rows());
        Assert.NotNull(Play.Find("Placeholder"));

        File.WriteAllText(Path.Combine(play.DataPath, "ganja-farmer-high-scores.json"),
            JsonConvert.SerializeObject(new LocalHighScores { Scores = new[] { new HighScore("CC", 50), new HighScore("DD", 70) } }));
        // Toggling away and back reloads the local list from the newly written file.
        play.Do("click ToggleLocalGlobal", "click ToggleLocalGlobal");
        Assert.Equal("Local High Scores", Play.Text("Title"));
        Assert.Equal(new[] { "DD", "CC" }, Rows());
    }

    [Fact]
    public void AGameOverWithEnoughSavingsPostsTheScoreAndTheRefreshedListShowsIt()
    {
        using var play = new Play(server: url, key: Key);
        play.Do("click Start");
        play.PlayDayAndContinue();
        play.Do("wait 61", "type Initials ZZ", "click Continue");

        Assert.Equal(("ZZ", 13500), Managers.Data.GlobalHighScores.Select(s => (s.Name, s.Amount)).First());
        Assert.Contains("\"ZZ\"", File.ReadAllText(file));
    }

    [Fact]
    public void ASavingThatOnlyTiesTheLowestOfTenIsNotPosted()
    {
        // Ten scores from 13500 to 13509: the day's 13500 only ties the lowest, so it isn't
        // posted, though the local list still keeps it.
        File.WriteAllText(file, JsonConvert.SerializeObject(Enumerable.Range(0, 10).Select(i => new HighScore("N" + i, 13500 + i))));
        using var play = new Play(server: url, key: Key);
        Assert.Equal(10, Managers.Data.GlobalHighScores.Count);
        play.Do("click Start");
        play.PlayDayAndContinue();

        play.Do("wait 61", "type Initials ZZ", "click Continue");

        Assert.DoesNotContain("\"ZZ\"", File.ReadAllText(file));
        Assert.Equal("ZZ", LocalHighScores.LoadHighScores(play.DataPath).Scores.Single().Name);
    }

    [Fact]
    public void WithNoKeyTheServerRefusesTheListStaysEmptyAndStartupCompletes()
    {
        using var play = new Play(server: url);

        // Without the key the server refuses: the CloudCodeException is logged, the list stays
        // empty and the menu still loads.
        Assert.Contains("High scores retrieved", play.Output);
        Assert.Contains("[logged] CloudCodeException", play.Output);
        Assert.Empty(Managers.Data.GlobalHighScores);
        Assert.NotNull(Play.Find("MainMenu"));
        play.Do("click HighScores");
        Assert.NotNull(Play.Find("Placeholder"));
    }
}
