namespace RalnoVan.DraneTo.Cloud.Models
{
    /// <summary>
    /// The cloud's answer about a team's subscription: its offering and whether it may create a home site
    /// </summary>
    public class TeamSubscription
    {
        public string ItsOffering { get; set; }

        public bool ItsCanCreateHomeSite { get; set; }
    }
}
