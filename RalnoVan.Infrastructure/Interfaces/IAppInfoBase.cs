using System;

namespace RalnoVan.Infrastructure.Interfaces
{
    /// <summary>
    /// The application's version and copyright
    /// </summary>
    public interface IAppInfoBase
    {
        Version GetVersion();

        string GetCopyright();
    }
}
