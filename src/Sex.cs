/// <summary>
/// Females sort last.
/// </summary>
public enum Sex
{
	None,
	Male,
	Female,
}
