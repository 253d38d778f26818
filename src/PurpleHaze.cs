/*
 * Default Purple Haze stats, used only when the config has no entry for it; the times are running
 * totals, so it dies 14 seconds in.
 */
using UnityEngine;

public class PurpleHaze : Ganja
{
	public override GanjaType Type => GanjaType.PurpleHaze;

	public override int CashValue { get; set; } = 2500;

	public override Color IconColor { get; set; } = new Color(.63921f, .20784f, .90588f);

	public override float SecondsUntilSeedling { get; set; } = 2;

	public override float SecondsUntilAdult { get; set; } = 5.5f;

	public override float SecondsUntilDead { get; set; } = 14;
}
