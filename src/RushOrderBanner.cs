/*
 * Displays one rush order as a banner row showing the crop name, remaining quantity and seconds
 * left, with a toggle for fulfilment and final styles for fulfilled or failed orders. Every update
 * finds its texts by child order, so the first three TMP_Text children must be name, quantity and
 * time.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RushOrderBanner : MonoBehaviour
{
    private int quantityRemaining;

    public void MarkFulfilled()
    {
        GetComponentInChildren<Toggle>().isOn = true;
    }

    public void MarkUnfulfilled()
    {
        GetComponentInChildren<Toggle>().isOn = false;
    }

    public void SetText(RushOrder rushOrder)
    {
        // The local count starts at the required quantity and only DecrementQuantityRemaining
        // lowers it; it is not clamped, so decrementing past zero shows negative numbers.
        quantityRemaining = rushOrder.QuantityRequired;
        var (nameText, quantityText, timeText) = GetTexts();
        nameText.text = rushOrder.GanjaName;
        quantityText.text = $"x{rushOrder.QuantityRequired}";
        timeText.text = $"{rushOrder.SecondsRemaining}";
    }

    public void DecrementQuantityRemaining()
    {
        quantityRemaining--;
        var (_, quantityText, _) = GetTexts();
        quantityText.text = $"x{quantityRemaining}";
    }

    public void SetSecondsRemaining(int seconds)
    {
        var (_, _, timeText) = GetTexts();
        timeText.text = $"{seconds}";
    }

    public void SetFulfilledText(RushOrder rushOrder)
    {
        var (nameText, quantityText, timeText) = GetTexts();
        nameText.text = rushOrder.GanjaName;
        nameText.color = Color.darkGreen;
        quantityText.text = $"x{rushOrder.QuantityRequired}";
        quantityText.color = Color.darkGreen;
        timeText.text = "--";
    }

    public void SetFailedText(RushOrder rushOrder)
    {
        var (nameText, quantityText, timeText) = GetTexts();
        // TextMeshPro's rich-text s tags strike through the text of a failed order.
        nameText.text = $"<s>{rushOrder.GanjaName}</s>";
        nameText.color = Color.gray;
        quantityText.text = $"<s>x{rushOrder.QuantityRequired}</s>";
        quantityText.color = Color.gray;
        timeText.text = "--";
    }

    public void SetIconColor(Color color)
    {
        // Relies on the fourth Image in the child hierarchy being the icon.
        GetComponentsInChildren<Image>()[3].color = color;
    }

    private (TMP_Text, TMP_Text, TMP_Text) GetTexts()
    {
        var texts = GetComponentsInChildren<TMP_Text>();
        return (texts[0], texts[1], texts[2]);
    }
}
