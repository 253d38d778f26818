/*
 * Tracks the current level and raises events for a level change, a level ending and a won game. It
 * also collects every harvested ganja per level, for a results queue and a plain-text log.
 * LoadFarm starts a game: it writes any pending records to the log, builds a fresh Records with
 * one empty LevelDetail per configured level, and loads the farm scene at level 0. GotoNext must
 * then move to level 1 before Record or LevelResults, because level 0 has no entry. Records are
 * appended to the log on the next LoadFarm or on quit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour, IGameManager
{
    private int currentLevel;
    private Records records;
    
    public event Action<int> LevelChange;
    public event Action LevelEnded;
    public event Action GameWon;

    public ManagerStatus Status { get; private set; }

    public class LevelResult
    {
        /// <summary>
        /// Filled in harvest-time order, so dequeuing yields the harvests chronologically.
        /// </summary>
        public Queue<(GanjaType ganjaType, bool wasBonus)> Ganjas { get; private set; } = new();
        
        public LevelResult(LevelDetail levelDetail)
        {
            Ganjas.Clear();
            foreach (var detail in levelDetail.List.OrderBy(x => x.Time))
            {
                Ganjas.Enqueue((detail.GanjaType, detail.WasBonus));
            }
        }
    }

    public record Detail
    {
        public GanjaType GanjaType { get; set; }
        public int CashValue { get; set; }
        public bool WasBonus { get; set; }
        public float Time { get; set; }
    }

    public record LevelDetail
    {
        private readonly List<Detail> details = new List<Detail>();
        
        public IEnumerable<Detail> List => details;
        
        public void RecordGanja(GanjaType ganjaType, int cashValue, bool bonus)
        {
            // Time.time is scaled game time since startup; the log prints it with two decimals.
            details.Add(new Detail() { CashValue = cashValue, GanjaType = ganjaType, WasBonus = bonus, Time = Time.time });
        }
    }
    
    private record Records
    {
        private readonly Dictionary<int, LevelDetail> levelDetails = new();
        
        public Records()
        {
            Init();
        }
        
        /// <summary>
        /// Throws KeyNotFoundException for any level outside 1 to NumberOfLevels, including 0.
        /// </summary>
        public LevelDetail this[int i] => levelDetails[i];

        public void Init()
        {
            // Reads the level count from the config manager, so config must already be loaded
            // whenever a Records is built.
            for (var i = 1; i <= Managers.Config.NumberOfLevels; i++)
            {
                levelDetails.Add(i, new LevelDetail());
            }
        }
    }

    void IGameManager.Start() 
    {
        Debug.Log("Level Manager starting...");
        Status = ManagerStatus.Initializing;
        // Returning true lets the quit go ahead. With no pending records nothing is written, and
        // WriteRecords always returns true, so quitting is never held back.
        Application.wantsToQuit += () => records == null || WriteRecords();
        Status = ManagerStatus.Started;
    }

    public int Current => currentLevel;

    public void RaiseLevelEnded()
    {
        LevelEnded?.Invoke();
    }

    public void LoadFarm()
    {
        currentLevel = 0;
        if (records != null)
        {
            WriteRecords();
        }
        records = new Records();
        SceneManager.LoadScene("TheFarm");
    }

    public void GotoNext()
    {
        // With 5 levels, calls from 0 to 4 advance and raise LevelChange with 1 to 5. A call at
        // level 5 raises GameWon and leaves currentLevel at 5.
        if (currentLevel < Managers.Config.NumberOfLevels)
        {
            currentLevel++;
            LevelChange?.Invoke(currentLevel);
        }
        else
        {
            GameWon?.Invoke();
        }
    }

    public void Record(GanjaType ganjaType, int cashValue, bool bonus)
    {
        records[currentLevel].RecordGanja(ganjaType, cashValue, bonus);
    }

    public LevelResult LevelResults()
    {
        return new LevelResult(records[currentLevel]);
    }

    private bool WriteRecords()
    {
        var sb = new StringBuilder();
        sb.AppendLine();
        sb.AppendLine($"*** New game ({DateTime.Now}) ***");
        
        for (var l = 1; l <= Managers.Config.NumberOfLevels; l++)
        {
            // Levels with no harvests get no section in the log.
            if (records[l].List.Any())
            {
                sb.AppendLine($"--- Level {l} ---");
                var details = records[l].List;
                foreach (var detail in details.OrderBy(x => x.Time))
                {
                    // A line reads like (12.34) Type: cash*, where the star marks a bonus and C0
                    // formats cash as currency with no decimals in the current culture.
                    sb.AppendLine($"({detail.Time:F2}) {detail.GanjaType}: {detail.CashValue:C0}{(detail.WasBonus ? "*" : "")}");
                }

                sb.AppendLine($"Cash Total: {details.Sum(x => x.CashValue):C0}");
            }
        }
        
        var path = Path.Combine(Application.persistentDataPath, "Logs", "ganja.log");
        Debug.Log("Logging to " + path);
        // Creates the Logs folder when missing, so the first append has a folder to write into.
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.AppendAllText(path, sb.ToString());
        // Clearing records keeps the quit handler from writing the same game a second time.
        records = null;
        return true;
    }
}
