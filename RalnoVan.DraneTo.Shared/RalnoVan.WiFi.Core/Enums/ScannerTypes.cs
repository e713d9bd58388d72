namespace RalnoVan.WiFi.Core.Enums
{
    /// <summary>
    /// The platform scanner a scan runs through
    /// </summary>
    public enum ScannerTypes
    {
        /// <summary>
        /// The only member, so it is also the default value.
        /// </summary>
        CoreWlan
    }
}
