using System;

namespace ObroVik.OL
{
    /// <summary>
    /// Late-bound access to an Outlook item. With newReference the wrapper holds its own reference to
    /// the item; with releaseOnDispose it releases the reference it holds when disposed.
    /// </summary>
    internal abstract class ItemWrapper : IDisposable
    {
        private object item;
        private readonly bool releaseOnDispose;

        protected ItemWrapper(object item, bool newReference, bool releaseOnDispose)
        {
            this.item = newReference ? OutlookUtils.NewRefObj(item) : item;
            this.releaseOnDispose = releaseOnDispose;
        }

        internal bool Sent
        {
            get { return OutlookUtils.GetItemSent(this.item); }
        }

        public void Dispose()
        {
            if (this.releaseOnDispose)
                Globals.ReleaseComObject(this.item);
            this.item = null;
        }
    }

    internal sealed class MailItemWrapper : ItemWrapper
    {
        internal MailItemWrapper(object item, bool newReference, bool releaseOnDispose) : base(item, newReference, releaseOnDispose) { }
    }

    internal sealed class MeetingItemWrapper : ItemWrapper
    {
        internal MeetingItemWrapper(object item, bool newReference, bool releaseOnDispose) : base(item, newReference, releaseOnDispose) { }
    }

    internal sealed class SharingItemWrapper : ItemWrapper
    {
        internal SharingItemWrapper(object item, bool newReference, bool releaseOnDispose) : base(item, newReference, releaseOnDispose) { }
    }

    internal sealed class MobileItemWrapper : ItemWrapper
    {
        internal MobileItemWrapper(object item, bool newReference, bool releaseOnDispose) : base(item, newReference, releaseOnDispose) { }
    }
}
