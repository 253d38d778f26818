/*
 * Pauses the player, switches input to the UI action map and frees the cursor on Open. Close hides
 * the popup and, only when returning to the game, reverses all three.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    public virtual void Open()
    {
        gameObject.SetActive(true);
        Managers.Player.Paused = true;
        Managers.Player.EnableActionMap(ActionMap.UI);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public virtual void Close(bool returnToGame)
    {
        gameObject.SetActive(false);
        if (!returnToGame) return;
        Managers.Player.Paused = false;
        Managers.Player.EnableActionMap(ActionMap.Player);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public bool IsOpen => gameObject.activeSelf;
}
