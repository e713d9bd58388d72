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
    }
}
