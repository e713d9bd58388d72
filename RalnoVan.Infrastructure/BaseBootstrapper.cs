using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

namespace RalnoVan.Infrastructure
{
    /// <summary>
    /// Composes the application's MEF parts: the catalog of its assemblies, the container, and the
    /// objects (such as the signed-in user's handler) that the parts import
    /// </summary>
    public abstract class BaseBootstrapper : IDisposable
    {
        #region Member Variables
        protected AggregateCatalog _aggregateCatalog;

        protected CompositionContainer _container;

        /// <summary>
        /// Exported as the same instance to every importer, under its runtime type.
        /// </summary>
        private readonly object itsUserInfoHandler;
        #endregion

        #region Constructor
        protected BaseBootstrapper(object userInfoHandler)
        {
            itsUserInfoHandler = userInfoHandler;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the catalog and the container
        /// </summary>
        public void Run()
        {
            // The catalog comes first, because ConfigureContainer builds the container over
            // _aggregateCatalog.
            ConfigureAggregateCatalog();
            ConfigureContainer();
        }

        /// <summary>
        /// Sets the imports of an object that MEF did not create (a window, a view controller)
        /// </summary>
        public void Satisfy(object part)
        {
            if (part != null)
            {
                // Imports are set once and not recomposed later; a null part is ignored.
                _container.SatisfyImportsOnce(AttributedModelServices.CreatePart(part));
            }
        }

        protected virtual void ConfigureAggregateCatalog()
        {
            // Empty here; overrides add their assemblies and must leave _aggregateCatalog set
            // before ConfigureContainer reads it.
            _aggregateCatalog = new AggregateCatalog();
        }

        /// <summary>
        /// Creates the container and exports the signed-in user's handler under its own type
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            // DisableSilentRejection makes a part with unmet imports throw rather than vanish;
            // IsThreadSafe allows resolving parts from several threads.
            _container = new CompositionContainer(_aggregateCatalog, CompositionOptions.DisableSilentRejection | CompositionOptions.IsThreadSafe);
            if (itsUserInfoHandler != null)
            {
                var batch = new CompositionBatch();
                // The contract name and the ExportTypeIdentity both come from the runtime type, so
                // only imports of that concrete type match, not its interfaces or base types.
                batch.AddExport(new Export(AttributedModelServices.GetContractName(itsUserInfoHandler.GetType()),
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "ExportTypeIdentity", AttributedModelServices.GetTypeIdentity(itsUserInfoHandler.GetType()) }
                    },
                    () => itsUserInfoHandler));
                _container.Compose(batch);
            }
        }

        public void Dispose()
        {
            // The container goes first, before the catalog it reads from.
            _container?.Dispose();
            _aggregateCatalog?.Dispose();
        }
        #endregion
    }
}
