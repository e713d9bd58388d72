using System.ComponentModel.Composition;

namespace RalnoVan.Infrastructure.Services
{
    /// <summary>
    /// The infrastructure's part by which the bootstrappers find this assembly for their catalogs
    /// </summary>
    [Export]
    public class QaService
    {
    }
}
