/*
 * Loads the game-config text asset from Resources once at start and deserializes its JSON into a
 * Config.Root tree. Every lookup and NumberOfLevels read that tree, so Start must run first.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class ConfigManager : MonoBehaviour, IGameManager
{
    private Config.Root configRoot;
    
    public ManagerStatus Status { get; private set; }
 
    void IGameManager.Start() 
    {
        Debug.Log("Config Manager starting...");
        Status = ManagerStatus.Initializing;
        var textAsset = Resources.Load<TextAsset>("game-config");
        configRoot = JsonConvert.DeserializeObject<Config.Root>(textAsset.text); 
        Status = ManagerStatus.Started;
    }

    public Config.Ganja GetGanjaConfig(GanjaType ganjaType)
    {
        // Single throws unless exactly one entry matches, so a type that is missing from the JSON
        // or listed twice fails here.
        return configRoot.Ganjas.Single(x => x.GanjaType == ganjaType);
    }

    public Config.Level GetLevelConfig(int number)
    {
        return configRoot.Levels.Single(x => x.Number == number);
    }

    public int NumberOfLevels => configRoot.Levels.Count;
}
