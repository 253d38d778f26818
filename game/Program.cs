using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's start: registers its two scenes and runs the first in the console player, which
/// reads typed commands from standard input. "--gamepad" connects a gamepad.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        RegisterScenes();
        ConsolePlayer.Run("Startup", Console.In, args);
    }

    public static void RegisterScenes()
    {
        SceneManager.Register("Startup", Scenes.Startup);
        SceneManager.Register("TheFarm", Scenes.TheFarm);
    }
}
