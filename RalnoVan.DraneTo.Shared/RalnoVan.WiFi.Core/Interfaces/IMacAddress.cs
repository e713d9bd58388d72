namespace RalnoVan.WiFi.Core.Interfaces
{
    /// <summary>
    /// A hardware (MAC) address
    /// </summary>
    public interface IMacAddress
    {
        /// <summary>
        /// MacAddress.ToString shows only the low six bytes of this value.
        /// </summary>
        ulong ItsUlongValue { get; }
    }
}
