namespace RalnoVan.WiFiScanner.Mac.Models
{
    public class NetworkUsageBytes
    {
        private long itsPreviousUploadBytes;
        private long itsPreviousDownloadBytes;

        public long ItsUploadBytes
        {
            get;
            private set;
        }

        public long ItsDownloadBytes
        {
            get;
            private set;
        }

        /// <summary>
        /// Takes new totals of the counters: the bytes become what was added since the last totals
        /// (none at the first reading, or when the counters were reset)
        /// </summary>
        public void Add(long totalUploadBytes, long totalDownloadBytes)
        {
            // Example: previous total 1,000 and new total 1,500 give 500; a new total of 200 (a
            // reset) gives 0. A previous total of 0 counts as no earlier reading, so that call
            // also gives 0.
            ItsUploadBytes = itsPreviousUploadBytes > 0 && totalUploadBytes >= itsPreviousUploadBytes ? totalUploadBytes - itsPreviousUploadBytes : 0;
            ItsDownloadBytes = itsPreviousDownloadBytes > 0 && totalDownloadBytes >= itsPreviousDownloadBytes ? totalDownloadBytes - itsPreviousDownloadBytes : 0;
            itsPreviousUploadBytes = totalUploadBytes;
            itsPreviousDownloadBytes = totalDownloadBytes;
        }
    }
}
