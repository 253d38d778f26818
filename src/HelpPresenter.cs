/*
 * Shows tutorial tips in a prompt above the farmer, pausing the player while a prompt is visible.
 * When a level starts, a countdown coroutine runs once per second and fires scripted tips on set
 * seconds of levels 1, 4 and 6. Gameplay events fire their own tip, attempted only once for the
 * life of this component. Every tip goes through ShowHelp, which skips any message whose stable
 * hash Settings reports as shown and records the hash after showing. Show and Hide set and clear
 * Managers.Player.Paused, so prompt visibility and pause state change together.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class HelpPresenter : MonoBehaviour
{
    [SerializeField] private GameObject HelpPromptPrefab;
    [SerializeField] private Canvas HudCanvas;
    [SerializeField] private Transform Farmer;

    /// <summary>
    /// The one prompt instance, created in Start and reused for every tip; Hide returns early while
    /// it is still null.
    /// </summary>
    private GameObject helpPrompt;
    /// <summary>
    /// Seconds elapsed in the current level's countdown; reset when a level starts and advanced
    /// once per loop pass.
    /// </summary>
    private int currentSecond;
    /// <summary>
    /// Handle to the running countdown, kept so StopPrompts can end it when the level ends.
    /// </summary>
    private Coroutine countdownCoroutine;
    /// <summary>
    /// Per-instance guards, set even when ShowHelp then skips the message because Settings already
    /// marks it as shown, so each event tries its prompt only once.
    /// </summary>
    private bool promptedAboutMales;
    private bool promptedAboutRushOrders;
    private bool promptedAboutCops;
    private bool promptedAboutDeer;

    private void Start()
    {
        // Parented to the HUD canvas, so Show can place it in screen pixels.
        helpPrompt = Instantiate(HelpPromptPrefab, HudCanvas.transform);
        Hide();
    }

    private void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable; without one, the handler
        // would keep firing after this component is disabled.
        Managers.Level.LevelChange += OnLevelChange;
        Managers.Level.LevelEnded += OnLevelEnded;
        GanjaGrower.OnMalePlant += ShowMalePlantPrompt;
        HUDController.OnRushOrder += ShowRushOrderPrompt;
        GameController.OnCops += ShowCopsPrompt;
        GameController.OnDeer += ShowDeerPrompt;
    }

    private void OnDisable()
    {
        Managers.Level.LevelChange -= OnLevelChange;
        Managers.Level.LevelEnded -= OnLevelEnded;
        GanjaGrower.OnMalePlant -= ShowMalePlantPrompt;
        HUDController.OnRushOrder -= ShowRushOrderPrompt;
        GameController.OnCops -= ShowCopsPrompt;
        GameController.OnDeer -= ShowDeerPrompt;
    }

    /// <summary>
    /// Public wrapper over Hide, which also unpauses the player.
    /// </summary>
    public void HidePrompt()
    {
        Hide();
    }

    private void ShowMalePlantPrompt()
    {
        if (promptedAboutMales)
        {
            return;
        }
        promptedAboutMales= true;
        ShowHelp(Constants.Help.MalePlantsPrompt, Sound.Hey);
    }
        
    private void ShowRushOrderPrompt()
    {
        if (promptedAboutRushOrders)
        {
            return;
        }
        promptedAboutRushOrders= true;
        ShowHelp(Constants.Help.RushOrderPrompt, Sound.Hey);
    }

    private void ShowCopsPrompt()
    {
        if (promptedAboutCops)
        {
            return;
        }
        promptedAboutCops= true;
        ShowHelp(Constants.Help.CopsPrompt, Sound.Hey);
    }
    
    private void ShowDeerPrompt()
    {
        if (promptedAboutDeer)
        {
            return;
        }
        promptedAboutDeer= true;
        ShowHelp(Constants.Help.DeerPrompt, Sound.Hey);
    }
        
    private void StopPrompts()
    {
        // Only the countdown stops; a prompt already on screen stays up, and the player stays
        // paused until Hide runs.
        if (countdownCoroutine != null)
        {
            StopCoroutine(countdownCoroutine);
        }
    }

    private void Hide()
    {
        // Guards calls made before Start has created the prompt.
        if (helpPrompt == null)
        {
            return;
        }
        helpPrompt.SetActive(false);
        // Unpauses even when the prompt was already hidden.
        Managers.Player.Paused = false;
    }

    private void OnLevelChange(int level)
    {
        // Counting restarts at 0, so the first pass runs at second 0 and a tip scheduled for
        // second 1 appears about one second in.
        currentSecond = 0;
        var duration = Managers.Config.GetLevelConfig(level).Duration;
        // The loop makes Duration passes, so a level whose Duration is 0 or less gets no scheduled
        // tips.
        countdownCoroutine = StartCoroutine(Countdown(level, duration));
    }

    private void OnLevelEnded()
    {
        StopPrompts();
    }

    private void ShowHelp(string message, Sound sound)
    {
        // The key is the stable hash of the text, so editing a message's wording gives it a new
        // key and it counts as unseen again.
        var hashCode = message.GetStableHashCode();
        if (!Settings.IsMessageShown(hashCode))
        {
            Show(message);
            Managers.Audio.PlaySound(sound);
            Settings.SetMessageShown(hashCode);
        }
    }

    private void Show(string message)
    {
        helpPrompt.GetComponentInChildren<TMP_Text>().text = message;
        // The anchor is the farmer's top edge: the centre y plus half the sprite height, converted
        // below from world to screen pixels.
        var sizeY = Farmer.GetComponent<SpriteRenderer>().bounds.size.y;
        var farmerPos = Farmer.position;
        var targetY = farmerPos.y + sizeY / 2f;
        var position = Camera.main.WorldToScreenPoint(new Vector3(farmerPos.x, targetY, farmerPos.z));
        // Raises the prompt by half its rect height above the anchor; for example, an anchor at
        // screen y 500 and a rect height of 120 give y 560.
        var height = Mathf.Abs(helpPrompt.GetComponent<RectTransform>().sizeDelta.y) / 2f;
        var newY = position.y + height;
        helpPrompt.transform.position = new Vector3(position.x, newY);
        // Caps y so the upper half stays on screen, e.g. 1080 - 60 = 1020; x is not clamped.
        if (helpPrompt.transform.position.y > Screen.height - height)
        {
            helpPrompt.transform.position = new Vector3(helpPrompt.transform.position.x, Screen.height - height, helpPrompt.transform.position.z);    
        }
        helpPrompt.SetActive(true);
        Managers.Player.Paused = true;
    }

    private IEnumerator Countdown(int level, int durationSeconds)
    {
        // Each pass checks currentSecond against the schedule, then advances the counters and
        // waits one second; a tip fired while another is visible replaces its text in the same
        // prompt.
        while (durationSeconds > 0)
        {
            switch (level)
            {
                case 1:
                    // Level 1 walks through six tips at seconds 1 to 6; any already marked as
                    // shown are skipped and leave their second empty.
                    switch (currentSecond)
                    {
                        case 1:
                            ShowHelp(Constants.Help.Intro, Sound.Hey);
                            break;
                        
                        case 2:
                            ShowHelp(Constants.Help.Movement, Sound.Psst);
                            break;
                        
                        case 3:
                            ShowHelp(Constants.Help.Seeds, Sound.Hey);
                            break;
                        
                        case 4:
                            ShowHelp(Constants.Help.ChangingSeeds, Sound.Psst);
                            break;
                        
                        case 5:
                            ShowHelp(Constants.Help.Planting, Sound.Psst);
                            break;
                        
                        case 6:
                            ShowHelp(Constants.Help.Harvesting, Sound.Hey);
                            break;
                    }
                    break;
                
                case 4:
                    if (currentSecond == 1)
                    {
                        ShowHelp(Constants.Help.SourDiesel, Sound.Psst);
                    }
                    break;
                
                case 6:
                    if (currentSecond == 1)
                    {
                        ShowHelp(Constants.Help.WhiteWidow, Sound.Psst);
                    }
                    break;
            }
            durationSeconds--;
            currentSecond++;
            // WaitForSeconds runs on scaled time, so a change to Time.timeScale changes the pacing
            // of the schedule.
            yield return new WaitForSeconds(1);
        }
    }
}
