/*
 * Shows the cash total, the rush-order banners and a spinning now-playing record, all hidden at
 * Start and revealed as events arrive. SetRushOrders builds one hidden banner per order, stacked
 * by delay, and keeps the RushOrders collection that the game controller updates. Each tick,
 * ShowReadyRushOrders reveals orders that have newly become Active, records them in shownOrders so
 * each one is shown only once, and resizes the panel. The cash text updates on the player's
 * CashChanged event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the main heads-up display.
/// </summary>
public class HUDController : MonoBehaviour
{
    [SerializeField] TMP_Text CashText;
    [SerializeField] TMP_ColorGradient RedMoney;
    [SerializeField] TMP_ColorGradient GreenMoney;

    [SerializeField] GameObject RushOrderBannerPrefab;
    [SerializeField] RectTransform RushOrderPanel;
    [SerializeField] Image Record;
    [SerializeField] Image RecordLabel;

    public static event Action OnRushOrder;

    RushOrders currentRushOrders;
    CultureInfo cultureInfo;
    Coroutine rotateCoroutine;

    readonly List<RushOrder> shownOrders = new List<RushOrder>();

    void Start()
    {
        CashText.transform.localScale *= Managers.Player.UIScale;
        Record.transform.localScale *= Managers.Player.UIScale;
        RushOrderPanel.localScale *= Managers.Player.UIScale;

        HideControls();
        cultureInfo = CultureInfo.CreateSpecificCulture("en-US");
        // Pattern 1 puts the minus sign before the symbol, so -1200 is shown as -$1,200.
        cultureInfo.NumberFormat.CurrencyNegativePattern = 1;
    }

    void OnEnable()
    {
        Managers.Player.CashChanged += OnCashChanged;
        Managers.Audio.MusicStarted += ShowMusicPlaying;
    }

    void OnDisable()
    {
        Managers.Player.CashChanged -= OnCashChanged;
        Managers.Audio.MusicStarted -= ShowMusicPlaying;
    }

    public void SetRushOrders(RushOrders rushOrders)
    {
        currentRushOrders = rushOrders;
        RushOrderPanel.gameObject.SetActive(false);

        var offsets = 0;
        // Sorting by DelaySecondsRemaining puts orders that come sooner in the lower slots; slot n
        // sits n YOffsets from OrderPosition.
        foreach (var rushOrder in currentRushOrders.OrderBy(x => x.DelaySecondsRemaining))
        {
            BuildRushOrder(rushOrder, offsets);
            offsets++;
        }

        // Cleared so that the new set of orders can be revealed from scratch.
        shownOrders.Clear();
    }

    public void ShowReadyRushOrders()
    {
        // An order is revealed on the first tick it is Active; an order that is never Active stays
        // hidden.
        var rushOrders = currentRushOrders.Where(x => !shownOrders.Contains(x) && x.Status == RushOrderStatus.Active)
            .ToArray();

        if (rushOrders.Length == 0)
            return;

        shownOrders.AddRange(rushOrders);

        foreach (var rushOrder in rushOrders)
        {
            rushOrder.Banner.SetActive(true);
        }

        ResizeRushOrderPanel();
        // Raised once per tick that reveals orders, not once per order.
        OnRushOrder?.Invoke();
    }

#pragma warning disable IDE0051 // Remove unused private members
    public void ShowMusicPlaying(string music)
#pragma warning restore IDE0051 // Remove unused private members
    {
        if (Record == null)
            return;

        Record.gameObject.SetActive(true);

        var text = RecordLabel.GetComponentInChildren<TMP_Text>();
        text.text = music;

        // Stopping the previous coroutine keeps a single rotation running, so a new track does not
        // double the spin speed.
        if (rotateCoroutine != null)
        {
            StopCoroutine(rotateCoroutine);
        }
        rotateCoroutine = StartCoroutine(RotateRecord());
    }

    public void HideControls()
    {
        CashText.gameObject.SetActive(false);
        RushOrderPanel.gameObject.SetActive(false);
        Record.gameObject.SetActive(false);

        // Also ends any toasts in flight; each one then destroys itself.
        GetComponent<ToastController>().StopToasts();
    }

    void BuildRushOrder(RushOrder rushOrder, int offsets)
    {
        rushOrder.Banner = Instantiate(RushOrderBannerPrefab, RushOrderPanel);
        rushOrder.Banner.transform.localPosition =
            Constants.RushOrder.OrderPosition + new Vector3(0, offsets * Constants.RushOrder.YOffset);

        var banner = rushOrder.Banner.GetComponentInChildren<RushOrderBanner>();

        banner.SetText(rushOrder);
        banner.SetIconColor(rushOrder.IconColor);
        banner.MarkUnfulfilled();
        // Built inactive; ShowReadyRushOrders turns it on once the order is active.
        rushOrder.Banner.SetActive(false);
    }

    IEnumerator RotateRecord()
    {
        while (true)
        {
            // Turns -45 degrees per second about z, scaled by the frame time, so the speed does
            // not depend on the frame rate.
            RecordLabel.transform.Rotate(0f, 0f, -45f * Time.deltaTime);
            yield return null;
        }
    }

    void OnCashChanged()
    {
        EnsureActive(CashText.gameObject);
        CashText.text = string.Format(cultureInfo, "{0:C0}", Managers.Player.Cash);
        // Zero counts as green money.
        CashText.colorGradientPreset = Managers.Player.Cash < 0 ? RedMoney : GreenMoney;
    }

    void ResizeRushOrderPanel()
    {
        EnsureActive(RushOrderPanel.gameObject);

        // The height is MinHeight minus one YOffset for each shown order beyond the first: with
        // three shown it is MinHeight - 2 * YOffset, which matches the banner spacing.
        var resize = shownOrders.Count - 1;
        RushOrderPanel.sizeDelta = new Vector2(RushOrderPanel.sizeDelta.x,
            Constants.RushOrder.MinHeight - resize * Constants.RushOrder.YOffset);
    }

    void EnsureActive(GameObject go)
    {
        if (!go.activeSelf)
        {
            go.SetActive(true);
        }
    }
}
