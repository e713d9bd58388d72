/*
 * Identifies one room of a site by id and name, with a flag for whether it has been scanned.
 */
namespace RalnoVan.DraneTo.Shared.Models {
    public class Room
    {
        private long itsRoomId;
        private string itsRoomName;

        #region Auto-Generated Properties

        public long ItsRoomId { get; set; }

        public string ItsRoomName { get; set; }

        public bool ItsHasBeenScannedFlag { get; set; }

        #endregion Auto-Generated Properties
    }
}
