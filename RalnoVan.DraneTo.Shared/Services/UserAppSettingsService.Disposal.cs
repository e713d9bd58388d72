/*
 * Disposes the refresh timer so that no further reads start from its ticks.
 */
namespace RalnoVan.DraneTo.Shared.Services
{
    public partial class UserAppSettingsService
    {
        public void Dispose()
        {
            itsGetAppSettingsTimer?.Dispose();
        }
    }
}
