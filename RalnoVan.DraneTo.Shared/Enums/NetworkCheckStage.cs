/*
 * Stages of a network audit, from start through rooms and scanning to completion.
 */
namespace RalnoVan.DraneTo.Shared.Enums
{
	public enum NetworkCheckStage
	{
		AuditNotStarted,
		ChooseNetworkActivities,
		AddRoom,
		SelectRoom,
		CheckNetwork,
		ScanComplete,
		AuditComplete,
		NoWiFi,
		Welcome
	}
}
