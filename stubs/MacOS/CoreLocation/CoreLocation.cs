// Stand-in for macOS CoreLocation (Xamarin.Mac binding): only what DraneTo calls.
// The authorization is the device file's "location" entry; a change of it raises AuthorizationChanged.
using System;
using System.Threading;
using MacOSStandIn;

namespace CoreLocation
{
    public enum CLAuthorizationStatus
    {
        NotDetermined = 0,
        Restricted = 1,
        Denied = 2,
        Authorized = 3,
        AuthorizedAlways = 3,
        AuthorizedWhenInUse = 4
    }

    public class CLAuthorizationChangedEventArgs : EventArgs
    {
        public CLAuthorizationChangedEventArgs (CLAuthorizationStatus status)
        {
            Status = status;
        }

        public CLAuthorizationStatus Status { get; }
    }

    public class CLLocationManager : IDisposable
    {
        const int POLL_INTERVAL_MS = 500;
        readonly Timer itsTimer;
        CLAuthorizationStatus itsLastStatus;

        public CLLocationManager ()
        {
            // The current status is only recorded here, so no event is raised at creation;
            // CoreLocation reports the authorization once when a manager is created.
            itsLastStatus = Status;
            // The event is raised on a timer thread, not on the thread that made the manager.
            itsTimer = new Timer (_ => Poll (), null, POLL_INTERVAL_MS, POLL_INTERVAL_MS);
        }

        /// <summary>Raised with the new status when the authorization changes.</summary>
        public event EventHandler<CLAuthorizationChangedEventArgs> AuthorizationChanged;

        public static CLAuthorizationStatus Status =>
            Enum.TryParse (DeviceFile.String (DeviceFile.Root, "location"), true, out CLAuthorizationStatus status) ? status : CLAuthorizationStatus.NotDetermined;

        void Poll ()
        {
            CLAuthorizationStatus status = Status;
            if (status == itsLastStatus)
                return;
            itsLastStatus = status;
            AuthorizationChanged?.Invoke (this, new CLAuthorizationChangedEventArgs (status));
        }

        public void Dispose () => itsTimer.Dispose ();
    }
}
