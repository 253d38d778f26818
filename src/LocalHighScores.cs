/*
 * Keeps a local top-ten table in a JSON file in the given folder; saving merges the player's
 * savings into it, and loading returns null when no file exists.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class LocalHighScores
{
	public HighScore[] Scores { get; set; } = new HighScore[0];

	public static void SaveHighScores(string path)
	{
		string filePath = Path.Combine(path, "ganja-farmer-high-scores.json");

		if (!File.Exists(filePath))
		{
			// An empty file deserializes to null, which falls back to an empty table.
			File.Create(filePath).Dispose();
		}

		LocalHighScores localHighScores = JsonConvert.DeserializeObject<LocalHighScores>(File.ReadAllText(filePath)) ?? new LocalHighScores();

		// load/merge/save...
		HighScore[] scores = localHighScores.Scores;
		HighScore[] allScores = scores.Concat(new HighScore[] { new HighScore(Settings.PlayerInitials, Managers.Player.Savings) }).ToArray();
		// The sort is stable and the new entry is last, so ten stored 500s and a new 500 drop the
		// new one.
		HighScore[] highest10 = allScores.OrderByDescending(x => x.Amount).Take(10).ToArray();

		LocalHighScores newLocalHighScores = new LocalHighScores { Scores = highest10 };

		string json = JsonConvert.SerializeObject(newLocalHighScores);
		File.WriteAllText(filePath, json);
	}

	public static LocalHighScores LoadHighScores(string path)
	{
		string filePath = Path.Combine(path, "ganja-farmer-high-scores.json");

		if (!File.Exists(filePath))
		{
			return null;
		}

		return JsonConvert.DeserializeObject<LocalHighScores>(File.ReadAllText(filePath));
	}
}
