/*
 * Summarises one room's Wi-Fi reading: its name, an optional signal strength and the available
 * speed as a Bandwidth.
 */
namespace RalnoVan.DraneTo.Shared.Models {
    using RalnoVan.DraneTo.Cloud.Models;

    public class RoomInfo
    {
        private string itsRoomName;
        private int? itsSignalStrength;
        private Bandwidth itsAvailableSpeed;

        #region Auto-Generated Properties

        public string ItsRoomName { get; set; }

        /// <summary>
        /// Nullable, so a room can have no signal reading.
        /// </summary>
        public int? ItsSignalStrength { get; set; }

        public Bandwidth ItsAvailableSpeed { get; set; }

        #endregion Auto-Generated Properties
    }
}
