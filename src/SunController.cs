using UnityEngine;

/// <summary>
/// Controls the sun (er, moon) that moves across the HUD.
/// </summary>
public class SunController : MonoBehaviour
{
    [SerializeField] GameObject SunPrefab;

    [SerializeField]
    Vector2 CenterOfRevolution = new Vector2(0, -1.5f);
    [SerializeField]
    Vector2 StartingPosition = new Vector2(-2.565f, -0.016f);

    const float TotalArc = 120f;

    GameObject sun;
    bool revolving;
    float dayDurationInSeconds;

    /// <summary>
    /// The moon is created when this is first enabled and kept after that.
    /// </summary>
    void OnEnable()
    {
        if (sun == null)
        {
            sun = Instantiate(SunPrefab, transform);
        }
    }

    void Update()
    {
        if (revolving)
        {
            Revolve();
        }
    }

    public void StartRevolution(int durationSeconds)
    {
        sun.transform.position = StartingPosition;
        dayDurationInSeconds = durationSeconds;
        revolving = true;
    }

    void Revolve()
    {
        // Sweeps 120 degrees over the day; in a 60-second day that is 2 degrees per second.
        var delta = TotalArc / dayDurationInSeconds * Time.deltaTime;
        sun.transform.Rotate(Vector3.forward, delta);
        // Spinning the sprite the opposite way while orbiting keeps it upright.
        sun.transform.RotateAround(CenterOfRevolution, Vector3.back, delta);
    }
}
