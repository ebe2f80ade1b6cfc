using System;

namespace ObroVik.OL
{
    /// <summary>
    /// The sink the manager advises on its add-in module's connection point (ConnectAddinModuleEvents);
    /// it keeps the manager it reports to until disposed.
    /// </summary>
    internal sealed class AddinEvents : IDisposable
    {
        private SelveRenFormsManager formsManager;

        internal AddinEvents(SelveRenFormsManager formsManager)
        {
            this.formsManager = formsManager;
        }

        public void Dispose()
        {
            this.formsManager = null;
        }
    }
}
