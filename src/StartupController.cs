using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Allows us to wait for all managers to start before loading the first level.
/// </summary>
public class StartupController : MonoBehaviour
{
    [SerializeField] Slider ProgressBar;

    void OnEnable()
    {
        Managers.AllManagersStarted += OnManagersStarted;
        Managers.ManagersProgress += OnManagersProgress;
    }

    void OnDisable()
    {
        Managers.AllManagersStarted -= OnManagersStarted;
        Managers.ManagersProgress -= OnManagersProgress;
    }

    /// <summary>
    /// Updates the progress bar as each manager starts up.
    /// </summary>
    /// <param name="started">The number of managers started.</param>
    /// <param name="total">The total number of managers.</param>
    void OnManagersProgress(int started, int total)
    {
        Debug.Log($"progress {started}/{total}");
        // Cast to float so, for example, 3 of 4 gives 0.75 rather than 0 from integer division.
        ProgressBar.value = (float)started / total;
    }

    /// <summary>
    /// Loads the level once all managers have loaded.
    /// </summary>
    void OnManagersStarted()
    {
        // The farm loads only after every manager has started, since the game relies on them.
        Managers.Level.LoadFarm();
    }
}
