/*
 * Runs each level as a coroutine that ticks once per second, from a LevelChange event until the
 * day's duration runs out or a cop countdown ends in a bust. OnLevelChange resets the countdown
 * state, rebuilds the field and rush orders, sets cash to minus the level's goal, then starts
 * LevelCountdown. Every tick advances the rush orders and handles the cop and deer schedules,
 * which share currentSecond and their countdown fields with the spawn, bribe and shoo methods.
 * Harvest events pay cash, with a bonus on the harvest that completes a rush order. When the loop
 * ends, a bust or non-positive cash ends the game; positive cash completes the level, or wins the
 * game on the last level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class GameController : MonoBehaviour
{
    [SerializeField] GameObject CopPrefab;
    /// <summary>
    /// Seconds from a cop appearing to the bust. With 5, a cop spawned at second 10 counts down
    /// through seconds 11 to 15 and sets busted at second 16, unless CopBribed runs first.
    /// </summary>
    [SerializeField] int CopSecondsUntilBusted = 5;

    [SerializeField] GameObject DeerPrefab;
    /// <summary>
    /// With 3, a deer spawned at second 10 reaches zero at second 13, flags the plant as eaten at
    /// second 14 and eats it at the start of second 15, unless DeerShooed runs first.
    /// </summary>
    [SerializeField] int DeerSecondsUntilEaten = 3;

    /// <summary>
    /// Raised only when a cop or deer is actually placed; a scheduled second with no eligible
    /// grower raises nothing.
    /// </summary>
    public static event Action OnCops;
    public static event Action OnDeer;

    MenuController menuController;
    HUDController hudController;
    ToastController toastController;

    FieldGenerator fieldGenerator;
    /// <summary>
    /// Cached growers of the current field's mounds. It is set to null on each level change, so the
    /// next read rebuilds it.
    /// </summary>
    List<GanjaGrower> ganjaGrowers;

    /// <summary>
    /// The HUD is handed this same collection, so the HUD and this controller work on the same
    /// orders and banners.
    /// </summary>
    readonly RushOrders rushOrders = new RushOrders();

    const float RushOrderBonus = 0.5f;

    /// <summary>
    /// Marks an idle countdown: because it is neither positive nor zero, neither branch in
    /// ProcessCops or ProcessDeer acts on it.
    /// </summary>
    const int STOP_EVENT_COUNTDOWN = int.MinValue;
    GameObject cop;
    int copTimeLeft = STOP_EVENT_COUNTDOWN;
    /// <summary>
    /// Set when the cop countdown reaches zero; LevelCountdown checks it before each tick and ends
    /// the day as a bust.
    /// </summary>
    bool busted;

    GameObject deer;
    int deerTimeLeft = STOP_EVENT_COUNTDOWN;
    /// <summary>
    /// Set when ProcessDeer finds the deer countdown at zero; the following tick's ProcessDeer eats
    /// the plant before doing anything else.
    /// </summary>
    bool eaten;

    /// <summary>
    /// Tick index since the level started, compared with the configured cop and deer seconds. It is
    /// incremented after processing, so an event at second 0 fires on the first tick.
    /// </summary>
    int currentSecond;

    void Start()
    {
        // All four controllers are looked up on this same GameObject.
        fieldGenerator = gameObject.GetComponent<FieldGenerator>();
        menuController = gameObject.GetComponent<MenuController>();
        hudController = gameObject.GetComponent<HUDController>();
        toastController = gameObject.GetComponent<ToastController>();
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the static events from calling a
        // disabled controller.
        Managers.Level.LevelChange += OnLevelChange;
        GanjaGrower.GanjaHarvested += OnHarvestGanja;
    }

    void OnDisable()
    {
        Managers.Level.LevelChange -= OnLevelChange;
        GanjaGrower.GanjaHarvested -= OnHarvestGanja;
    }

    public List<GanjaGrower> GanjaGrowers
    {
        get
        {
            // Rebuilt on the first read after a reset, from whatever mounds fieldGenerator holds
            // at that moment.
            if (ganjaGrowers == null)
            {
                ganjaGrowers = new List<GanjaGrower>();
                foreach (var mound in fieldGenerator.Mounds)
                {
                    ganjaGrowers.Add(mound.GetComponent<GanjaGrower>());
                }
            }
            return ganjaGrowers;
        }
    }

    public void CopBribed(int amount)
    {
        // Returning to the idle value stops ProcessCops from decrementing, so no bust follows; the
        // bribe amount is then taken from cash.
        copTimeLeft = STOP_EVENT_COUNTDOWN;
        busted = false;
        toastController.ShowBadToast("Bribe", amount);
        Managers.Player.RemoveCash(amount);
        Managers.Audio.PlaySound(Sound.Dang);
        Managers.Gamepad.StopPulsing();
    }

    public void DeerShooed()
    {
        // Stops the countdown and also clears an eat that ProcessDeer has already flagged for the
        // next tick.
        deerTimeLeft = STOP_EVENT_COUNTDOWN;
        eaten = false;
        Managers.Audio.PlaySound(Sound.Shoo);
        Managers.Gamepad.StopPulsing();
    }

    void OnLevelChange(int level)
    {
        currentSecond = 0;
        // Set to -1 rather than the sentinel; neither countdown branch fires on it, so a leftover
        // countdown is still stopped, and a deer's pending eat is dropped with its field.
        copTimeLeft = -1;
        deerTimeLeft = -1;
        eaten = false;

        ganjaGrowers = null;
        Managers.Audio.PlayLevelMusic();

        var configLevel = Managers.Config.GetLevelConfig(level);

        fieldGenerator.Default();
        LoadRushOrders(configLevel.RushOrders);
        // Cash starts at minus the goal, so positive cash at day's end means harvests beat the
        // goal; with a goal of 500, cash starts at -500.
        Managers.Player.SetCash(-configLevel.CashGoal);

        // Started after the field and rush orders are set up, because each tick reads both.
        StartCoroutine(LevelCountdown(configLevel));

        Managers.Player.Paused = false;
    }

    void OnHarvestGanja(Ganja ganja)
    {
        var cashValue = ganja.CashValue;
        var sound = Sound.Money;
        var isFulfilled = false;

        // Only the first active order for this type is credited, one unit per harvest.
        var rushOrder = rushOrders.FirstOrDefault(x => x.GanjaType == ganja.Type && x.Status.IsActive());
        if (rushOrder != null)
        {
            rushOrder.Satisfy(1);
            var banner = rushOrder.Banner.GetComponentInChildren<RushOrderBanner>();
            banner.DecrementQuantityRemaining();

            if (rushOrder.Status.IsFulfilled())
            {
                isFulfilled = true;
                banner.MarkFulfilled();
                banner.SetFulfilledText(rushOrder);
                // The bonus is paid only on the harvest that completes the order, and it is
                // truncated: a value of 7 with QuantityRequired 3 adds (int)(7 * 3 * 0.5) = 10, so
                // 17 is paid.
                cashValue += (int)(cashValue * rushOrder.QuantityRequired * RushOrderBonus);
                sound = Sound.Congrats;
            }
        }

        toastController.ShowGoodToast(ganja.Name, ganja.Type, cashValue);
        Managers.Player.AddCash(cashValue);
        Managers.Audio.PlaySound(sound);
        Managers.Level.Record(ganja.Type, cashValue, isFulfilled);
    }

    IEnumerator LevelCountdown(Config.Level config)
    {
        var durationSeconds = config.Duration;
        GetComponent<SunController>().StartRevolution(durationSeconds);

        // A duration of zero skips the loop. Because busted is checked before each tick, the day
        // ends after the one-second wait that follows the tick that set it.
        while (durationSeconds > 0 && !busted)
        {
            Debug.Log($"Start {currentSecond}");
            // Timers advance before ShowReadyRushOrders, so orders that become active this second
            // are revealed on the same tick.
            rushOrders.UpdateRushOrderTimes();
            hudController.ShowReadyRushOrders();

            ProcessCops(config);
            ProcessDeer(config);

            Debug.Log($"End {currentSecond}");

            durationSeconds--;
            currentSecond++;
            yield return new WaitForSeconds(1);
        }

        Managers.Level.RaiseLevelEnded();

        // A bust takes priority even when cash is positive, and cash of exactly zero counts as a
        // loss.
        if (busted)
        {
            GameOver(true);
        }
        else if (Managers.Player.Cash > 0)
        {
            CompleteLevel();
        }
        else
        {
            GameOver();
        }
    }

    IEnumerator GameWonMusicAndSound()
    {
        Managers.Audio.FadeOutMusic();

        // Realtime waits ignore Time.timeScale. The register sound plays 0.3 s into the fade, and
        // the music returns 4.2 s later.
        yield return new WaitForSecondsRealtime(.3f);
        Managers.Audio.PlaySound(Sound.CashRegister);

        yield return new WaitForSecondsRealtime(4.2f);
        Managers.Audio.FadeInMusic();
    }

    IEnumerator LevelEndMusicAndSound()
    {
        Managers.Audio.FadeOutMusic();

        yield return new WaitForSecondsRealtime(.3f);
        Managers.Audio.PlaySound(Sound.GameOver);

        yield return new WaitForSecondsRealtime(3.3f);
        Managers.Audio.FadeInMusic();
    }

    void ProcessCops(Config.Level config)
    {
        if (config.Cops == null)
            return;

        // The countdown step runs before the spawn check, so a cop spawned this tick is first
        // decremented on the next tick.
        if (copTimeLeft > 0)
        {
            Debug.Log($"End of cop second {copTimeLeft}");
            copTimeLeft--;
        }
        else if (copTimeLeft == 0)
        {
            // copTimeLeft stays at 0 and busted stays set; the loop in LevelCountdown exits before
            // this runs again.
            busted = true;
        }

        // config.Cops lists the seconds at which a cop arrives; a null list disables cops for the
        // level.
        if (config.Cops.Any(x => x == currentSecond))
        {
            var grower = GrowerForCop;
            if (grower != null)
            {
                CreateCop(grower);
                Managers.Audio.PlaySound(Sound.Siren);
                OnCops?.Invoke();

                // The vibration lasts as many seconds as the bust countdown.
                Managers.Gamepad.StartPulsing(.4f, CopSecondsUntilBusted);
            }
        }
    }

    void ProcessDeer(Config.Level config)
    {
        if (config.Deer == null)
            return;

        // The flagged eat runs before the countdown step, a full tick after the countdown reached
        // zero.
        if (eaten)
        {
            DeerEatsGanja();
        }

        if (deerTimeLeft > 0)
        {
            Debug.Log($"End of deer second {deerTimeLeft}");
            deerTimeLeft--;
        }
        else if (deerTimeLeft == 0)
        {
            // Returning to the idle value means each deer flags its plant only once.
            deerTimeLeft = STOP_EVENT_COUNTDOWN;
            eaten = true;
        }

        if (config.Deer.Any(x => x == currentSecond))
        {
            var grower = GrowerForDeer;
            if (grower != null)
            {
                CreateDeer(grower);
                Managers.Audio.PlaySound(Sound.OmNom);
                OnDeer?.Invoke();

                Managers.Gamepad.StartPulsing(.2f, DeerSecondsUntilEaten);
            }
        }
    }

    void CreateCop(GanjaGrower grower)
    {
        // The cop is parented to the grower and raised by half its sprite height, so its lower
        // edge sits at the grower's position; sortingOrder -100 draws it behind sprites that have
        // a higher order.
        cop = Instantiate(CopPrefab, grower.transform);
        var spriteRenderer = cop.GetComponent<SpriteRenderer>();
        var verticalSpriteOffset = spriteRenderer.bounds.extents.y;

        spriteRenderer.sortingOrder = -100;

        cop.transform.position = grower.transform.position + new Vector3(0, verticalSpriteOffset);

        // A new cop restarts the countdown from full even while one is already counting down, and
        // the cop field keeps only the latest cop.
        busted = false;
        copTimeLeft = CopSecondsUntilBusted;

        grower.Cop = cop;
    }

    void CreateDeer(GanjaGrower grower)
    {
        deer = Instantiate(DeerPrefab, grower.transform);
        var spriteRenderer = deer.GetComponent<SpriteRenderer>();
        var verticalSpriteOffset = spriteRenderer.bounds.extents.y;

        spriteRenderer.sortingOrder = -100;

        deer.transform.position = grower.transform.position + new Vector3(0, verticalSpriteOffset);

        eaten = false;
        // As with cops, a new deer restarts the countdown, and the deer field keeps only the
        // latest deer.
        deerTimeLeft = DeerSecondsUntilEaten;

        grower.Deer = deer;
    }

    void DeerEatsGanja()
    {
        eaten = false;

        // Looks for the grower holding the most recently created deer; if no grower holds it any
        // more, nothing is eaten.
        var grower = GanjaGrowers.SingleOrDefault(x => x.Deer == deer);
        if (grower == null)
            return;

        grower.EatGanja();
        grower.RemoveDeer();
    }

    GanjaGrower GrowerForDeer
    {
        get
        {
            // Picks at random among growers that have ganja and whose TimeToLive is greater than
            // the eat countdown plus one (above 4 with the default 3); returns null when none
            // qualify.
            return GanjaGrowers.Where(x => x.HasGanja && x.TimeToLive > DeerSecondsUntilEaten + 1)
                .OrderBy(x => Guid.NewGuid()) // Shuffle
                .ThenBy(x => x.GanjaSex) // Female last
                .Take(1)
                .SingleOrDefault();
        }
    }

    GanjaGrower GrowerForCop
    {
        get
        {
            // The second OrderBy becomes the primary key, and because it is a stable sort, growers
            // with equal GanjaSex keep their type-descending order. The result is the grower with
            // the lowest GanjaSex and the highest GanjaType among those with ganja and TimeToLive
            // above CopSecondsUntilBusted + 1, or null.
            return GanjaGrowers.Where(x => x.HasGanja && x.TimeToLive > CopSecondsUntilBusted + 1)
                .OrderByDescending(x => x.GanjaType) // Best weed first
                .OrderBy(x => x.GanjaSex) // Female last
                .Take(1)
                .SingleOrDefault();
        }
    }

    void LoadRushOrders(List<Config.RushOrder> config)
    {
        // Old banners are destroyed before the list is cleared; otherwise they would stay in the
        // HUD panel with no order referring to them.
        ClearRushOrders();
        foreach (var configRushOrder in config)
        {
            var configGanja = Managers.Config.GetGanjaConfig(configRushOrder.GanjaType);
            var color = new Color(configGanja.IconR, configGanja.IconG, configGanja.IconB);
            rushOrders.Add(new RushOrder(configRushOrder.GanjaType.GetName(),
                configRushOrder.GanjaType, color, configRushOrder.Quantity, configRushOrder.Delay,
                configRushOrder.Duration));
        }

        // The HUD creates each order's Banner here and assigns it, and OnHarvestGanja later reads
        // it.
        hudController.SetRushOrders(rushOrders);
    }

    void ClearRushOrders()
    {
        foreach (var rushOrder in rushOrders)
        {
            if (rushOrder.Banner != null)
            {
                Destroy(rushOrder.Banner);
            }
        }

        rushOrders.Clear();
    }

    void CompleteLevel()
    {
        Managers.Audio.FadeOutMusic(() =>
            Managers.Audio.PlaySound(Sound.LevelComplete)); // Play sound after the coroutine completes
        Managers.Gamepad.Vibrate(.5f, .5f);
        Managers.Player.AddCashToSavings();

        // Once the configured number of levels is reached, positive cash wins the game instead of
        // opening the level result.
        if (Managers.Level.Current >= Managers.Config.NumberOfLevels)
        {
            GameOver(false, true);
            return;
        }

        var message = RandomMoneyProblem;
        hudController.HideControls();
        menuController.OpenLevelResult(
            $"Good job, Farmer! " +
            $"Today's debt's paid, and you even banked {Managers.Player.Cash:C0} extra! " +
            Environment.NewLine +
            $"<i>{message}</i>");
    }

    /// <summary>
    /// The busted parameter hides the field of the same name; the messages below read only the
    /// parameter.
    /// </summary>
    void GameOver(bool busted = false, bool won = false)
    {
        Managers.Gamepad.Vibrate(.8f, 1f);
        hudController.HideControls();

        if (won)
        {
            StartCoroutine(GameWonMusicAndSound());
            menuController.OpenGameWonResult(
                $"Amazing, Farmer! You've successfully paid off all your debts! " +
                $"Maybe it's time to retire to the country with your {Managers.Player.Savings:C0}...");
            return;
        }

        StartCoroutine(LevelEndMusicAndSound());
        if (busted)
        {
            menuController.OpenGameOverResult(
                $"Ouch, Farmer, you got busted by law enforcement! " +
                "Be sure to pay the cops off quickly next time.");
        }
        else if (Managers.Player.Savings > 0)
        {
            menuController.OpenGameOverResult(
                $"Good run, Farmer! " +
                $"Overcome by debt, you still managed to set aside {Managers.Player.Savings:C0} in {Managers.Level.Current} days. " +
                "You can do it!");
        }
        else
        {
            menuController.OpenGameOverResult(
                $"That's it, Farmer. You didn't save a penny. Give it another shot!");
        }
    }

    readonly List<string> moneyProblems = new List<string>
    {
        "Too bad you've been needing that irrigation system fixed.",
        "Sadly, it's time to pay the online subscriptions.",
        "Of course you just ran out of pesticide and ganja coozies.",
        "But remember, you gotta pay those Philly parking tickets.",
        "\"What do you mean there was a error in the bank's favor?\"",
        "\"Who stole my backhoe?!\"",
        "Except those medical copays really add up.",
        "And figures, Officer Jones is no longer satisfied with the arrangement.",
        "Yoiks! The electric company just hiked rates again.",
        "Except it's time for a new roof, and why not solar panels too?",
        "But Granny's dialysis isn't cheap.",
        "But now you finally need that hip replacment.",
        "Ugh, \"legal fees\" again.",
        "But dang, the swimming pool just cracked.",
        "But you owe big on that \"ultimate gaming setup.\"",
        "Oh, that impulse charity donation really added up.",
        "Shame about the drunken eBay shopping bill, though your vinyl collection is finally complete.",
        "Except you need new floors everywhere.",
        "Too bad that food truck side-biz bombed.",
        "Seems maybe possibly you spent too much on a cat habitat.",
        "But sometimes you just gotta buy something shiny.",
        "Truly disappointed the dog ate a stack of 20s.",
    };

    string RandomMoneyProblem
    {
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Count - 1.
        get { return moneyProblems[UnityEngine.Random.Range(0, moneyProblems.Count)]; }
    }
}
