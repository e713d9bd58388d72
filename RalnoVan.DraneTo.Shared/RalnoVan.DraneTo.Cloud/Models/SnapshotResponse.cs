namespace RalnoVan.DraneTo.Cloud.Models
{
    /// <summary>
    /// The cloud's answer to a snapshot: the issues it found and where to see the site visit
    /// </summary>
    public class SnapshotResponse
    {
        public int ItsIssuesDetected { get; set; }

        public string ItsSiteVisitUrl { get; set; }
    }
}
