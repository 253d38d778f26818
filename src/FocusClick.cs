/*
 * Plays the menu sound each time the attached UI element loses selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FocusClick : MonoBehaviour, IDeselectHandler
{
    public void OnDeselect(BaseEventData eventData)
    {
        Managers.Audio.PlaySound(Sound.Menu);
    }
}
