namespace RalnoVan.DraneTo.Shared.Models {
    using RalnoVan.DraneTo.Cloud.Models;
    using Newtonsoft.Json;

    /// <summary>
    /// Provides the JSON representation of the Wi-Fi connection stats.
    /// </summary>
    public class StatsJsonModel
    {
        /// <summary>
        /// Required.Always makes deserialization throw a JsonSerializationException when "ssid" is
        /// missing or null. Serializing a null SSID throws too.
        /// </summary>
        private string itsSsid;
        private string itsAccessPointName;
        /// <summary>
        /// The channel is a required int, so a missing "channel" throws. A value of 0 therefore
        /// means the payload really sent 0.
        /// </summary>
        private int itsChannel;
        /// <summary>
        /// The optional stats are nullable and ignore nulls: a null value is left out when writing,
        /// and an absent key leaves the property null when reading.
        /// </summary>
        private double? itsConnectedRate;
        private int? itsSignalQuality;
        private long? itsUploadedBytes;
        private long? itsDownloadedBytes;

        /// <summary>
        /// Gets or sets the SSID.
        /// </summary>
        /// <value>
        /// The SSID.
        /// </value>
        [JsonProperty("ssid", Required = Required.Always)]
        public string ItsSsid { get; set; }

        /// <summary>
        /// Gets or sets the name of the access point.
        /// </summary>
        /// <value>
        /// The name of the access point.
        /// </value>
        [JsonProperty("access_point", NullValueHandling = NullValueHandling.Ignore)]
        public string ItsAccessPointName { get; set; }

        /// <summary>
        /// Gets or sets the channel.
        /// </summary>
        /// <value>
        /// The channel.
        /// </value>
        [JsonProperty("channel", Required = Required.Always)]
        public int ItsChannel { get; set; }

        /// <summary>
        /// Gets or sets the connected rate.
        /// </summary>
        /// <value>
        /// The connected rate.
        /// </value>
        [JsonProperty("connected_rate", NullValueHandling = NullValueHandling.Ignore)]
        public double? ItsConnectedRate { get; set; }

        /// <summary>
        /// Gets or sets the signal quality.
        /// </summary>
        /// <value>
        /// The signal quality.
        /// </value>
        [JsonProperty("signal_quality", NullValueHandling = NullValueHandling.Ignore)]
        public int? ItsSignalQuality { get; set; }

        /// <summary>
        /// Gets or sets the uploaded bytes.
        /// </summary>
        /// <value>
        /// The uploaded bytes.
        /// </value>
        [JsonProperty("uploaded", NullValueHandling = NullValueHandling.Ignore)]
        public long? ItsUploadedBytes { get; set; }

        /// <summary>
        /// Gets or sets the downloaded bytes.
        /// </summary>
        /// <value>
        /// The downloaded bytes.
        /// </value>
        [JsonProperty("downloaded", NullValueHandling = NullValueHandling.Ignore)]
        public long? ItsDownloadedBytes { get; set; }
    }
}
