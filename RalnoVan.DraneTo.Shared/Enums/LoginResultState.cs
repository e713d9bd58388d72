/*
 * Outcome of a login attempt: not yet known, succeeded, or failed.
 */
namespace RalnoVan.DraneTo.Shared.Enums
{
	public enum LoginResultState
	{
		NotDetermined,
		Successful,
		Failed
	}
}
