using System.Collections.Generic;

/// <summary>
/// The shape of Resources/game-config.json.
/// </summary>
public static class Config
{
	public class Root
	{
		public List<Ganja> Ganjas { get; set; }
		public List<Level> Levels { get; set; }
	}

	/// <summary>
	/// Stage times are each stage's own duration in seconds; GanjaFactory adds them up.
	/// </summary>
	public class Ganja
	{
		public GanjaType GanjaType { get; set; }
		public int CashValue { get; set; }
		public float SeedlingIn { get; set; }
		public float AdultIn { get; set; }
		public float DeadIn { get; set; }
		public float IconR { get; set; }
		public float IconG { get; set; }
		public float IconB { get; set; }
	}

	/// <summary>
	/// Cops and Deer are the seconds of the day they come at, and null on a day without them.
	/// </summary>
	public class Level
	{
		public int Number { get; set; }
		public int Duration { get; set; }
		public int CashGoal { get; set; }
		public List<GanjaType> AvailableGanja { get; set; }
		public List<RushOrder> RushOrders { get; set; }
		public List<int> Cops { get; set; }
		public List<int> Deer { get; set; }
	}

	public class RushOrder
	{
		public GanjaType GanjaType { get; set; }
		public int Quantity { get; set; }
		public int Delay { get; set; }
		public int Duration { get; set; }
	}
}
