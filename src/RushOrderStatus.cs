/// <summary>
/// A rush order's state; Queued is the zero value and the default.
/// </summary>
public enum RushOrderStatus
{
	Queued,
	Active,
	Fulfilled,
	Failed,
}
