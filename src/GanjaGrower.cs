/*
 * Runs the life cycle of a plant on one mound. PlantGanja creates the plant data and a sprout and
 * starts a coroutine timed from the planting moment. That coroutine swaps in the seedling and
 * adult sprites, pollinates nearby females each frame while a non-female plant is mature, marks
 * the plant as dying and finally removes it. Cutting, eating and harvesting stop the coroutine and
 * destroy the current sprite. The mound also holds optional cop and deer references and exposes
 * plant state to the farmer and to other mounds.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class GanjaGrower : MonoBehaviour
{
    [SerializeField]
    private GameObject SproutPrefab;

    [SerializeField]
    private GameObject SeedlingPrefab;

    /// <summary>
    /// Number of seconds before death at which the plant enters the Dying stage and shows the timer
    /// icon.
    /// </summary>
    [SerializeField]
    private float DeathWarningPeriod = 2.0f;

    [SerializeField]
    private GameObject MaleIcon;

    [SerializeField]
    private GameObject FemaleIcon;

    [SerializeField]
    private GameObject TimerEndIcon;

    [SerializeField]
    private GameObject FertilizedIcon;

    private const float PlantScale = 1.5f;

    /// <summary>
    /// The Sex and stage accessors return None while this is null. GanjaType, the fertilized and
    /// harvestable accessors, and TimeToLive all assume a plant has already been created.
    /// </summary>
    private Ganja ganja;

    private Coroutine growthCoroutine;

    private float plantedTime;

    private GameObject sprout;
    private GameObject seedling;
    private GameObject adult;

    /// <summary>
    /// These static events are raised by every mound and carry no sender argument.
    /// </summary>
    public static event Action OnMalePlant;

    public static event Action<Ganja> GanjaHarvested;

    public void PlantGanja(GanjaType ganjaType)
    {
        this.ganja = this.GetComponent<GanjaFactory>().Create(ganjaType);

        // spawn the sapling at the mound
        this.sprout = Instantiate(SproutPrefab, transform);
        // The sprout is scaled first so the bounds read next reflect its scaled size. Raising it
        // by half its height then sets its bottom on the mound position when the sprite is
        // centred.
        sprout.transform.localScale = new Vector3(PlantScale,PlantScale);
        var extents = sprout.GetComponent<SpriteRenderer>().bounds.extents.y;
        sprout.transform.position = transform.position + new Vector3(0, extents);

        // Every stage deadline in GrowPlant is measured from this scaled game time, so growth
        // pauses when the time scale is zero.
        this.plantedTime = Time.time;

        Managers.Audio.PlaySound(Sound.Growing);

        this.growthCoroutine = StartCoroutine(this.GrowPlant());
    }

    public void CutGanja()
    {
        StopCoroutine(this.growthCoroutine);
        Managers.Audio.PlaySound(Sound.Cutting);
        // Which sprite is destroyed follows the current stage. ganja itself is left in place, so
        // GanjaGrowthStage still reports the stage at the moment of cutting, and HasGanja turns
        // false once Unity completes the destroy.
        if (this.ganja.Stage == GrowthStage.Seedling)
        {
            Destroy(this.seedling);
        }
        else if (this.ganja.Stage == GrowthStage.Mature || this.ganja.Stage == GrowthStage.Dying)
        {
            Destroy(this.adult);
        }
    }

    public void EatGanja()
    {
        // Performs the same teardown as CutGanja but plays the chomp sound.
        StopCoroutine(this.growthCoroutine);
        Managers.Audio.PlaySound(Sound.Chomp);
        if (this.ganja.Stage == GrowthStage.Seedling)
        {
            Destroy(this.seedling);
        }
        else if (this.ganja.Stage == GrowthStage.Mature || this.ganja.Stage == GrowthStage.Dying)
        {
            Destroy(this.adult);
        }
    }

    public void HarvestGanja()
    {
        StopCoroutine(this.growthCoroutine);
        Managers.Audio.PlaySound(Sound.Money);
        // Subscribers receive the plant data before the adult sprite is destroyed.
        GanjaHarvested?.Invoke(this.ganja);
        Destroy(this.adult);
    }

    public GameObject Cop { get; set; }

    public GameObject Deer { get; set; }

    /// <summary>
    /// Unity's overloaded != makes these false once the referenced object is destroyed, so the
    /// Destroy calls below clear HasCop and HasDeer from the next frame.
    /// </summary>
    public bool HasCop => this.Cop != null;

    public bool HasDeer => this.Deer != null;

    public void RemoveCop()
    {
        if (this.HasCop == false)
            return;

        Destroy(this.Cop);
    }

    public void RemoveDeer()
    {
        if (this.HasDeer == false)
            return;

        Destroy(this.Deer);
    }

    public void ShowIcon(GameObject iconPrefab)
    {
        this.adult.GetComponent<IconPresenter>().ShowIconOnPlant(iconPrefab);
    }

    /// <summary>
    /// True while any of the three stage sprites exists, and false after the adult is destroyed by
    /// harvest or death.
    /// </summary>
    public bool HasGanja => this.adult != null || this.seedling != null || this.sprout != null;

    public Sex GanjaSex => this.ganja == null ? Sex.None : this.ganja.Sex;

    public GrowthStage GanjaGrowthStage => this.ganja == null ? GrowthStage.None : this.ganja.Stage;

    public GanjaType GanjaType => this.ganja.Type;

    public bool GanjaIsFertilized
    {
        get => this.ganja.IsFertilized;
        set => this.ganja.IsFertilized = value;
    }

    public bool GanjaIsHarvestable => this.ganja.IsHarvestable;
    /// <summary>
    /// Relies on the ordering of GrowthStage: every stage from Seedling up to, but not including,
    /// Dead can be cut.
    /// </summary>
    public bool GanjaIsCuttable => this.ganja.Stage >= GrowthStage.Seedling && this.ganja.Stage < GrowthStage.Dead;

    /// <summary>
    /// Returns the seconds left before death. For example, death at 60 s, planted at 10 and now 40
    /// gives 60 - 30 = 30, and the value goes negative after death.
    /// </summary>
    public float TimeToLive => this.ganja.SecondsUntilDead - Time.time.Since(this.plantedTime);

    /// <summary>
    /// Each loop yields one frame and then rechecks the elapsed time, so each stage change lands on
    /// the first frame at or past its deadline.
    /// </summary>
    private IEnumerator GrowPlant()
    {
        while (Time.time.Since(this.plantedTime) < this.ganja.SecondsUntilSeedling)
        {
            yield return null;
        }

        this.ToSeedling();

        while (Time.time.Since(this.plantedTime) < this.ganja.SecondsUntilAdult)
        {
            yield return null;
        }

        this.ToMature();

        // Dying starts DeathWarningPeriod seconds before death. For example, 60 s with the default
        // 2 s gives 58 s after planting.
        var deathWarning = this.ganja.SecondsUntilDead - this.DeathWarningPeriod;

        // A pollination attempt runs once per frame throughout maturity until the warning point.
        while (Time.time.Since(this.plantedTime) < deathWarning)
        {
            this.Pollenate();
            yield return null;
        }

        this.ToDying();

        while (Time.time.Since(this.plantedTime) < this.ganja.SecondsUntilDead)
        {
            yield return null;
        }

        this.ToDead();
    }

    private void ToSeedling()
    {
        this.ganja.Stage = GrowthStage.Seedling;
        this.seedling = Instantiate(this.SeedlingPrefab, transform);
        seedling.transform.localScale = new Vector3(PlantScale,PlantScale);
        var extents = seedling.GetComponent<SpriteRenderer>().bounds.extents.y;
        seedling.transform.position = transform.position + new Vector3(0, extents, 0);

        // The sex icon goes on the seedling, and a plant with Sex.None gets neither icon.
        if (this.ganja.Sex == Sex.Male)
        {
            this.seedling.GetComponent<IconPresenter>().ShowIconOnPlant(this.MaleIcon);
        }
        else if (this.ganja.Sex == Sex.Female)
        {
            this.seedling.GetComponent<IconPresenter>().ShowIconOnPlant(this.FemaleIcon);
        }

        // A male plant also raises OnMalePlant and triggers a short gamepad vibration.
        if (this.ganja.Sex == Sex.Male)
        {
            OnMalePlant?.Invoke();
            Managers.Gamepad.Vibrate(0.25f, 0.1f);
        }

        // The sprout is destroyed only after the seedling is in place.
        Destroy(this.sprout);
        Managers.Audio.PlaySound(Sound.Growing);
    }

    private void ToMature()
    {
        this.ganja.Stage = GrowthStage.Mature;
        // The adult sprite is taken from the ganja's own Prefab rather than from a serialized
        // field.
        this.adult = Instantiate(this.ganja.Prefab, transform);
        adult.transform.localScale = new Vector3(PlantScale,PlantScale);
        var extents = adult.GetComponent<SpriteRenderer>().bounds.extents.y;
        adult.transform.position = transform.position + new Vector3(0, extents, 0);

        Destroy(this.seedling);
        Managers.Audio.PlaySound(Sound.Growing);
    }

    private void Pollenate()
    {
        if (this.ganja.Sex == Sex.Female)
            return;

        // The hiss plays in each frame where at least one unfertilized mature female lies in the
        // zone. Fertilizing a female removes her from later results, because the query skips
        // fertilized plants.
        var grownFemales = this.GetComponent<Pollenator>().MatureFemalePlantsInRange();

        if (grownFemales.Any())
        {
            Managers.Audio.PlaySound(Sound.Hiss);
        }

        foreach (var female in grownFemales)
        {
            var grower = female.GetComponent<GanjaGrower>();
            // Fertilization is set on the other mound, which also shows the icon on its adult
            // sprite.
            grower.GanjaIsFertilized = true;
            grower.ShowIcon(this.FertilizedIcon);
        }
    }

    private void ToDying()
    {
        this.ganja.Stage = GrowthStage.Dying;
        this.adult.GetComponent<IconPresenter>().ShowIconOnPlant(this.TimerEndIcon);
    }

    private void ToDead()
    {
        // Removing the adult makes HasGanja false, while ganja keeps the Dead stage.
        this.ganja.Stage = GrowthStage.Dead;
        Managers.Audio.PlaySound(Sound.Sigh);
        Destroy(this.adult);
    }
}
