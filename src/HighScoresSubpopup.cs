/*
 * Lists high scores in a submenu of the main menu, switching between locally saved scores and the
 * global list held by Managers.Data. Open forces the local view by setting the flag to global and
 * then toggling it, and Close hands control back to MainMenuPopup. Each load rebuilds the rows
 * from scratch, sorted by amount from highest to lowest.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HighScoresSubpopup : MonoBehaviour
{
    [SerializeField] private MainMenuPopup MainMenuPopup;
    [SerializeField] private TMP_Text TitleText;
    [SerializeField] private Button CloseButton;
    [SerializeField] private Button ToggleLocalGlobalButton;
    [SerializeField] private GameObject HighScorePrefab;
    [SerializeField] private VerticalLayoutGroup ContentArea;
    [SerializeField] private TMP_Text PlaceholderText;

    private bool showingGlobal;

    public void Open()
    {
        // Set to global so that the toggle below flips it to the local view.
        showingGlobal = false;
        ToggleLocalGlobal();
        gameObject.SetActive(true);
        // Gives keyboard and gamepad navigation a selected element to start from.
        EventSystem.current.SetSelectedGameObject(CloseButton.gameObject);
    }

    public void Close()
    {
        MainMenuPopup.Open();
        gameObject.SetActive(false);
    }

    public void ToggleLocalGlobal()
    {
        if (showingGlobal)
        {
            showingGlobal = false;
            LoadLocalHighScores();
            // The button names the view it switches to, while the title names the view now shown.
            ToggleLocalGlobalButton.GetComponentInChildren<TMP_Text>().text = "Show Global";
            TitleText.text = "Local High Scores";
        }
        else
        {
            showingGlobal = true;
            LoadGlobalHighScores();
            ToggleLocalGlobalButton.GetComponentInChildren<TMP_Text>().text = "Show Local";
            TitleText.text = "Global High Scores";
        }
    }

    private void LoadGlobalHighScores()
    {
        var highScores = Managers.Data.GlobalHighScores;
        // The placeholder appears only when the global list is empty.
        PlaceholderText.gameObject.SetActive(highScores.Count == 0);
        InsertHighScores(highScores);
    }

    private void LoadLocalHighScores()
    {
        var localHighScores = LocalHighScores.LoadHighScores(Application.persistentDataPath);
        if (localHighScores == null)
        {
            // No score saved yet: the rows go and the placeholder shows.
            PlaceholderText.gameObject.SetActive(true);
            InsertHighScores(new HighScore[0]);
            return;
        }
        PlaceholderText.gameObject.SetActive(false);
        InsertHighScores(localHighScores.Scores);
    }

    private void InsertHighScores(IEnumerable<HighScore> highScores)
    {
        // Children are removed back to front and immediately, so indices stay valid and the old
        // rows are gone before new ones enter the layout group.
        for (var c = ContentArea.transform.childCount - 1; c >= 0; c--)
        {
            DestroyImmediate(ContentArea.transform.GetChild(c).gameObject);
        }

        foreach (var highScore in highScores.OrderByDescending(x => x.Amount))
        {
            // Assumes the prefab's text children come in the order name, amount, date.
            var texts = Instantiate(HighScorePrefab, ContentArea.transform).GetComponentsInChildren<TMP_Text>();
            texts[0].text = highScore.Name;
            // C0 is currency with no decimals in the current culture; for example, 1500 becomes
            // $1,500 under en-US.
            texts[1].text = highScore.Amount.ToString("C0");
            texts[2].text = highScore.When.ToLocalTime().ToString("yyyy-MM-dd");
        }
    }
}
