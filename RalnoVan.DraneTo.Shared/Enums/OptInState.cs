/*
 * Opt-in outcomes, with numeric values pinned explicitly from zero to three.
 */
namespace RalnoVan.DraneTo.Shared.Enums
{
	public enum OptInState
	{
		ForceOptIn = 0,
		ChoseOptIn = 1,
		ChoseOptOut = 2,
		NeverAsked = 3
	}
}
