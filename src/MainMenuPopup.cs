/*
 * Runs the main menu popup, which starts or resumes the game and opens the settings, high-score
 * and credits subpopups. Opening a subpopup closes this menu without returning to the game, and
 * each subpopup reopens the menu when it closes. Only the first StartGame loads a level; after
 * that the button reads Resume and starting just closes the menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenuPopup : Popup
{
    [SerializeField] private SettingsSubpopup SettingsPopup;
    [SerializeField] private HighScoresSubpopup HighScoresPopup;
    [SerializeField] private CreditsSubpopup CreditsPopup;
    [SerializeField] private Button StartButton;

    private bool gameStarted;

    // Unity

    private void Start()
    {
        // Scales each subpopup once, at startup, by the player's UI scale factor.
        SettingsPopup.transform.localScale *= Managers.Player.UIScale;
        HighScoresPopup.transform.localScale *= Managers.Player.UIScale;
        CreditsPopup.transform.localScale *= Managers.Player.UIScale;
    }

    private void OnEnable()
    {
        EventSystem.current.SetSelectedGameObject(StartButton.gameObject);
    }

    // Events

    public void StartGame()
    {
        Managers.Audio.FadeInMusic();
        Close(true);
        OneTimeGotoNextLevel();
    }

    public void Options()
    {
        Close(false);
        SettingsPopup.Open();
    }

    public void HighScores()
    {
        Close(false);
        HighScoresPopup.Open();
    }

    public void Credits()
    {
        Close(false);
        CreditsPopup.Open();
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void DeactivateSubpopups()
    {
        SettingsPopup.gameObject.SetActive(false);
        HighScoresPopup.gameObject.SetActive(false);
        CreditsPopup.gameObject.SetActive(false);
    }

    private void OneTimeGotoNextLevel()
    {
        if (!gameStarted)
        {
            gameStarted = true;
            StartButton.GetComponentInChildren<TMP_Text>().text = "Resume!";
            Managers.Level.GotoNext();
        }
    }
}
