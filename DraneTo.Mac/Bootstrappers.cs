/*
 * Sets up composition for the Mac app. AuthenticationBootstrapper extends the base bootstrapper in
 * two ways: it registers one already-built authentication service instance in the container, and
 * it adds four assemblies to the aggregate catalog so their exports can be found.
 * PlusProductSelector is a separate extension on UserInfoHandler that picks which bootstrapper to
 * build for a user, and it builds none for an unauthenticated one.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;
using RalnoVan.Infrastructure;
using RalnoVan.Infrastructure.Mac;
using RalnoVan.Infrastructure.Services;
using RalnoVan.Provisioning.Models;
using RalnoVan.Provisioning.Services;
using RalnoVan.Provisioning.Mac.Services;
using RalnoVan.Infrastructure.Properties;

namespace DraneTo.Mac
{
    public class AuthenticationBootstrapper : BaseBootstrapper
    {
        /// <summary>
        /// Built by the caller and handed in, not created by the container.
        /// </summary>
        private readonly AuthenticationService<User> _authenticationService;

        public AuthenticationBootstrapper(AuthenticationService<User> authenticationService,
            UserInfoHandler userInfoHandler)
            : base(userInfoHandler)
        {
            _authenticationService = authenticationService;
        }

        protected override void ConfigureContainer()
        {
            // Base configuration runs first, then the given instance is added as an export, so
            // parts importing AuthenticationService<User> receive this object.
            base.ConfigureContainer();

            AttributedModelServices.ComposeExportedValue(_container, _authenticationService);
        }

        protected override void ConfigureAggregateCatalog()
        {
            base.ConfigureAggregateCatalog();

            // The executing assembly is this Mac app's own, so its exported parts, such as view
            // models, join the catalog.
            _aggregateCatalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));
            _aggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(AuthenticationService<>).Assembly));
            _aggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(QaService).Assembly));
            _aggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(MacInfrastructureModuleDefinition).Assembly));
        }
    }
    
    public static class PlusProductSelector
    {
        [CanBeNull]
        internal static BaseBootstrapper CreateBootstrapper(this UserInfoHandler userInfoHandler)
        {
            // Unauthenticated users get null, hence CanBeNull; callers must check before using the
            // result.
            if (!userInfoHandler.ItsUser.ItsAuthenticatedFlag)
                return null;

            return new DraneToBootstrapper(userInfoHandler);
        }
    }
}
