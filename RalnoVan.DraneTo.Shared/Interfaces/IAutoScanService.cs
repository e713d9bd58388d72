/*
 * Declares a callback receiving a network check activity, and a scan service with subscribe,
 * unsubscribe and a subscriber flag.
 */
namespace RalnoVan.DraneTo.Shared.Interfaces
{
    public delegate void AuditServiceCallback(Enums.NetworkCheckActivity activity);

    public interface IAutoScanService
    {
        void Subscribe();
        void Unsubscribe();
        bool ItsIsSignifiSubscriberFlag { get; set; }
    }
}
