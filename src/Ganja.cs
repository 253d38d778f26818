using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class Ganja
{
	public abstract GanjaType Type { get; }
	public string Name => Type.GetName();
	public GrowthStage Stage { get; set; }
	public abstract int CashValue { get; set; }
	public bool IsFertilized { get; set; }
	public abstract Color IconColor { get; set; }
	public GameObject Prefab { get; set; }
	public abstract float SecondsUntilSeedling { get; set; }
	public abstract float SecondsUntilAdult { get; set; }
	public abstract float SecondsUntilDead { get; set; }

	/// <summary>
	/// Only unfertilized females between Mature and Dead inclusive can be harvested, which relies on
	/// the enum order of GrowthStage.
	/// </summary>
	public bool IsHarvestable => Sex == Sex.Female && !IsFertilized && Stage >= GrowthStage.Mature && Stage <= GrowthStage.Dead;
	public Sex Sex { get; set; } = Sex.None;
}
