/*
 * Tracks one rush order as it moves from Queued to Active and then to Fulfilled or Failed. Its
 * timers change only through the decrease methods. Satisfy adds delivered quantity and fulfills
 * the order once the total reaches QuantityRequired.
 */
using UnityEngine;

public class RushOrder
{
	private int quantityFulfilled;

	public RushOrder(string name, GanjaType ganjaType, Color iconColor, int quantity, int delay, int duration)
	{
		GanjaName = name;
		GanjaType = ganjaType;
		IconColor = iconColor;
		DelaySecondsRemaining = delay;
		QuantityRequired = quantity;
		SecondsRemaining = duration;
		Status = RushOrderStatus.Queued;
	}

	public string GanjaName { get; private set; }
	public GanjaType GanjaType { get; private set; }
	public Color IconColor { get; private set; }

	public int QuantityRequired { get; }
	public int DelaySecondsRemaining { get; private set; }
	public int SecondsRemaining { get; private set; }

	public RushOrderStatus Status { get; private set; }

	public GameObject Banner { get; set; }

	public void DecreaseDelayRemaining(int amount)
	{
		DelaySecondsRemaining -= amount;
	}

	public void DecreaseTimeRemaining(int amount)
	{
		SecondsRemaining -= amount;
	}

	/// <summary>
	/// The total grows across calls: with 3 required, Satisfy(2) leaves the order as it is, and a
	/// later Satisfy(1) reaches 3 and fulfills it. The current Status is not checked.
	/// </summary>
	public void Satisfy(int quantity)
	{
		quantityFulfilled += quantity;
		if (quantityFulfilled >= QuantityRequired)
		{
			Fulfill();
		}
	}

	public void Activate()
	{
		Status = RushOrderStatus.Active;
	}

	public void Fulfill()
	{
		Status = RushOrderStatus.Fulfilled;
	}

	public void Fail()
	{
		Status = RushOrderStatus.Failed;
	}
}
