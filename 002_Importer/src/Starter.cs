/*
 * Sets up an Autofac container once, when constructed, registering the import controller and the
 * common module, then hands out import controllers resolved from that container.
 */
using Autofac;
using TeamView.Common;

namespace Importer
{
    internal sealed class Starter
    {
        private IContainer mContainer;

        #region Constructors and Destructors

        public Starter()
        {
            var lBuilder = new ContainerBuilder();

            lBuilder.RegisterType<JIRAImportController>();
            lBuilder.RegisterModule<CommonModule>();

            // The built container is kept so that every later Resolve call uses these same
            // registrations.
            mContainer = lBuilder.Build();
        }

        #endregion

        public JIRAImportController BuildJIRAImportController()
        {
            return mContainer.Resolve<JIRAImportController>();
        }
    }
}
