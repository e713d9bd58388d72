using System.Collections.Generic;
using RalnoVan.DraneTo.Shared.Models;

namespace RalnoVan.DraneTo.Shared.Interfaces
{
    /// <summary>
    /// Keeps the site maps of this machine across restarts
    /// </summary>
    public interface ISiteMapService
    {
        long GetNewSiteId();

        void WriteSiteMap(SiteMap siteMap);

        /// <summary>
        /// Every site map kept on this machine, as WriteSiteMap stored them.
        /// </summary>
        List<SiteMap> ReadSiteMaps();
    }
}
