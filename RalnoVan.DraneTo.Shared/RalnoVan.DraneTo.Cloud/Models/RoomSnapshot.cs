namespace RalnoVan.DraneTo.Cloud.Models
{
    /// <summary>
    /// The measurements of one audit taken in one room
    /// </summary>
    public class RoomSnapshot
    {
        public string ItsRoomName { get; set; }
    }
}
