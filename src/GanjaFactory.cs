using UnityEngine;

public class GanjaFactory : MonoBehaviour
{
	[SerializeField] private GameObject OGKushPrefab;
	[SerializeField] private GameObject PurpleHazePrefab;
	[SerializeField] private GameObject SourDieselPrefab;
	[SerializeField] private GameObject WhiteWidowPrefab;

	// omg, hack
	private static readonly Sex[] sexes = { Sex.Female, Sex.Female, Sex.Female, Sex.Male, Sex.Male };
	private static int usedSexes = 0;
	/// <summary>
	/// Static, so the first three plants of the whole session are female, not the first three per
	/// scene.
	/// </summary>
	private static int firstFemales = 3;

	private void Start()
	{
		// Only before the first round, so a round under way keeps its ratio.
		if (usedSexes == 0)
		{
			Shuffle(sexes);
		}
	}

	public Ganja Create(GanjaType ganjaType)
	{
		Ganja ganja = ganjaType switch
		{
			GanjaType.OGKush => new OgKush { Prefab = OGKushPrefab },
			GanjaType.PurpleHaze => new PurpleHaze { Prefab = PurpleHazePrefab },
			GanjaType.SourDiesel => new SourDiesel { Prefab = SourDieselPrefab },
			GanjaType.WhiteWidow => new WhiteWidow { Prefab = WhiteWidowPrefab },
			_ => null
		};
		// Config values override the subclass defaults; without a config the defaults stay.
		ApplyConfiguration(ganja, ganjaType);

		// series of males followed by equal number of females can combine to create runs of females for fairness
		// so, we'll aim to start players off with three females then shuffle the sex distribution array for all after
		if (firstFemales > 0)
		{
			ganja.Sex = Sex.Female;
			firstFemales--;
		}
		else
		{
			ganja.Sex = GetFairSex();
		}

		ganja.Stage = GrowthStage.Sprout;

		return ganja;
	}

	private static void ApplyConfiguration(Ganja ganja, GanjaType ganjaType)
	{
		Config.Ganja config = Managers.Config.GetGanjaConfig(ganjaType);
		if (config == null)
		{
			return;
		}

		ganja.CashValue = config.CashValue;
		ganja.SecondsUntilSeedling = config.SeedlingIn;
		// Config gives durations per stage, stored here as cumulative times; seedling 2, adult 3,
		// dead 8 gives 2, 5 and 13.
		ganja.SecondsUntilAdult = ganja.SecondsUntilSeedling + config.AdultIn;
		ganja.SecondsUntilDead = ganja.SecondsUntilAdult + config.DeadIn;
		ganja.IconColor = new Color(config.IconR, config.IconG, config.IconB);
	}

	private static Sex GetFairSex()
	{
		// Reshuffles only after all five entries are used, so every round keeps the 3:2 ratio.
		if (usedSexes >= sexes.Length)
		{
			Shuffle(sexes);
			usedSexes = 0;
		}

		return sexes[usedSexes++];
	}

	private static void Shuffle<T>(T[] array)
	{
		// Fisher–Yates shuffle: each position swaps with a random index at or below it.
		for (int i = array.Length - 1; i > 0; i--)
		{
			// Random.Range is exclusive of the upper bound for ints
			int j = Random.Range(0, i + 1);
			// swap
			(array[i], array[j]) = (array[j], array[i]);
		}
	}
}
