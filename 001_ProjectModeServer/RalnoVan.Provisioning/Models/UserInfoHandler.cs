namespace RalnoVan.Provisioning.Models
{
    /// <summary>
    /// Holds the signed-in user
    /// </summary>
    public class UserInfoHandler
    {
    }
}
