/*
 * Whether a login is idle or currently in progress.
 */
namespace RalnoVan.DraneTo.Shared.Enums
{
	public enum LoginState
	{
		Idle,
		InProgress
	}
}
