/*
 * Holds the round's rush orders and advances each timer by one per UpdateRushOrderTimes call.
 * Active orders count down and update their banner or fail, and queued orders count down their
 * delay and activate with a whistle.
 */
using System.Collections.Generic;
using System.Linq;

public class RushOrders : IEnumerable<RushOrder>
{
	private readonly List<RushOrder> rushOrders = new List<RushOrder>();

	public void Clear()
	{
		rushOrders.Clear();
	}

	public void Add(RushOrder rushOrder)
	{
		rushOrders.Add(rushOrder);
	}

	public void UpdateRushOrderTimes()
	{
		// Active orders tick before queued ones, so an order activated in this call loses its
		// first second on the next call.
		UpdateRemainingTimes();

		UpdateQueueTimes();
	}

	private void UpdateQueueTimes()
	{
		foreach (RushOrder rushOrder in rushOrders.Where(x => x.Status == RushOrderStatus.Queued))
		{
			rushOrder.DecreaseDelayRemaining(1);

			if (rushOrder.DelaySecondsRemaining <= 0)
			{
				ActivateOrder(rushOrder);
			}
		}
	}

	private void UpdateRemainingTimes()
	{
		foreach (RushOrder rushOrder in rushOrders.Where(x => x.Status == RushOrderStatus.Active))
		{
			// Every active order needs a Banner with a RushOrderBanner child by this point. For
			// example, a duration of 3 shows 2, then 1, and fails on the third call.
			rushOrder.DecreaseTimeRemaining(1);
			var rushOrderInfo = rushOrder.Banner.GetComponentInChildren<RushOrderBanner>();

			if (rushOrder.SecondsRemaining > 0)
			{
				rushOrderInfo.SetSecondsRemaining(rushOrder.SecondsRemaining);
			}
			else
			{
				FailOrder(rushOrder, rushOrderInfo);
			}
		}
	}

	private static void ActivateOrder(RushOrder rushOrder)
	{
		rushOrder.Activate();
		Managers.Audio.PlaySound(Sound.Whistle);
	}

	private static void FailOrder(RushOrder rushOrder, RushOrderBanner rushOrderInfo)
	{
		rushOrder.Fail();
		rushOrderInfo.SetFailedText(rushOrder);
		Managers.Audio.PlaySound(Sound.Fail);
	}

	public IEnumerator<RushOrder> GetEnumerator()
	{
		return rushOrders.GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return rushOrders.GetEnumerator();
	}
}
