/// <summary>
/// A manager that Managers starts in order and then polls until its status is Started.
/// </summary>
public interface IGameManager
{
	ManagerStatus Status { get; }

	void Start();
}
