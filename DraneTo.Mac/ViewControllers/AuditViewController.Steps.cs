using System;
using System.Threading.Tasks;
using RalnoVan.DraneTo.Cloud.Models;

namespace DraneTo.Mac
{
    public partial class AuditViewController
    {
        /// <summary>
        /// A new room needs a valid, unused name before Done is enabled
        /// </summary>
        private void OnCreateNewRoomNameChanged(object sender, EventArgs e)
        {
            // DoneCreateNewRoomPressed runs this same check again, so an enabled button alone does
            // not admit a name.
            ItsCreateRoomButtonEnable = ItsWifiConfigurationService.IsValidNameForNewRoom(_createNewRoomTextField.StringValue);
        }

        /// <summary>
        /// Counts the activities the site has chosen before a button adds or removes one
        /// </summary>
        private void UncheckAllNetworkActivitiesButtons()
        {
            // A missing activity set counts as zero. This runs before the clicked flag is applied,
            // so the count matches the service before the ±1 step.
            NumberOfChosenNetworkActivities = ItsWifiConfigurationService.ItsUserNetworkActivities?.ItsActivityLevels.Count ?? 0;
        }

        /// <summary>
        /// The site is known: its kept rooms fill the room list and its last audit is shown
        /// </summary>
        private void SetIsSiteInitializedStateFlag(bool siteInitializedFlag)
        {
            ItsIsSiteInitializedFlag = siteInitializedFlag;
            _itsRoomTypesDataSource.Clear();
            ItsWifiConfigurationService.ItsSiteRooms.ForEach(_itsRoomTypesDataSource.Add);
            // The old room may not be in the rebuilt list, so it is cleared. ReloadComboBoxData
            // then selects index 0 when the list is not empty.
            ItsSelectedRoom = null;
            _roomSelectionCombobox.DataSource = _itsRoomTypesDataSource;
            ReloadComboBoxData();
            StoreDataForLastAudit();
        }

        /// <summary>
        /// A home site must still be the cloud's home site before it is audited
        /// </summary>
        private async Task<bool> ValidateCurrentSiteAsync()
        {
            // Any other site type, including null, passes without the cloud lookup.
            return ItsSiteType != SiteType.HOME || await HasMatchedHomeSiteAsync();
        }

        /// <summary>
        /// Hands the check details of the scanning page to its bindings
        /// </summary>
        private void AssignScanningPageCheckInformation()
        {
            // These are the same objects made in InitializeListModels. Assigning them through the
            // exported setters raises the change notices the bindings need.
            ItsGatewayCheckDetails = _itsGatewayCheckDetails;
            ItsInternetCheckDetails = _itsInternetCheckDetails;
            ItsWebsitesCheckDetails = _itsWebsitesCheckDetails;
            ItsWifiSignalCheckDetails = _itsWifiSignalCheckDetails;
            ItsApCheckDetails = _itsApCheckDetails;
            ItsUploadCheckDetails = _itsUploadCheckDetails;
            ItsDownloadCheckDetails = _itsDownloadCheckDetails;
        }
    }
}
