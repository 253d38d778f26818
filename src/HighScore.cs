/*
 * Holds one score entry; the two-argument constructor stamps the current UTC time.
 */
using System;

[Serializable]
public class HighScore
{
	public string Name { get; set; }
	public int Amount { get; set; }
	public DateTime When { get; set; }

	public HighScore() {}

	public HighScore(string name, int amount)
	{
		Name = name;
		Amount = amount;
		When = DateTime.UtcNow;
	}
}
