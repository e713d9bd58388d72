/*
 * Stores audit results in one JSON list file shared through a single instance. Writing appends
 * through the file's Update, and each read loads the whole list again, so nothing is cached here.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.DraneTo.Shared.Models;

namespace RalnoVan.DraneTo.Shared.Services
{
    /// <summary>
    /// Keeps the audit results in audits.json in the data folder
    /// </summary>
    [Export(typeof(IAuditSummaryService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AuditSummaryService : IAuditSummaryService
    {
        private readonly JsonListFile<AuditResult> itsFile = new JsonListFile<AuditResult>("audits.json");

        public void WriteAuditData(AuditResult auditResult)
        {
            // Null results are ignored rather than written.
            if (auditResult != null)
            {
                itsFile.Update(results => results.Add(auditResult));
            }
        }

        public List<AuditResult> GetAllAuditResults()
        {
            return itsFile.Read();
        }

        /// <summary>
        /// The newest result for the site, or null
        /// </summary>
        public AuditResult GetAuditResult(long? siteId)
        {
            // A null siteId matches results whose site id is null. The newest audit time wins,
            // equal times keep file order, and null comes back when nothing matches.
            return itsFile.Read().Where(result => result.ItsSiteId == siteId).OrderByDescending(result => result.ItsAuditDateTime).FirstOrDefault();
        }
    }
}
