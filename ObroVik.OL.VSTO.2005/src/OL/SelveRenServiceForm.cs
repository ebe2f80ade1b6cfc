/*
 * Holds an Outlook-hosted form type, several small disposable event-argument types and a typed
 * collection of form items. SelveRenServiceForm takes an optional SelveRenFormsManager, whose
 * Outlook version and visual style set the form's host version and style and choose the
 * container-pane variant that CreateObdelixObjectInstances builds. Its Hide detaches the form only
 * when no other layout still needs it. The event-argument types carry window-message parameters or
 * key state plus a settable filter action. SelveRenFormsCollection keeps each item once, points
 * every inserted item back at itself, and makes items drop their forms when removed or cleared.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ObroVik.Extensions;

namespace ObroVik.OL
{
    internal class SelveRenServiceForm : OBDELIXForm
    {
        /// <summary>
        /// Null when the form is built without a manager; the constructor and OSCConnected test for
        /// that before reading it.
        /// </summary>
        private SelveRenFormsManager formsManager = null;
        public SelveRenServiceForm(SelveRenFormsManager manager)
        {
            using (LogIndent indent=new LogIndent("SelveRenServiceForm"))
            {
                fIsClientLayout = true;
                formsManager = manager;
                if (formsManager != null)
                {
                    // The manager's Outlook version enum is passed as its integer value.
                    SetHostVersion((int)formsManager.OutlookVersion);
                    // Only Office2007Plus changes the style; any other manager style leaves the
                    // base default in place.
                    if (formsManager.VisualStyle == SelveRenVisualStyle.Office2007Plus)
                        visualStyle = ObdelixVisualStyle.Office2007Plus;
                }
                // Set whether or not a manager was given; OffsetFormPosition acts only on this
                // Client layout.
                this.fObdelixLayout = OBDELIXWindowLayout.Client;
            }
        }

        #region override funcs

        internal override void CreateObdelixObjectInstances()
        {
            fFormRegion = new ObdelixFormRegion(this);
            fAppWindow = new ObdelixAppWindow(this);
            fContainer = new ObdelixContainer(this);

            // formsManager must be non-null here, because it is read without a check.
            OBDELIXOutlookVersion ver=formsManager.OutlookVersion;
            // The tests run newest first: any version at or above v2016 gets the 2016 pane,
            // exactly v2013 gets the 2013 pane, and every other version falls through to the
            // generic pane.
            fContainerPane = ((int)ver >= (int)OBDELIXOutlookVersion.v2016) ? (ObdelixContainerPane)new ObdelixContainerPaneOL2016(this.fContainer) :
                (ver == OBDELIXOutlookVersion.v2013) ? (ObdelixContainerPane)new ObdelixContainerPaneOL2013(this.fContainer) : 
                (ObdelixContainerPane)new ObdelixContainerPaneOL(fContainer);
        }

        internal override void OffsetFormPosition(OBDELIXWindowLayout layout)
        {
            // Applies only when HostVersion is 11, the host is an inspector, the item type is not
            // 13 and the layout is Client.
            if (HostVersion == 11)
            {
                if (IsInspector() && fItemType != 13)
                {
                    // Let's have the form show 1 pixel below the ruler
                    if (this.ObdelixLayout == OBDELIXWindowLayout.Client)
                    {
                        // The form and app window move up one pixel while the app window grows by
                        // one, so its bottom edge stays put: y 100 and cy 50 become y 99 and cy
                        // 51, still ending at 150.
                        this.ScreenPos.y -= 1;
                        this.AppWindow.ScreenPos.y -= 1;
                        this.AppWindow.ScreenPos.cy += 1;
                    }
                }
            }
        }

        /// <summary>
        /// The body is empty, so calling this draws nothing for this form.
        /// </summary>
        internal override void DrawBorder()
        {
        }

        internal override bool OSCConnected
        {
            get
            {
                // Reports false when the form has no manager.
                return formsManager != null ? formsManager.SocialConnectorAddinConnected : false;
            }
        }

        internal override bool ObdelixLockWindowUpdate(IntPtr HwndLock)
        {
            // Host versions below 14 call the Windows lock; 14 and above skip it and report
            // success.
            return this.HostVersion < 14 ? WindowsAPI.APILockWindowUpdate(HwndLock) : true;
        }
        public override void Hide()
        {
            using (var vv=new LogIndent("SelveRenServiceForm.Hide"))
            {
                bool canHide;

                // In design mode the else branch simply hides the control.
                if (!this.DesignMode)
                {
                    // An already hidden form returns at once, which makes repeated calls harmless.
                    if (!fVisible)
                        return;

                    canHide = false;
                    // An injected form may hide only while its container holds at most one entry;
                    // otherwise the app window is asked, and any reply other than 77 allows
                    // hiding.
                    if (fInjected)
                        canHide = this.fContainer.Count <= 1;
                    else
                        canHide = WindowsAPI.SendMessage(fAppHandle, (int)SubclassMessages.msgExistsLayout, (IntPtr)16, IntPtr.Zero) != (IntPtr)77;
                    
                    if (canHide)
                    {
                        // Make the region non-focused before dumping the form in the hiddenregion bin
                        this.ReleaseFloating();
                        // Call ObdelixReject and hide the additional window we have created on FormRegionInit (FormRegionInit)
                        this.ObdelixReject();
                        // fVisible is cleared after the base hide so the early return above stops
                        // a second pass.
                        base.Hide();
                        this.fVisible = false;
                        // Passing a zero parent detaches the form's window from its host window.
                        WindowsAPI.SetParent(this.ObdelixHandle,IntPtr.Zero);
                        if (fContainerPane != null)
                            fContainerPane.Hide();
                    }
                }
                else
                {
                    base.Hide();
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Carries no data; its Dispose is empty.
    /// </summary>
    public class OBDELIXEnterEventArgs : System.IDisposable
    {
        internal OBDELIXEnterEventArgs()
        {
        }

        void System.IDisposable.Dispose()
        {
        }
    }

    public class OBDELIXLeaveEventArgs : System.IDisposable
    {
        internal OBDELIXLeaveEventArgs()
        {
        }

        void System.IDisposable.Dispose()
        {
        }
    }

    public class OBDELIXPostMessageReceivedEventArgs : System.IDisposable
    {
        /// <summary>
        /// Stores the message parameters unchanged for the read-only WParam and LParam.
        /// </summary>
        internal OBDELIXPostMessageReceivedEventArgs(IntPtr wParam, IntPtr lParam) 
        {
            _wParam = wParam; 
            _lParam = lParam;
        }

        void System.IDisposable.Dispose()
        {
        }

        private IntPtr _wParam = IntPtr.Zero;
        /// <summary>
        /// The _wParam of the window message.
        /// </summary>
        public IntPtr WParam 
        { 
            get {return _wParam;} 
        }

        private IntPtr _lParam = IntPtr.Zero;
        /// <summary>
        /// The _lParam of the window message.
        /// </summary>
        public IntPtr LParam 
        { 
            get {return _lParam;} 
        }
    }

    /// <summary>
    /// Key properties read through to the wrapped SelveRenKeyInfo; only Action is writable, and it
    /// starts as SendToForm until a handler changes it.
    /// </summary>
    public class SelveRenKeyFilterEventArgs : EventArgs, System.IDisposable
    {
        private SelveRenKeyInfo fKeyParam;

        public bool Alt
        {
            get { return fKeyParam.Alt; }
        }

        public bool Control
        {
            get { return fKeyParam.Control; }
        }

        public bool Shift
        {
            get { return fKeyParam.Shift; }
        }

        public System.Windows.Forms.Keys KeyCode
        {
            get { return fKeyParam.KeyCode; }
        }

        public int KeyValue
        {
            get { return fKeyParam.KeyValue; }
        }

        public SelveRenKeyState State
        {
            get { return fKeyParam.State; }
        }

        private SelveRenKeyFilterAction fAction = SelveRenKeyFilterAction.SendToForm;
        public SelveRenKeyFilterAction Action
        {
            get { return fAction; }
            set { fAction = value; }
        }

        internal SelveRenKeyFilterEventArgs(SelveRenKeyInfo keyEventArgs)
        {
            fKeyParam = keyEventArgs;
            fAction = SelveRenKeyFilterAction.SendToForm;
        }

        void System.IDisposable.Dispose()
        {
        }
    }

    /// <summary>
    /// The design-time converter and editor are named by assembly-qualified strings, so they are
    /// resolved by name when a designer asks for them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.ComponentModel.TypeConverter("ObroVik.OL.Design.SelveRenFormsCollectionConverter, ObroVik.OL.VSTO.2005.Design")]	 
    [System.ComponentModel.Editor("ObroVik.OL.Design.SelveRenFormsCollectionEditor, ObroVik.OL.VSTO.2005.Design", typeof(System.Drawing.Design.UITypeEditor))]
    public sealed class SelveRenFormsCollection : System.Collections.CollectionBase
    {
        private bool disposed = false;
        private SelveRenFormsManager owner = null;

        #region Constructors...

        public SelveRenFormsCollection()
        {
            owner = null;
        }

        public SelveRenFormsCollection(int capacity)
        {
            owner = null;
        }

        public SelveRenFormsCollection(SelveRenFormsManager owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The finalizer runs Dispose, which can clear the list and dispose its items.
        /// </summary>
        ~SelveRenFormsCollection()
        {
            Dispose();
        }

        #endregion

        #region Methods...
        public void Dispose()
        {
            // The disposed flag turns every call after the first into a no-op.
            if (!disposed)
            {
                this.disposed = true;
                if (Count > 0)
                {
                    Clear();
                }
                this.owner = null;
            }
        }

        /// <summary>
        /// Makes a shallow copy: the same item instances go into the new collection, and
        /// OnInsertComplete then points each one at the copy.
        /// </summary>
        public SelveRenFormsCollection Copy()
        {
            SelveRenFormsCollection collection = new SelveRenFormsCollection(this.owner);
            foreach (SelveRenFormsCollectionItem formsCollectionItem in this.List)
            {
                collection.Add(formsCollectionItem);
            }
            return collection;
        }

        /// <summary>
        /// Declared with new, so a call made through a CollectionBase reference runs the base Clear
        /// instead of this one.
        /// </summary>
        public new void Clear()
        {
            // The loop ends only if disposing an item takes it out of this list; with no owner or
            // in design mode, items are dropped without being disposed.
            if (this.Owner != null && !this.Owner.DesignModeInternal)
                while (this.List.Count > 0)
                    this[0].Dispose();
            base.Clear();
        }

        #endregion

        #region Properties...
        public SelveRenFormsManager Owner
        {
            get
            {
                return this.owner;
            }
        }
        #endregion

        #region List...
        public SelveRenFormsCollectionItem this[int index]
        {
            get { return (SelveRenFormsCollectionItem)this.List[index]; }
        }

        public SelveRenFormsCollectionItem Add(SelveRenFormsCollectionItem formsItem)
        {
            // A duplicate is not added again; the existing instance is returned.
            if (List.Contains(formsItem))
                return formsItem;

            if (this.List.Add(formsItem) < 0)
                return null;

            return formsItem;
        }

        public void RemoveAt(int index)
        {
            // The item's forms are deleted before the item leaves the list.
            this[index].DeleteAllForms();
            this.List.RemoveAt(index);
        }

        public int IndexOf(SelveRenFormsCollectionItem formsItem)
        {
            return List.IndexOf(formsItem);
        }

        public bool Contains(Object formsItem)
        {
            return List.Contains(formsItem);
        }
        /// <summary>
        /// Every insert, including those made by Add and Copy, gives the item a back-reference to
        /// this collection.
        /// </summary>
        protected  override void OnInsertComplete(int index, Object value)
        {
            base.OnInsertComplete(index, value);
            if (value as SelveRenFormsCollectionItem != null)
                (value as SelveRenFormsCollectionItem).SetCollection(this);
        }
        #endregion

        public void Remove(SelveRenFormsCollectionItem formsItem)
        {
            // An item that is not in the list is ignored, and its forms are left alone.
            if (this.List.IndexOf(formsItem) != -1)
            {
                formsItem.DeleteAllForms();
                this.List.Remove(formsItem);
            }
        }
    }
}
