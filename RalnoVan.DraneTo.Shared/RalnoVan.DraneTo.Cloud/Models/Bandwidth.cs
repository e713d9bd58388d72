namespace RalnoVan.DraneTo.Cloud.Models
{
    /// <summary>
    /// Upload and download speeds, in megabits per second
    /// </summary>
    public class Bandwidth
    {
        /// <summary>
        /// Null when unset. Enumerable.Sum skips nulls instead of treating them as zero.
        /// </summary>
        public double? ItsUploadSpeed { get; set; }

        public double? ItsDownloadSpeed { get; set; }
    }
}
