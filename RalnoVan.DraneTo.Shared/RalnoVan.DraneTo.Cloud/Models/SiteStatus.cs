namespace RalnoVan.DraneTo.Cloud.Models
{
    /// <summary>
    /// Reachability of one site (the internet or a common website)
    /// </summary>
    public class SiteStatus
    {
        public string ItsUrl { get; set; }

        public bool ItsSiteReachableFlag { get; set; }
    }
}
