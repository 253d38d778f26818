/*
 * Default OG Kush stats, used only when the config has no entry for it; the times are running
 * totals, so it dies 15 seconds in.
 */
using UnityEngine;

public class OgKush : Ganja
{
	public override GanjaType Type => GanjaType.OGKush;

	public override int CashValue { get; set; } = 2000;

	public override Color IconColor { get; set; } = new Color(.06274f, .90588f, .14901f);

	public override float SecondsUntilSeedling { get; set; } = 1.5f;

	public override float SecondsUntilAdult { get; set; } = 5.5f;

	public override float SecondsUntilDead { get; set; } = 15;
}
