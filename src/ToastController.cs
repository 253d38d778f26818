/*
 * Spawns a profit or charge toast at the farmer's screen position and moves it toward ToastTarget
 * over ToastDuration seconds, scaling it by ToastCurve. It then destroys the toast and asks the
 * player manager to raise CashChanged, so the HUD cash updates as each toast lands. The toasting
 * flag is shared by every running toast: StopToasts ends them all on their next frame, and any new
 * toast sets it back to true.
 */
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Controls the floating toasts that announce new profits.
/// </summary>
public class ToastController : MonoBehaviour
{
    [SerializeField] GameObject GoodToastPrefab;
    [SerializeField] GameObject BadToastPrefab;
    [SerializeField] Canvas HudCanvas;
    [SerializeField] AnimationCurve ToastCurve;
    [SerializeField] float ToastDuration = 1.3f;
    [SerializeField] Transform Farmer;
    [SerializeField] Transform ToastTarget;

    bool toasting;

    public void ShowGoodToast(string name, GanjaType type, int cashValue)
    {
        var toast = Instantiate(GoodToastPrefab, HudCanvas.transform);
        // Types not listed here fall back to the green gradient.
        var gradient = type switch
        {
            GanjaType.OGKush => "green",
            GanjaType.PurpleHaze => "purple",
            GanjaType.SourDiesel => "orange",
            GanjaType.WhiteWidow => "white",
            _ => "green"
        };

        // The prefab needs at least two TMP_Text children, in this order: name, then amount.
        var texts = toast.GetComponentsInChildren<TMP_Text>();
        texts[0].text = $"<gradient=ganja-{gradient}>{name}</gradient>";
        texts[1].text = $"<gradient=money-green>{cashValue:C0}</gradient>";

        toast.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        // The farmer's world position is converted to screen coordinates, because the toast lives
        // on the HUD canvas.
        toast.transform.position = Camera.main.WorldToScreenPoint(Farmer.position);
        StartCoroutine(ShowToast(toast));
    }

    public void ShowBadToast(string name, int cashValue)
    {
        var toast = Instantiate(BadToastPrefab, HudCanvas.transform);
        var texts = toast.GetComponentsInChildren<TMP_Text>();
        texts[0].text = $"<gradient=money-red>{name}</gradient>";
        texts[1].text = $"<gradient=money-red>{cashValue:C0}</gradient>";

        toast.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        toast.transform.position = Camera.main.WorldToScreenPoint(Farmer.position);
        StartCoroutine(ShowToast(toast));
    }

    public void StopToasts()
    {
        toasting = false;
    }

    IEnumerator ShowToast(GameObject toast)
    {
        toasting = true;

        var startTime = Time.time;
        var endTime = startTime + ToastDuration;

        var startPos = toast.transform.position;
        var endPos = ToastTarget.position;

        while (toasting && Time.time < endTime)
        {
            // Runs from 0 toward 1: with a 1.3 s duration, 0.65 s in gives 0.5, so the toast is
            // halfway and at the curve's value for 0.5.
            var normalized = (Time.time - startTime) / ToastDuration;

            var scale = ToastCurve.Evaluate(normalized);
            toast.transform.localScale = new Vector3(scale, scale, 1);

            toast.transform.position = Vector3.Lerp(startPos, endPos, normalized);
            yield return null;
        }

        // Reached both when time runs out and when toasts are stopped, so a stopped toast is still
        // removed and cash is still refreshed.
        Destroy(toast);
        Managers.Player.InvokeCashChanged();
    }
}
