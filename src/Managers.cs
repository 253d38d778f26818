/*
 * Boots the game's manager components in a fixed order and reports when they are ready. Awake
 * publishes each component through a static property. A coroutine then fills any public
 * NetworkService property on each manager with one shared instance and calls Start in list order.
 * It then polls every frame until every Status is Started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(ConfigManager))]
[RequireComponent(typeof(AudioManager))]
[RequireComponent(typeof(LevelManager))]
[RequireComponent(typeof(PlayerManager))]
[RequireComponent(typeof(GamepadManager))]
[RequireComponent(typeof(DataManager))]
public class Managers : MonoBehaviour
{
	public static AudioManager Audio { get; private set; }
	public static LevelManager Level { get; private set; }
	public static PlayerManager Player { get; private set; }
	public static ConfigManager Config { get; private set; }
	public static GamepadManager Gamepad { get; private set; }
	public static DataManager Data { get; private set; }

	private List<IGameManager> startSequence;

	public static event Action<int, int> ManagersProgress;
	public static event Action AllManagersStarted;

	private void Awake()
	{
		// Keeps this object, and every manager on it, alive across scene loads.
		DontDestroyOnLoad(gameObject);

		Config = GetComponent<ConfigManager>();

		Audio = GetComponent<AudioManager>();
		Level = GetComponent<LevelManager>();
		Player = GetComponent<PlayerManager>();
		Gamepad = GetComponent<GamepadManager>();
		Data = GetComponent<DataManager>();
		startSequence = new List<IGameManager>
		{
			Config,
			Player,
			Audio,
			Level,
			Gamepad,
			Data,
		};

		StartCoroutine(StartManagers());
	}

	private IEnumerator StartManagers()
	{
		// carry the NetworkService instance over from scene to scene
		NetworkService networkService = new NetworkService();

		// start each manager, injecting the NetworkService instance to those who need it
		foreach (IGameManager manager in startSequence)
		{
			// Injection runs before Start, so a manager already holds the shared service when it
			// starts.
			manager.GetType().GetProperties()
				.Where(prop => prop.PropertyType == typeof(NetworkService)).ToList()
				.ForEach(prop => prop.SetValue(manager, networkService));

			manager.Start();
		}
		yield return null;

		// track the progress of each manager
		int numModules = startSequence.Count;
		int numReady = 0;

		// Reports 0 of N first, then fires again only when the ready count rises; with six
		// managers all ready at the first check, listeners get (0, 6) then (6, 6).
		ManagersProgress?.Invoke(numReady, numModules);

		while (numReady < numModules)
		{
			int previousCount = numReady;
			numReady = startSequence.Count(manager => manager.Status == ManagerStatus.Started);

			if (numReady > previousCount)
			{
				ManagersProgress?.Invoke(numReady, numModules);
			}
			yield return null;
		}

		// Raised once, after the loop sees every manager Started.
		AllManagersStarted?.Invoke();
	}
}
