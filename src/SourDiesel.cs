/*
 * Default Sour Diesel stats, used only when the config has no entry for it; the times are running
 * totals, so it dies 13 seconds in.
 */
using UnityEngine;

public class SourDiesel : Ganja
{
	public override GanjaType Type => GanjaType.SourDiesel;

	public override int CashValue { get; set; } = 2000;

	public override Color IconColor { get; set; } = new Color(1, .64705f, 0);

	public override float SecondsUntilSeedling { get; set; } = 2;

	public override float SecondsUntilAdult { get; set; } = 5;

	public override float SecondsUntilDead { get; set; } = 13;
}
