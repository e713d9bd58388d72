namespace DraneTo.Mac
{
	public partial class StatsViewController
	{
		/// <summary>
		/// Shows what is known at start: the connection (as SetWifiProperties does), the last audit of the site, the site type
		/// </summary>
		void LoadInitialState()
		{
			SetWifiProperties();
			// With no connected BSSID the channel is 0, which ItsConnectedBand shows as Unknown.
			ItsChannel = itsWiFiConnectionService?.ItsConnectedBssid?.ItsChannel ?? 0;
			ItsIsDraneToSubscriberFlag = itsWiFiAuditService.ItsIsWelteniaSubscriberFlag;
			ItsSiteType = itsWiFiAuditService.ItsSiteType;
			// A site counts as initialized once it has an id.
			ItsIsSiteInitializedFlag = itsWiFiAuditService.ItsSiteId != null;
			OnLastAuditResultUpdatedEvent(itsAuditSummaryService.GetAuditResult(itsWiFiAuditService.ItsSiteId));
		}
	}
}
