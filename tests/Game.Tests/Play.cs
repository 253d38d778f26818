using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game from its start, in the stand-in's console player, with a data folder of its own and
/// its printed output kept. Help is marked as shown unless asked for.
/// </summary>
sealed class Play : IDisposable
{
    /// <summary>The farmer reaches this far above its centre (ClosestMound).</summary>
    const float Reach = 0.234f;

    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    public Play(string dataPath = null, bool help = false, bool gamepad = false, string server = "http://127.0.0.1:9", string key = null)
    {
        Environment.SetEnvironmentVariable("HIGH_SCORE_API_KEY", key);
        DataPath = dataPath ?? Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("HIGH_SCORE_SERVER", server);
        Console.SetOut(output);
        Engine.Reset();
        Sexes(3, Sex.Female, Sex.Female, Sex.Female, Sex.Male, Sex.Male);
        if (!help)
        {
            foreach (var message in typeof(Constants.Help).GetFields())
                Settings.SetMessageShown(((string)message.GetValue(null)).GetStableHashCode());
        }
        Program.RegisterScenes();
        ConsolePlayer.Boot("Startup", gamepad);
    }

    public string DataPath { get; }
    public string Output => output.ToString();
    public static GameObject Find(string name) => Engine.Find(name);
    public static T Find<T>(string name) => Engine.Find(name).GetComponent<T>();
    public static List<GanjaGrower> Mounds => Engine.FindComponent<GameController>().GanjaGrowers;
    public static MoundSelector Selector => Find<MoundSelector>("Farmer");
    public static bool Holds(Component parent, string name) => parent.GetComponentsInChildren<Transform>().Any(t => t.name == name);
    public static string Text(string name) => Find<TMPro.TMP_Text>(name).text;

    public void Do(params string[] commands)
    {
        foreach (var command in commands)
            ConsolePlayer.Execute(command);
    }

    /// <summary>Runs frames until the condition holds, for at most the given game seconds.</summary>
    public void WaitUntil(Func<bool> condition, float seconds = 30)
    {
        for (var frames = 0; !condition(); frames++)
        {
            Assert.True(frames < seconds * 60, "timed out");
            Do("wait 0.01");
        }
    }

    /// <summary>Plays the day, then continues to the next once the result lets it.</summary>
    public void PlayDayAndContinue()
    {
        PlayDay();
        Do("wait 0.6", "click Continue");
    }

    /// <summary>Every plant from now on has this sex, or the factory's own draw again.</summary>
    public static void Sexes(int firstFemales, params Sex[] sexes)
    {
        const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic;
        typeof(GanjaFactory).GetField("firstFemales", Static).SetValue(null, firstFemales);
        typeof(GanjaFactory).GetField("usedSexes", Static).SetValue(null, 0);
        var all = (Sex[])typeof(GanjaFactory).GetField("sexes", Static).GetValue(null);
        for (var i = 0; i < all.Length; i++)
            all[i] = sexes[i % sexes.Length];
    }

    /// <summary>Walks the farmer with Move until that mound is the one in reach.</summary>
    public void WalkTo(GanjaGrower mound)
    {
        var farmer = Find("Farmer").transform;
        var dx = mound.transform.position.x - farmer.position.x;
        if (Math.Abs(dx) > 0.04f)
        {
            Do($"move {Math.Sign(dx)} 0");
            WaitUntil(() => Math.Abs(mound.transform.position.x - farmer.position.x) <= 0.04f, 2);
        }
        Do($"move 0 {Math.Sign(mound.transform.position.y - Reach - farmer.position.y)}");
        WaitUntil(() => Selector.InRangeOfMound && Selector.GanjaGrower == mound, 2);
        Do("move 0 0");
    }

    /// <summary>Holds Action at the mound until the job is done.</summary>
    public void Hold(GanjaGrower mound, float seconds)
    {
        WalkTo(mound);
        Do("press Action", $"wait {seconds}", "release Action");
    }

    public void Plant(GanjaGrower mound) => Hold(mound, 0.35f);

    public void Harvest(GanjaGrower mound)
    {
        WaitUntil(() => mound.GanjaGrowthStage >= GrowthStage.Mature);
        Hold(mound, 0.55f);
    }

    /// <summary>
    /// Plants Purple Haze, all female, on every mound, harvests them all, and waits for the day's
    /// end: enough for every day's goal, and done before its cops and deer come.
    /// </summary>
    public void PlayDay()
    {
        var level = Managers.Level.Current;
        Sexes(0, Sex.Female);
        Do("press NextSeed");
        Mounds.ForEach(Plant);
        Mounds.ForEach(Harvest);
        Sexes(3, Sex.Female, Sex.Female, Sex.Female, Sex.Male, Sex.Male);
        WaitUntil(() => Managers.Level.Current != level || Find("LevelResult") != null || Find("GameOver") != null, 70);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(Engine.Errors);
    }
}
