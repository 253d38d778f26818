/// <summary>
/// A manager's start-up state; Initializing is the zero value and the default.
/// </summary>
public enum ManagerStatus
{
	Initializing,
	Started,
}
