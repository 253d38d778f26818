/// <summary>
/// Member names are the input action maps' names (see Constants).
/// </summary>
public enum ActionMap
{
	Player,
	UI,
}
