using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Holds input maps, cash and savings; cash is spent during a day and savings accumulate across
/// days.
/// </summary>
public class PlayerManager : MonoBehaviour, IGameManager
{
	private readonly Dictionary<string, InputActionMap> inputActionMaps = new Dictionary<string, InputActionMap>();
	private int cash;
	private int savings;

	public ManagerStatus Status { get; private set; }

	public event Action CashChanged;
	public static event Action<InputActionMap> ActionMapChanged;

	// the UI design is based on a full-screen 1080p canvas, but the screen resolution may be larger/smaller
	// UIScale determines the scale necessary for UI elements at the time the value is requested
	public float UIScale
	{
		get
		{
			// Uses the monitor resolution, not the window size, so a windowed game scales to the
			// display height.
			int height = Screen.currentResolution.height;

			// For example a 1440-pixel display gives 1.5 and a 900-pixel display gives 0.75.
			return height switch
			{
				< 1080 => 0.75f,
				< 1440 => 1.0f,
				< 2160 => 1.5f,
				_ => 2.0f
			};
		}
	}

	public bool Paused
	{
		set
		{
			Debug.Log(value ? "Paused" : "Unpaused");
			// A time scale of zero freezes anything driven by scaled time, including coroutines
			// waiting on scaled seconds.
			Time.timeScale = value ? 0 : 1;
		}
	}

	void IGameManager.Start()
	{
		Debug.Log("Player Manager starting...");

		Status = ManagerStatus.Initializing;

		Status = ManagerStatus.Started;
	}

	public void InitializeInput(UnityEngine.InputSystem.PlayerInput playerInput)
	{
		// Maps are cached only on the first call; later PlayerInput instances reuse the first
		// ones.
		if (inputActionMaps.Count == 0)
		{
			inputActionMaps.Add(Constants.PlayerActionMap, playerInput.actions.FindActionMap(Constants.PlayerActionMap));
			inputActionMaps.Add(Constants.UIActionMap, playerInput.actions.FindActionMap(Constants.UIActionMap));
		}

		EnableActionMap(ActionMap.UI);
	}

	public void EnableActionMap(ActionMap actionMap)
	{
		// The enum name must match a key, so ActionMap members must be spelled like the map names
		// in Constants.
		InputActionMap actionMapToEnable = inputActionMaps[actionMap.ToString()];

		// Returning early avoids raising ActionMapChanged when nothing changes.
		if (actionMapToEnable.enabled)
		{
			return;
		}

		// disable them all because the helper disable methods are being finicky
		foreach (string key in inputActionMaps.Keys)
		{
			inputActionMaps[key].Disable();
		}

		// Listeners are told before the new map is enabled, while every map is still disabled.
		ActionMapChanged?.Invoke(actionMapToEnable);

		Debug.Log("Using '" + actionMapToEnable.name + "' input action map");

		actionMapToEnable.Enable();
	}

	public int Cash => cash;
	public int Savings => savings;

	/// <summary>
	/// AddCash and RemoveCash do not raise CashChanged; callers must raise it themselves when the
	/// display should update.
	/// </summary>
	public void AddCash(int amount)
	{
		cash += amount;
	}

	public void RemoveCash(int amount)
	{
		cash -= amount;
	}

	// a workaround to avoid actually triggering the cash counter when un/selecting a ganja card...
	public void InvokeCashChanged()
	{
		CashChanged?.Invoke();
	}

	public void SetCash(int amount)
	{
		cash = amount;
		InvokeCashChanged();
	}

	public void AddCashToSavings()
	{
		// Adds the current cash to savings without clearing cash.
		savings += Cash;
	}

	public bool HasSufficientSavingsForHighScore()
	{
		if (Savings <= 0)
		{
			return false;
		}

		// With a full list of ten, savings must strictly beat the lowest entry; a tie does not
		// qualify.
		if (Managers.Data.GlobalHighScores.Count >= 10)
		{
			return Managers.Player.Savings > Managers.Data.GlobalHighScores.Min(x => x.Amount);
		}

		return true;
	}
}
