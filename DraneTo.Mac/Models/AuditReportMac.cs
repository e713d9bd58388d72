/*
 * Key-value-coding models registered with the Objective-C runtime so AppKit bindings can reach
 * their exported properties. AuditReportMac holds a site id, available and required bandwidth, and
 * a list of per-room infos. Each AuditRoomInfoModel holds a room name, a signal strength text and
 * an available speed.
 */
using Foundation;
using System.Collections.Generic;

namespace DraneTo.Mac.Models
{
    [Register("AuditRoomInfoModel")]
    public class AuditRoomInfoModel : NSObject
    {
        private string _itsRoomName;
        private string _itsSignalStrength;
        private BandwidthMac _itsAvailableSpeed;

        [Export("ItsRoomName")]
        public string ItsRoomName
        {
            get => _itsRoomName;
            set
            {
                // Only ItsRoomName calls WillChangeValue and DidChangeValue, so bound views are
                // told when it changes. The ItsSignalStrength and ItsAvailableSpeed setters make
                // no such calls.
                WillChangeValue(nameof(ItsRoomName));
                _itsRoomName = value;
                DidChangeValue(nameof(ItsRoomName));
            }
        }

        [Export("ItsSignalStrength")]
        public string ItsSignalStrength
        {
            get => _itsSignalStrength;
            set => _itsSignalStrength = value;
        }

        [Export("ItsAvailableSpeed")]
        public BandwidthMac ItsAvailableSpeed
        {
            get => _itsAvailableSpeed;
            set => _itsAvailableSpeed = value;
        }

        public AuditRoomInfoModel()
        {
        }
    }

    [Register("AuditReportMac")]
    public class AuditReportMac : NSObject
    {
        private long? _itsSiteId;
        private BandwidthMac _itsAvailableBandwidth;
        private BandwidthMac _itsRequiredBandwidth;
        private List<AuditRoomInfoModel> _itsRoomInfos;

        /// <summary>
        /// ItsSiteId and ItsRoomInfos carry no Export attribute, so they are reachable from C# only
        /// and not through bindings.
        /// </summary>
        public long? ItsSiteId
        {
            get => _itsSiteId;
            set => _itsSiteId = value;
        }

        [Export("ItsAvailableBandwidth")]
        public BandwidthMac ItsAvailableBandwidth
        {
            get => _itsAvailableBandwidth;
            set => _itsAvailableBandwidth = value;
        }

        [Export("ItsRequiredBandwidth")]
        public BandwidthMac ItsRequiredBandwidth
        {
            get => _itsRequiredBandwidth;
            set => _itsRequiredBandwidth = value;
        }

        public List<AuditRoomInfoModel> ItsRoomInfos
        {
            get => _itsRoomInfos;
            set => _itsRoomInfos = value;
        }

        public AuditReportMac()
        {
        }
    }
}
