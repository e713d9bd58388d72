namespace RalnoVan.DraneTo.Cloud.Models
{
    /// <summary>
    /// Kind of the site an audit is run on
    /// </summary>
    public enum SiteType
    {
        HOME,
        WORK,
        OTHER
    }
}
