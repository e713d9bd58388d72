using AppKit;
using RalnoVan.Infrastructure.Events;

namespace RalnoVan.Infrastructure.Mac
{
    /// <summary>
    /// The Mac infrastructure module: its parts (settings, token store) and the UI thread that
    /// SubscribeOnUIThread hands events to
    /// </summary>
    public static class MacInfrastructureModuleDefinition
    {
        public static void Initialize()
        {
            // BeginInvokeOnMainThread queues the handler on the main thread and returns without
            // waiting for it to run.
            EventAggregator.ItsUIDispatcher = NSApplication.SharedApplication.BeginInvokeOnMainThread;
        }
    }
}
