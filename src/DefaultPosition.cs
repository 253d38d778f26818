/*
 * Moves the assigned farmer back to the configured start position whenever the level manager
 * reports a level change, and subscribes only while enabled.
 */
using UnityEngine;

public class DefaultPosition : MonoBehaviour
{
    [SerializeField]
    private GameObject Farmer;

    private void OnEnable()
    {
        Managers.Level.LevelChange += OnLevelChange;
    }

    private void OnDisable()
    {
        Managers.Level.LevelChange -= OnLevelChange;
    }

    private void OnLevelChange(int obj)
    {
        Farmer.transform.position = Constants.FarmerStartPosition;
    }
}
