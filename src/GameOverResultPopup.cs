/*
 * Handles the game-over popup. The caller fills it through Initialize with the result text and
 * whether the player won, and Open records the opening time. After a short guard period, Continue
 * saves and posts the score when initials apply, loads the farm and closes. Initials typed into
 * the input field are stored in Settings when editing ends.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameOverResultPopup : Popup
{
    [SerializeField]
    private TMP_Text GameOverLabel;

    [SerializeField]
    private Button ContinueButton;

    [SerializeField]
    private TMP_Text InfoText;

    [SerializeField]
    private TMP_Text InitialsLabel;

    [SerializeField]
    private TMP_InputField InitialsInput;

    private float openTime;
    private const float MinWait = 0.5f;

    private void Start()
    {
        // onEndEdit fires when editing finishes, so Settings is updated once per edit rather than
        // on each keystroke.
        this.InitialsInput.onEndEdit.AddListener(x =>
        {
            this.InitialsSet(x);
        });

        // Prefills the field with the initials already stored in Settings.
        this.InitialsInput.text = Settings.PlayerInitials;
    }

    public override void Open()
    {
        base.Open();
        this.openTime = Time.unscaledTime;
    }

    public void Initialize(string info, bool won = false)
    {
        // Focuses Continue so a controller or keyboard submit works without a pointer.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(this.ContinueButton.gameObject);
        this.ContinueButton.GetComponentInChildren<TMP_Text>().text = won ? "Sweet!" : "Oh Well";
        this.GameOverLabel.text = won
            ? "<gradient=ganja-green>You Won!</gradient>"
            : "<gradient=money-red>Game Over</gradient>";

        this.InfoText.text = info;

        // Initials are asked for only when savings are above zero, which is the same condition
        // Continue uses before saving the score.
        var showInitials = Managers.Player.Savings > 0;
        this.InitialsLabel.gameObject.SetActive(showInitials);
        this.InitialsInput.gameObject.SetActive(showInitials);
    }

    public void Continue()
    {
        // Ignores presses within 0.5 s of Open, so an input arriving just as the popup appears
        // does not dismiss it. Unscaled time keeps this check valid when the time scale is zero.
        if (Time.unscaledTime - this.openTime < MinWait)
            return;

        // Scores are saved and posted only when initials were asked for (savings above zero) and
        // entered; otherwise the game just returns to the farm.
        if (Managers.Player.Savings > 0 && string.IsNullOrWhiteSpace(Settings.PlayerInitials) == false)
        {
            LocalHighScores.SaveHighScores(Application.persistentDataPath);
            Managers.Data.PostHighScore(new HighScore(Settings.PlayerInitials, Managers.Player.Savings));
        }

        Managers.Level.LoadFarm();

        this.Close(false);
    }

    private void InitialsSet(string initials)
    {
        Settings.PlayerInitials = initials;
    }
}
