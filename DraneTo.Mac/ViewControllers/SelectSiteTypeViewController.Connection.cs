namespace DraneTo.Mac
{
    public partial class SelectSiteTypeViewController
    {
        /// <summary>
        /// The connected network changed: the chosen type was for the site left, so it is chosen again
        /// </summary>
        private void WiFiConnectionChanged(bool isConnected)
        {
            // This runs on connect and disconnect alike; the flag is not read.
            ItsSiteType = null;
        }
    }
}
