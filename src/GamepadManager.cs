/*
 * Gives the game rumble feedback through one facade that forwards to a component added at start.
 * HasGamepad drives the motors of Gamepad.current, and NoGamepad ignores every call. The choice is
 * made once, from whether a gamepad is current when IGameManager.Start runs. Pulsing is a single
 * coroutine on HasGamepad that ends when a new StartPulsing replaces it, when StopPulsing is
 * called or when its deadline passes. Vibrate is a plain on-then-off timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class GamepadManager : MonoBehaviour, IGameManager
{
    private IGamepadManager gamepadManager;
    
    public ManagerStatus Status { get; private set; }
 
    void IGameManager.Start() 
    {
        Debug.Log("Gamepad Manager starting...");
        Status = ManagerStatus.Initializing;
        gamepadManager = Gamepad.current is null ? gameObject.AddComponent<NoGamepad>() : gameObject.AddComponent<HasGamepad>();
        Status = ManagerStatus.Started;
    }

    public void StartPulsing(float intensity, float duration)
    {
        gamepadManager.StartPulsing(intensity, duration);
    }

    public void StopPulsing()
    {
        gamepadManager.StopPulsing();
    }

    public void Vibrate(float intensity, float duration)
    {
        gamepadManager.Vibrate(intensity, duration);
    }
}

internal class HasGamepad : MonoBehaviour, IGamepadManager
{
    /// <summary>
    /// Cleared by StopPulsing, but PulseUntil tests it only at the top of each cycle, so a stop can
    /// lag by up to one cycle.
    /// </summary>
    private bool pulsing;
    /// <summary>
    /// The deadline of the one pulse running; a new pulse stops the one before it.
    /// </summary>
    private float stopPulsingTime;
    private Coroutine pulse;
    
    public void StartPulsing(float intensity, float duration) 
    {
        // Stopping the old coroutine skips its final motor-off, but the new coroutine sets motor
        // speeds right away.
        if (pulse != null)
        {
            StopCoroutine(pulse);
        }
        pulse = StartCoroutine(PulseUntil(intensity, duration));
    }

    public void StopPulsing()
    {
        pulsing = false;
    }

    private IEnumerator PulseUntil(float intensity, float duration)
    {
        pulsing = true;
        // Unscaled time keeps the pulse timing independent of Time.timeScale.
        stopPulsingTime = Time.unscaledTime + duration;

        // One cycle is 0.05 s on, 0.33 s off, 0.05 s on and 0.66 s off, 1.09 s in all. The
        // deadline is tested only at cycle start, so a duration of 2 runs cycles at 0 and 1.09 and
        // ends near 2.18 s.
        while (pulsing && Time.unscaledTime < stopPulsingTime)
        {
            Gamepad.current.SetMotorSpeeds(intensity, intensity);
            yield return new WaitForSecondsRealtime(0.05f);
            Gamepad.current.SetMotorSpeeds(0, 0);
            yield return new WaitForSecondsRealtime(0.33f);
            Gamepad.current.SetMotorSpeeds(intensity, intensity);
            yield return new WaitForSecondsRealtime(0.05f);
            Gamepad.current.SetMotorSpeeds(0, 0);
            yield return new WaitForSecondsRealtime(0.66f);
        }

        Gamepad.current.SetMotorSpeeds(0, 0);
    }    

    public void Vibrate(float intensity, float duration)
    {
        Gamepad.current.SetMotorSpeeds(intensity, intensity);
        // Each call schedules its own stop, independent of other Vibrate calls and of any running
        // pulse.
        StartCoroutine(StopVibratingAfter(duration));
    }

    private IEnumerator StopVibratingAfter(float duration)
    {
        yield return new WaitForSecondsRealtime(duration);
        Gamepad.current.SetMotorSpeeds(0, 0);
    }
}

/// <summary>
/// Empty bodies let callers use the facade without checking for a gamepad.
/// </summary>
internal class NoGamepad : MonoBehaviour, IGamepadManager
{
    public void StartPulsing(float intensity, float duration)
    {
    }

    public void StopPulsing()
    {
    }

    public void Vibrate(float intensity, float duration)
    {
    }
}
