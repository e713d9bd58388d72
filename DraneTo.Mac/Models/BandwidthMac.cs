/*
 * A registered NSObject carrying upload and download speeds as text, exported for bindings. Its
 * setters make no WillChangeValue or DidChangeValue calls.
 */
using Foundation;

namespace DraneTo.Mac.Models
{
    [Register("BandwidthMac")]
    public class BandwidthMac : NSObject
    {
        private string _itsUploadSpeed;
        private string _itsDownloadSpeed;

        [Export("ItsUploadSpeed")]
        public string ItsUploadSpeed
        {
            get => _itsUploadSpeed;
            set => _itsUploadSpeed = value;
        }

        [Export("ItsDownloadSpeed")]
        public string ItsDownloadSpeed 
        {
            get => _itsDownloadSpeed;
            set => _itsDownloadSpeed = value;
        }

        public BandwidthMac()
        {
        }
    }
}
