/*
 * Three-way requirement check result, allowing not applicable alongside yes/no.
 */
namespace RalnoVan.DraneTo.Shared.Enums
{
	public enum MeetsRequirement
	{
		NotApplicable,
		Yes,
		No
	}
}
