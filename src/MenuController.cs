/*
 * Opens and closes the game's popups. Awake hides every popup and the main menu's subpopups, and
 * each scene load plays the intro music and opens the main menu without a fade. Each Open method
 * returns early if its popup is already open, so repeated calls neither change its text nor reopen
 * it. The game-over and game-won results share one popup, so whichever opens first stays until it
 * is closed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Controls all of the in-game menus.
/// </summary>
public class MenuController : MonoBehaviour
{
    [SerializeField] MainMenuPopup MainMenuPopup;
    [SerializeField] LevelResultPopup LevelResultPopup;
    [SerializeField] GameOverResultPopup GameOverResultPopup;
    [SerializeField] RectTransform PopupsPanel;

    void Awake()
    {
        DeactivatePopups();
    }

    void Start()
    {
        PopupsPanel.localScale *= Managers.Player.UIScale;
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void OpenMainMenu(bool fadeout)
    {
        // The help prompt is hidden before the menu is shown.
        if (MainMenuPopup.IsOpen)
            return;

        if (fadeout)
        {
            Managers.Audio.FadeOutMusic();
        }

        GetComponent<HelpPresenter>().HidePrompt();
        MainMenuPopup.Open();
    }

    public void CloseMainMenu()
    {
        if (!MainMenuPopup.IsOpen)
            return;
        // The music fades back in only when the menu was actually open.
        Managers.Audio.FadeInMusic();
        MainMenuPopup.Close(true);
    }

    public void OpenGameOverResult(string info)
    {
        if (GameOverResultPopup.IsOpen)
            return;

        GameOverResultPopup.Initialize(info);
        GameOverResultPopup.Open();
    }

    public void OpenGameWonResult(string info)
    {
        if (GameOverResultPopup.IsOpen)
            return;

        // The same popup as the game-over result; the true flag marks it as a win.
        GameOverResultPopup.Initialize(info, true);
        GameOverResultPopup.Open();
    }

    public void OpenLevelResult(string info)
    {
        if (LevelResultPopup.IsOpen)
            return;

        LevelResultPopup.Initialize(info);
        LevelResultPopup.Open();
    }

#pragma warning disable IDE0051 // Remove unused private members
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
#pragma warning restore IDE0051 // Remove unused private members
    {
        Managers.Audio.PlayIntroMusic();
        OpenMainMenu(false);
    }

    void DeactivatePopups()
    {
        MainMenuPopup.DeactivateSubpopups();

        MainMenuPopup.gameObject.SetActive(false);
        LevelResultPopup.gameObject.SetActive(false);
        GameOverResultPopup.gameObject.SetActive(false);
    }
}
