/*
 * Plays the menu sound each time the attached UI element receives a submit event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SubmitClick : MonoBehaviour, ISubmitHandler
{
    public void OnSubmit(BaseEventData eventData)
    {
        Managers.Audio.PlaySound(Sound.Menu);
    }
}
