using RalnoVan.Infrastructure.Events;
using RalnoVan.Networking.Interfaces;
using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.WiFiScanner.Mac.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;

namespace RalnoVan.WiFiScanner.Mac.Services
{
    [Export]
    public class NetworkUsageServiceMac
    {
        public const double BYTES_PER_MEGABIT = 125000;
        private readonly IEventAggregator itsEventAggregator;
        private Thread itsBackgroundOperationThread;
        private NetworkUsageBytes itsAddedUsageBytes;
        private DateTime itsPreviousTimeMark;
        private List<InterfaceStats> itsPreviousInterfaceStats;
        private InterfaceStats itsPreviousVirtualInterfaceStats;
        private List<NetworkInterfaceDetails> itsPreviousNetworkInterfaceStats;
        private object itsLock;
        private ICommandExcecuteService itsCommandExcecuteService;

        public NetworkInterfaceType ItsNetworkInterfaceType
        {
            get;
        }
    }
}
