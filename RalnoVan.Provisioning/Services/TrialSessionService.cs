using System.ComponentModel.Composition;

namespace RalnoVan.Provisioning.Services
{
    /// <summary>
    /// The trial session the app imports (it calls no member of it)
    /// </summary>
    [Export(typeof(ITrialSessionService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TrialSessionService : ITrialSessionService
    {
    }
}
