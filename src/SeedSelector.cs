/*
 * Tracks which ganja type the farmer will plant and shows its seed icon on the farmer. NextSeed
 * and PreviousSeed step through the enum with wraparound. A level change rebuilds the icon map
 * from the level's configured ganja and resets the choice to OGKush.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SeedSelector : MonoBehaviour
{
    [SerializeField]
    private GameObject GreenSeedIcon;

    [SerializeField]
    private GameObject OrangeSeedIcon;

    [SerializeField]
    private GameObject PurpleSeedIcon;

    [SerializeField]
    private GameObject WhiteSeedIcon;

    private IconPresenter presenter;

    private GanjaType currentGanjaType;

    private Dictionary<GanjaType, GameObject> ganjaIcons;

    private void Awake()
    {
        currentGanjaType = GanjaType.OGKush;

        this.ganjaIcons =
            new Dictionary<GanjaType, GameObject>();
        // Until the first level change, OGKush is the only type with an icon.
        this.ganjaIcons.Add(this.currentGanjaType, this.GreenSeedIcon);
    }

    private void Start()
    {
        // The presenter is fetched in Start, so ShowIcon requires Start to have run.
        this.presenter = this.GetComponent<IconPresenter>();
    }

    private void OnEnable()
    {
        Managers.Level.LevelChange += OnLevelChange;
    }

    private void OnDisable()
    {
        Managers.Level.LevelChange -= OnLevelChange;
    }

    public GanjaType CurrentGanjaType => currentGanjaType;

    public void ShowCurrentSeed()
    {
        this.ShowIcon();
    }

    public void NextSeed()
    {
        // Wrapping compares the enum's integer value with the number of available types, so
        // stepping treats the map as holding the values 0 to Count-1. For example, with Count 3
        // the value 3 wraps back to OGKush.
        this.currentGanjaType++;

        if ((int)this.currentGanjaType >= this.ganjaIcons.Count)
        {
            this.currentGanjaType = GanjaType.OGKush;
        }

        this.ShowIcon();
    }

    public void PreviousSeed()
    {
        this.currentGanjaType--;
        if ((int)this.currentGanjaType < 0)
        {
            this.currentGanjaType = (GanjaType)(this.ganjaIcons.Count - 1);
        }

        this.ShowIcon();
    }

    private void ShowIcon()
    {
        // The dictionary indexer throws KeyNotFoundException if the current type has no icon in
        // the map.
        this.presenter.ShowIconOnFarmer(this.ganjaIcons[this.currentGanjaType]);
    }

    private void OnLevelChange(int level)
    {
        var config = Managers.Config.GetLevelConfig(level);

        this.RebuildAvailableGanja(config);
    }

    private void RebuildAvailableGanja(Config.Level config)
    {
        this.ganjaIcons.Clear();

        foreach (var ganja in config.AvailableGanja)
        {
            // Dictionary.Add throws if the config lists the same type twice.
            ganjaIcons.Add(ganja, this.Icon(ganja));
        }

        // The selection is reset but not shown; the icon changes only on the next ShowCurrentSeed,
        // NextSeed or PreviousSeed call.
        this.currentGanjaType = GanjaType.OGKush;
    }

    private GameObject Icon(GanjaType type)
    {
        switch (type)
        {
            case GanjaType.OGKush: return this.GreenSeedIcon;
            case GanjaType.PurpleHaze: return this.PurpleSeedIcon;
            case GanjaType.SourDiesel: return this.OrangeSeedIcon;
            case GanjaType.WhiteWidow: return this.WhiteSeedIcon;
        }

        // Reached for any type outside the four handled cases.
        throw new NotImplementedException("crazy");
    }
}
