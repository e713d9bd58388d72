/*
 * Extends the base bootstrapper for the signed-in app. It adds this Mac app's assembly, and the
 * assemblies that hold the types named in ConfigureAggregateCatalog, to the MEF catalog. Once the
 * base has configured the container, it initialises the Mac infrastructure.
 */
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using RalnoVan.DraneTo.Shared.Models;
using RalnoVan.Infrastructure;
using RalnoVan.Infrastructure.Mac;
using RalnoVan.Infrastructure.Services;
using RalnoVan.Provisioning.Models;
using RalnoVan.Provisioning.Services;
using RalnoVan.WiFiScanner.Mac.Services;

namespace DraneTo.Mac
{
    /// <summary>
    /// Composes the signed-in application: the app, the shared services, the Mac scanner and the infrastructure
    /// </summary>
    public class DraneToBootstrapper : BaseBootstrapper
    {
        /// <summary>
        /// The handler goes straight to the base class; nothing else is kept here.
        /// </summary>
        public DraneToBootstrapper(UserInfoHandler userInfoHandler) : base(userInfoHandler)
        {
        }

        protected override void ConfigureAggregateCatalog()
        {
            // The base catalogs come first, and the assemblies below join the same
            // _aggregateCatalog, so exports from any of them can satisfy imports such as those of
            // RouterViewController and LoginViewModel.
            base.ConfigureAggregateCatalog();

            // The executing assembly is this Mac app, so its own exported parts, for example
            // LoginViewModel, join the catalog.
            _aggregateCatalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));
            _aggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(AuthenticationService<>).Assembly));
            _aggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(QaService).Assembly));
            _aggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(MacInfrastructureModuleDefinition).Assembly));
            _aggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(AuditResult).Assembly));
            _aggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(NetworkAdaptersProvider).Assembly));
        }

        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();
            // Runs after base.ConfigureContainer, so the Mac infrastructure initialises against a
            // container that is already configured.
            MacInfrastructureModuleDefinition.Initialize();
        }
    }
}
