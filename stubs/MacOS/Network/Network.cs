// Stand-in for macOS Network framework (Xamarin.Mac binding): only what DraneTo calls.
// The path status is the device file's "networkPath" entry; a change of it reaches the snapshot handler.
using System;
using System.Threading;
using MacOSStandIn;

namespace Network
{
    public enum NWPathStatus
    {
        Invalid = 0,
        Satisfied = 1,
        Unsatisfied = 2,
        Satisfiable = 3
    }

    public class NWPath
    {
        internal NWPath (NWPathStatus status)
        {
            Status = status;
        }

        public NWPathStatus Status { get; }
    }

    public class NWPathMonitor : IDisposable
    {
        const int POLL_INTERVAL_MS = 500;
        Action<NWPath> itsHandler;
        Timer itsTimer;
        NWPathStatus? itsLastStatus;

        static NWPathStatus CurrentStatus =>
            Enum.TryParse (DeviceFile.String (DeviceFile.Root, "networkPath"), true, out NWPathStatus status) ? status : NWPathStatus.Unsatisfied;

        public void SetUpdatedSnapshotHandler (Action<NWPath> handler) => itsHandler = handler;

        /// <summary>Starts watching: the handler gets the current path at once and each change after.</summary>
        public void Start ()
        {
            itsTimer = new Timer (_ => Poll (), null, 0, POLL_INTERVAL_MS);
        }

        void Poll ()
        {
            NWPathStatus status = CurrentStatus;
            if (status == itsLastStatus)
                return;
            itsLastStatus = status;
            itsHandler?.Invoke (new NWPath (status));
        }

        public void Cancel () => itsTimer?.Dispose ();

        public void Dispose () => Cancel ();
    }
}
