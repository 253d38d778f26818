/*
 * Default White Widow stats, used only when the config has no entry for it; the times are running
 * totals, so it dies 12 seconds in.
 */
using UnityEngine;

public class WhiteWidow : Ganja
{
	public override GanjaType Type => GanjaType.WhiteWidow;

	public override int CashValue { get; set; } = 2200;

	public override Color IconColor { get; set; } = new Color(1, 1, 1);

	public override float SecondsUntilSeedling { get; set; } = 2.5f;

	public override float SecondsUntilAdult { get; set; } = 5;

	public override float SecondsUntilDead { get; set; } = 12;
}
