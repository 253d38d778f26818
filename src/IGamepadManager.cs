/// <summary>
/// Gamepad rumble: pulsing that runs until StopPulsing is called, or a single timed vibration.
/// </summary>
public interface IGamepadManager
{
	void StartPulsing(float intensity, float duration);

	void StopPulsing();

	void Vibrate(float intensity, float duration);
}
