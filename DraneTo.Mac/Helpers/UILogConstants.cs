namespace DraneTo.Mac.Helpers
{
    /// <summary>
    /// Event labels and attribute names the screens send to the usage log
    /// </summary>
    public static class UILogConstants
    {
        /// <summary>
        /// Logged once when this machine is online by Ethernet with no Wi-Fi connection
        /// </summary>
        public const string ACTIVATE_ETHERNET_CONNECTION_EVENT = "activate_ethernet_connection";

        /// <summary>
        /// Attribute holding a description of the device's state
        /// </summary>
        public const string DEVICE_DETAILS = "device_details";

        /// <summary>
        /// Device details of <see cref="ACTIVATE_ETHERNET_CONNECTION_EVENT"/>
        /// </summary>
        public const string ACTIVATE_ETHERNET_CONNECTION_EVENT_MESSAGE = "Connected by Ethernet without Wi-Fi";
    }
}
