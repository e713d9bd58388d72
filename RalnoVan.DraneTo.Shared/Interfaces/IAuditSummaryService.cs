/*
 * Contract for storing audit results and reading back all of them, or one by optional site id.
 */
using RalnoVan.DraneTo.Shared.Models;
using System.Collections.Generic;

namespace RalnoVan.DraneTo.Shared.Interfaces
{
    public interface IAuditSummaryService
    {
        void WriteAuditData(AuditResult auditResult);
        List<AuditResult> GetAllAuditResults();
        AuditResult GetAuditResult(long? siteId);
    }
}
