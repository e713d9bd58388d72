/*
 * Passes the user's anonymous-statistics choice to the analytics logger by setting its send flag,
 * which LogAsync checks on every call; it keeps no state of its own.
 */
using System.ComponentModel.Composition;

namespace RalnoVan.UnilyticsLogger.Services
{
    /// <summary>
    /// Makes the analytics logger follow the user's anonymous-statistics choice
    /// </summary>
    [Export]
    public class OptInStateSynchronizer
    {
        private readonly UnilyticsLoggerService itsUnilyticsLogger;

        [ImportingConstructor]
        public OptInStateSynchronizer(UnilyticsLoggerService unilyticsLogger)
        {
            itsUnilyticsLogger = unilyticsLogger;
        }

        public void Sync(bool isOptedIn)
        {
            itsUnilyticsLogger.ItsSendEventsFlag = isOptedIn;
        }
    }
}
