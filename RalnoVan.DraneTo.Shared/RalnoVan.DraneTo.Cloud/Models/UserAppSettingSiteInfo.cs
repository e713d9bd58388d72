namespace RalnoVan.DraneTo.Cloud.Models
{
    /// <summary>
    /// A site the cloud knows for the signed-in team
    /// </summary>
    public class UserAppSettingSiteInfo
    {
        public long ItsSiteId { get; set; }

        public string ItsSiteName { get; set; }

        public SiteType ItsSiteType { get; set; }
    }
}
