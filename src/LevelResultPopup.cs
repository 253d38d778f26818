/*
 * Runs the end-of-level popup, which reveals the level's crops one by one and moves on to the next
 * level on Continue. Open records the real time it opened and starts a coroutine that clears the
 * crop panel. The coroutine then places one prefab per crop in the level results, each XInterval
 * further right from FirstPosition, with a menu sound and a 0.2 second real-time pause each.
 * Continue ignores presses that arrive within MinWait of opening.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelResultPopup : Popup
{
    [SerializeField] private Button ContinueButton;
    [SerializeField] private TMP_Text InfoText;
    [SerializeField] private RectTransform CropsPanel;
    [SerializeField] private GameObject OgKushPrefab;
    [SerializeField] private GameObject PurpleHazePrefab;
    [SerializeField] private GameObject SourDieselPrefab;
    [SerializeField] private GameObject WhiteWidowPrefab;
    [SerializeField] private Vector3 FirstPosition = new Vector3(30, 3);
    [SerializeField] private float XInterval = 30;

    private float openTime;
    private const float MinWait = 0.5f;

    public override void Open()
    {
        base.Open();
        // Unscaled time keeps the MinWait check independent of Time.timeScale.
        openTime = Time.unscaledTime;
        StartCoroutine(ShowResults());
    }

    private IEnumerator ShowResults()
    {
        for (var c = CropsPanel.transform.childCount - 1; c >= 0; c--)
        {
            DestroyImmediate(CropsPanel.transform.GetChild(c).gameObject);
        }
        // Real-time waits keep the reveal moving even when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.2f);
        var offset = 0;
        foreach (var (ganjaType, _) in Managers.Level.LevelResults().Ganjas)
        {
            GameObject prefab;
            switch (ganjaType)
            {
                case GanjaType.OGKush:
                    prefab = OgKushPrefab;
                    break;
                case GanjaType.PurpleHaze:
                    prefab = PurpleHazePrefab;
                    break;
                case GanjaType.SourDiesel:
                    prefab = SourDieselPrefab;
                    break;
                case GanjaType.WhiteWidow:
                    prefab = WhiteWidowPrefab;
                    break;
                default:
                    // A crop type with no prefab here throws, which ends the reveal coroutine.
                    throw new ArgumentOutOfRangeException();
            }
            var ganja = Instantiate(prefab, CropsPanel);
            // Example: the third crop has offset 2, so with the default values it sits at x = 30 +
            // 60 = 90 and y = 3.
            ganja.GetComponent<RectTransform>().anchoredPosition = FirstPosition + new Vector3(XInterval * offset, 0);
            offset++;
            Managers.Audio.PlaySound(Sound.Menu);
            yield return new WaitForSecondsRealtime(0.2f);

        }
    }

    public void Initialize(string info)
    {
        EventSystem.current.SetSelectedGameObject(ContinueButton.gameObject);
        InfoText.text = info;
    }

    public void Continue()
    {
        if (Time.unscaledTime - openTime < MinWait)
        {
            return;
        }
        Close(true);
        Managers.Level.GotoNext();
    }
}
