/// <summary>
/// What the farmer does; None, the zero value, means no action.
/// </summary>
public enum FarmerAction
{
	None,
	Plant,
	Cut,
	Harvest,
	Bribe,
	Shoo,
}
