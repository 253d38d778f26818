/*
 * Shows the scrolling credits panel. Open resets the scroll to the top, gives the OK button focus
 * and starts a timed coroutine that drives the scroll velocity, while vertical controller input
 * nudges the scroll between those steps. Close reopens the main menu popup before hiding this one.
 * The input subscription exists only while the object is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CreditsSubpopup : MonoBehaviour
{
    [SerializeField]
    private Button OkButton;

    [SerializeField]
    private MainMenuPopup MainMenuPopup;

    [SerializeField]
    private ScrollRect ScrollArea;

    private float lastBump;
    private float nextAllowed;

    private void OnEnable()
    {
        PlayerInput.ControllerVerticalMovement += OnControllerVerticalMovement;
    }

    private void OnDisable()
    {
        PlayerInput.ControllerVerticalMovement -= OnControllerVerticalMovement;
    }

    private void OnControllerVerticalMovement(int direction)
    {
        // Limits nudges to one per 0.1 s of unscaled time. lastBump is zero before the first
        // nudge, so that first nudge always passes, and unscaled time keeps the limit working when
        // Time.timeScale is zero.
        if (lastBump != 0
            && Time.unscaledTime <= this.nextAllowed)
        {
            return;
        }

        this.lastBump = Time.unscaledTime;
        this.nextAllowed = this.lastBump + 0.1f;


        // The sign of direction picks the scroll direction. With ScrollRate at 500, a direction of
        // 1 sets a velocity of 500 units per second.
        this.ScrollArea.velocity = new Vector2(0, direction * ScrollRate);
    }

    public void Open()
    {
        this.ScrollArea.verticalNormalizedPosition = 1;
        this.gameObject.SetActive(true);
        EventSystem.current.SetSelectedGameObject(this.OkButton.gameObject);
        // StartCoroutine needs an active object, so this call has to follow SetActive(true).
        StartCoroutine(this.ScrollPanel());
    }

    public void Close()
    {
        this.MainMenuPopup.Open();
        this.gameObject.SetActive(false);
    }

    private const float ScrollRate = 500;

    /// <summary>
    /// Runs a scroll schedule with real-time waits adding up to 34.5 s, so it keeps going
    /// regardless of time scale. Each step overwrites the velocity, and Unity stops the coroutine
    /// when the object is deactivated, so a later Open starts it again from the beginning.
    /// </summary>
    private IEnumerator ScrollPanel()
    {
        yield return new WaitForSecondsRealtime(0.5f);

        this.ScrollArea.velocity = new Vector2(0, ScrollRate * 1.4f);

        yield return new WaitForSecondsRealtime(5.0f);

        this.ScrollArea.velocity = new Vector2(0, ScrollRate * 0.8f);

        yield return new WaitForSecondsRealtime(5.0f);

        this.ScrollArea.velocity = new Vector2(0, ScrollRate * 0.8f);

        yield return new WaitForSecondsRealtime(4.0f);

        this.ScrollArea.velocity = new Vector2(0, ScrollRate * 0.6f);

        yield return new WaitForSecondsRealtime(2f);

        this.ScrollArea.velocity = new Vector2(0, ScrollRate * 0.6f);

        yield return new WaitForSecondsRealtime(2f);

        this.ScrollArea.velocity = new Vector2(0, ScrollRate * 0.6f);

        yield return new WaitForSecondsRealtime(2f);

        this.ScrollArea.velocity = new Vector2(0, ScrollRate);

        yield return new WaitForSecondsRealtime(2f);

        this.ScrollArea.velocity = new Vector2(0, ScrollRate);

        yield return new WaitForSecondsRealtime(2f);

        this.ScrollArea.velocity = new Vector2(0, ScrollRate);

        yield return new WaitForSecondsRealtime(2f);

        this.ScrollArea.velocity = new Vector2(0, ScrollRate);

        yield return new WaitForSecondsRealtime(2f);

        this.ScrollArea.velocity = new Vector2(0, ScrollRate * 0.6f);

        yield return new WaitForSecondsRealtime(3);

        this.ScrollArea.velocity = new Vector2(0, ScrollRate * 2f);

        yield return new WaitForSecondsRealtime(3);
        // At the end, the view is placed just above the bottom and given a large velocity with the
        // opposite sign to the earlier steps.
        this.ScrollArea.verticalNormalizedPosition = 0.01f;

        this.ScrollArea.velocity = new Vector2(0, -4000);
    }

    /// <summary>
    /// Opens an external web page through Application.OpenURL.
    /// </summary>
    public void OpenKoFi()
    {
        Application.OpenURL("https://ko-fi.com/examplestudio");
    }

    /// <summary>
    /// This is the button handler, and it behaves exactly like Close.
    /// </summary>
    public void Ok()
    {
        this.Close();
    }
}
