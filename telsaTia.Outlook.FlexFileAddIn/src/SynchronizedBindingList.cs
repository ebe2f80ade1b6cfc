using System.ComponentModel;
using System.Threading;

namespace telsaTia.Outlook.FlexFileAddIn
{
    /// <summary>
    /// A <see cref="BindingList{T}"/> that raises its changes on the given <see cref="SynchronizationContext"/>,
    /// so a worker thread can add to a list bound to controls of the UI thread.
    /// </summary>
    public class SynchronizedBindingList<T> : BindingList<T>
    {
        private readonly SynchronizationContext _synchronizationContext;

        public SynchronizedBindingList(SynchronizationContext synchronizationContext)
        {
            _synchronizationContext = synchronizationContext;
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            if (SynchronizationContext.Current == _synchronizationContext)
                base.OnListChanged(e);
            else
                _synchronizationContext.Send(_ => base.OnListChanged(e), null);
        }
    }
}
