/*
 * Turns window notifications into calls on the manager's registered explorers and inspectors, plus
 * the start and end of hook and refresh-tab transactions. Each notification arrives as a host
 * window handle and, for most of them, an integer item type. Receiver handlers sort item types
 * into explorer panes or inspector kinds and pass them to the common explorer or inspector
 * handlers. Those handlers look up the object registered for the handle, wrap it in an arguments
 * object that a using block disposes, call the matching Do... method, and send exceptions to
 * ExceptionManager.ProcessError. The Start and End transaction methods send transaction messages
 * to the receiver window and set or clear shared fields. Flags on SelveRenFormsManager.State act
 * as re-entrancy and close guards across these handlers.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using Microsoft.Win32;
using OBDELIXTransactionType = ObroVik.Extensions.Transaction;


using ObroVik.Extensions;
using ObroVik.OL;

namespace ObroVik.OL{
    public sealed partial class SelveRenFormsManager : Component{

        /// <summary>
        /// Does nothing but warn if the host window is not visible. The five explorer pane types go
        /// to OnCommonExplorerWindowShow and the twelve inspector kinds go to
        /// OnCommonInspectorWindowShow. Any other integer is logged as not found.
        /// </summary>
        private void OnCommonReceiverWindowShow(IntPtr HostHandle, int ItemType){
            Log.AddMessage("Event OnCommonReceiverWindowShow: " + String.Format("{0:X}", (long)HostHandle));
            Log.AddIndent();
            // This early return must undo the indent added just above, because it skips the
            // RemoveIndent at the end of the method.
            if(!WindowsAPI.IsWindowVisible(HostHandle)){
                Log.AddWarning("OnCommonReceiverWindowShow: HostHandle is unvisible.");
                Log.RemoveIndent();
                return;
            }
            try{
                // ItemType arrives as a raw int and is cast to ObdelixItemType. A value outside
                // the listed members falls to the default case instead of throwing.
                switch((ObdelixItemType)ItemType){
                    case ObdelixItemType.OlFolderList:
                    case ObdelixItemType.OlOutlookBar:
                    case ObdelixItemType.OlNavigationPane:
                    case ObdelixItemType.OlReadingPane:
                    case ObdelixItemType.OlTodoBar:
                        OnCommonExplorerWindowShow(HostHandle, ItemType);
                        break;
                    case ObdelixItemType.OlMailInspector:
                    case ObdelixItemType.OlAppointmentInspector:
                    case ObdelixItemType.OlContactInspector:
                    case ObdelixItemType.OlTaskInspector:
                    case ObdelixItemType.OlJournalInspector:
                    case ObdelixItemType.OlWordMailInspector:
                    case ObdelixItemType.OlDistributionListInspector:
                    case ObdelixItemType.OlDefaultInspector:
                    case ObdelixItemType.OlMeetingInspector:
                    case ObdelixItemType.OlSharingInspector:
                    case ObdelixItemType.OlReportInspector:
                    case ObdelixItemType.OlMobileInspector:
                        OnCommonInspectorWindowShow(HostHandle, ItemType);
                        break;
                    default:
                        Log.AddWarning("OnCommonReceiverWindowShow: ItemType not found: " + ItemType);
                        break;
                }
            }catch(Exception exception){
                // The error is reported with the qualified method name, for example
                // "SelveRenFormsManager.OnCommonReceiverWindowShow", and is not rethrown, so the
                // indent is still removed afterwards.
                ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            Log.RemoveIndent();
        }

        /// <summary>
        /// Looks up the inspector registered for HostHandle and, if there is one, hands it to
        /// DoWordInspectorPreviewOn in arguments with the InspectorActivate context. ItemType is
        /// not used. A handle with no registration only produces the log lines.
        /// </summary>
        private void OnWordInspectorPreviewOn(IntPtr HostHandle, int ItemType){
            Log.AddMessage("Event OnWordInspectorPreviewOn");
            Log.AddIndent();
            try{
                object inspector = null;
                // The lookup fills inspector through the ref parameter and leaves it null when the
                // handle has no registration, which is why the null check follows.
                GetRegisterOutlookInspector(HostHandle, ref inspector);
                if(inspector != null){
                    // The arguments object is disposed as soon as the call returns, so anything
                    // kept from it past the call refers to a disposed object.
                    using (var args = new SelveRenInspectorArguments(this, inspector, null, HostHandle, SelveRenCodeContext.InspectorActivate))
                    {
                        DoWordInspectorPreviewOn(args);
                    }
                    // Clearing the local only drops this method's reference. The inspector object
                    // is not released here.
                    inspector = null;
                }
            }catch(Exception exception){
                ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            Log.RemoveIndent();
        }

        /// <summary>
        /// Counterpart of OnWordInspectorPreviewOn. It uses the same lookup and the same
        /// InspectorActivate context, but calls DoWordInspectorPreviewOff.
        /// </summary>
        private void OnWordInspectorPreviewOff(IntPtr HostHandle, int ItemType){
            Log.AddMessage("Event OnWordInspectorPreviewOff");
            Log.AddIndent();
            try{
                object inspector = null;
                GetRegisterOutlookInspector(HostHandle, ref inspector);
                if(inspector != null){
                    using (var args = new SelveRenInspectorArguments(this, inspector, null, HostHandle, SelveRenCodeContext.InspectorActivate))
                    {
                        DoWordInspectorPreviewOff(args);
                    }
                    inspector = null;
                }
            }catch(Exception exception){
                ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            Log.RemoveIndent();
        }

        /// <summary>
        /// Resolves the inspector from HostHandle and runs DoRemoveControlledResizeWindow for it.
        /// EmulateWindowHandle is not passed on to anything.
        /// </summary>
        private void OnRemoveControlledResizeWindow(IntPtr HostHandle, IntPtr EmulateWindowHandle){
            Log.AddMessage("Event OnRemoveControlledResizeWindow");
            Log.AddIndent();
            try{
                object inspector = null;
                GetRegisterOutlookInspector(HostHandle, ref inspector);
                if(inspector != null){
                    using (var args = new SelveRenInspectorArguments(this, inspector, null, HostHandle, SelveRenCodeContext.InspectorActivate))
                    {
                        DoRemoveControlledResizeWindow(args);
                    }
                    inspector = null;
                }
            }catch(Exception exception){
                ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            Log.RemoveIndent();
        }

        /// <summary>
        /// Hides the inspector forms of each item whose CorrespondInspectorContext accepts these
        /// arguments. It then checks that inspector events are registered for the arguments'
        /// inspector window handle and logs a warning when none are.
        /// </summary>
        private void DoRemoveControlledResizeWindow(SelveRenInspectorArguments InspectorArgs){
            Log.AddMessage("DoRemoveControlledResizeWindow");
            int i;
            // Items is walked by index. Each matching item hides its own forms, and items that do
            // not match are left untouched.
            for(i = 0; i < Items.Count; i++){
                if(Items[i].CorrespondInspectorContext(InspectorArgs))
                    Items[i].HideInspectorForms(InspectorArgs);
            }
            OlInspectorEvents_BaseLogic inspectorEvents = null;
            // The lookup uses InspectorWindowHandle from the arguments, which callers in this code
            // set to the HostHandle they received.
            GetRegisterInspectorEvents(InspectorArgs.InspectorWindowHandle, ref inspectorEvents);
            if (inspectorEvents != null)
            {
            }
            else
                Log.AddWarning("DoRemoveControlledResizeWindow: InspectorEvents == null");
        }

        /// <summary>
        /// Hide routing for inspectors only. The twelve inspector kinds go to
        /// OnCommonInspectorWindowHide, while explorer pane types and unknown values are logged as
        /// not found.
        /// </summary>
        private void OnCommonReceiverInspectorWindowHide(IntPtr HostHandle, int ItemType){
            Log.AddMessage("Event OnCommonReceiverInspectorWindowHide");
            Log.AddIndent();
            try{
                switch((ObdelixItemType)ItemType){
                    case ObdelixItemType.OlMailInspector:
                    case ObdelixItemType.OlAppointmentInspector:
                    case ObdelixItemType.OlContactInspector:
                    case ObdelixItemType.OlTaskInspector:
                    case ObdelixItemType.OlJournalInspector:
                    case ObdelixItemType.OlWordMailInspector:
                    case ObdelixItemType.OlDistributionListInspector:
                    case ObdelixItemType.OlDefaultInspector:
                    case ObdelixItemType.OlMeetingInspector:
                    case ObdelixItemType.OlSharingInspector:
                    case ObdelixItemType.OlReportInspector:
                    case ObdelixItemType.OlMobileInspector:
                        OnCommonInspectorWindowHide(HostHandle, ItemType);
                        break;
                    default:
                        Log.AddWarning("OnCommonReceiverInspectorWindowHide: ItemType not found: " + ItemType);
                        break;
                }
            }catch(Exception exception){
                ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            Log.RemoveIndent();
        }

        /// <summary>
        /// Moves one inspector to a new window handle and then tells every item the old and new
        /// pair. For example, stored 0x1A0 and current 0x2B0 means each item receives (0x1A0,
        /// 0x2B0).
        /// </summary>
        private void ChangeInspectorWindowHandle(OlInspectorEvents_BaseLogic inspectorEvents, IntPtr CurrentInspectorWindowHandle){
            // Must be read before UpdateInspectorWindowHandle replaces it. Otherwise the items
            // would receive the new handle as both arguments.
            IntPtr InspectorWindowHandle = inspectorEvents.InspectorWindowHandle;
            inspectorEvents.UpdateInspectorWindowHandle(CurrentInspectorWindowHandle);
            for(int i = 0; i < Items.Count; i++)
                Items[i].ChangeInspectorWindowHandle(InspectorWindowHandle, CurrentInspectorWindowHandle);
        }

        /// <summary>
        /// Finds the registered inspector whose window handle equals HostHandle and asks
        /// OutlookUtils for its current window handle. If a non-zero handle that differs from the
        /// stored one comes back, it moves the inspector to that handle, shows its forms again and
        /// queues a hide watch. The shared isAsyncWordEditorHideRunning flag makes a nested or
        /// repeated call return at once.
        /// </summary>
        private void OnAsyncWordEditorHide(IntPtr HostHandle, int ItemType)
        {
            Log.AddMessage("Event OnAsyncWordEditorHide");
            Log.AddIndent();
            try
            {
                // Re-entrancy guard. The indent is removed by hand here because this return skips
                // the final RemoveIndent.
                if (SelveRenFormsManager.State.isAsyncWordEditorHideRunning)
                {
                    Log.RemoveIndent();
                    return;
                }
                // The flag is set before the loop and cleared in the finally below, so an
                // exception inside the loop cannot leave the guard switched on.
                SelveRenFormsManager.State.isAsyncWordEditorHideRunning = true;
                try
                {
                    // Only the first inspector with a matching handle is handled. The break after
                    // the match leaves the loop whether or not the handle changed.
                    for (int i = 0; i < inspectorsEvents.InspectorList.Count; i++)
                    {
                        OlInspectorEvents_BaseLogic inspectorEvents = (OlInspectorEvents_BaseLogic)inspectorsEvents.InspectorList[i];
                        if (HostHandle == inspectorEvents.InspectorWindowHandle)
                        {
                            IntPtr NewInspectorWindowHandle = IntPtr.Zero;
                            try
                            {
                                // The lookup is tried with true first and retried with false only
                                // when it returns zero. An exception counts as zero, so the stored
                                // handle is then left as it is.
                                NewInspectorWindowHandle = OutlookUtils.GetNewInspectorWindowHandle(inspectorEvents.inspectorObj, OutlookVersion, true);
                                if (NewInspectorWindowHandle == IntPtr.Zero)
                                    NewInspectorWindowHandle = OutlookUtils.GetNewInspectorWindowHandle(inspectorEvents.inspectorObj, OutlookVersion, false);
                            }catch(Exception exception){
                                Log.AddWarning("GetNewInspectorWindowHandle: " + exception.Message);
                                NewInspectorWindowHandle = IntPtr.Zero;
                            }
                            // Skipped when no handle was found or the handle is unchanged. For
                            // example, stored 0x1A0 and a lookup of 0x1A0 skips, while a lookup of
                            // 0x2B0 switches.
                            if ((NewInspectorWindowHandle != IntPtr.Zero) && (NewInspectorWindowHandle != inspectorEvents.InspectorWindowHandle))
                            {
                                ChangeInspectorWindowHandle(inspectorEvents, NewInspectorWindowHandle);
                                // Built after ChangeInspectorWindowHandle, so
                                // inspectorEvents.InspectorWindowHandle already holds the new
                                // handle here.
                                using (var args = new SelveRenInspectorArguments(this, inspectorEvents.inspectorObj, null, inspectorEvents.InspectorWindowHandle, SelveRenCodeContext.ChangingInspectorWindowHandle))
                                {
                                    Log.AddMessage("OnAsyncWordEditorHide.DoInspectorWindowShow");
                                    // The arguments are marked with the WordEditor inspector type
                                    // before the show, and ChangingWordInspectorHandle is given as
                                    // the cause.
                                    args.MailPostInspectorType = SelveRenMailPostInspectorType.WordEditor;
                                    DoInspectorWindowShow(args, SelveRenCauseInspectorFormShowing.ChangingWordInspectorHandle);
                                    if (_watchEngine != null)
                                    {
                                        // The new inspector handle is passed for both window
                                        // arguments, together with the item type and the handle of
                                        // the receiver window.
                                        var hideCommand = new ControlHideWindowWatchObject(args.InspectorWindowHandle, args.InspectorWindowHandle, ItemType, this._receiverWindow.Handle);
                                        _watchEngine.Add(hideCommand);
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
                finally
                {
                    SelveRenFormsManager.State.isAsyncWordEditorHideRunning = false;
                }
            }
            catch (Exception exception)
            {
                ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            Log.RemoveIndent();
        }

        /// <summary>
        /// Records the hook transaction kind and its window handle in fields shared with the other
        /// hook transaction methods.
        /// </summary>
        internal void OnStartHookTransaction(IntPtr WindowHandle) {
            hookTransaction = ObroVik.Extensions.Transaction.HookTransaction;
            hookTransactionWindowHandle = WindowHandle;
        }
        /// <summary>
        /// Clears the stored window handle. A handle different from the one recorded at start is
        /// logged as a warning but is still cleared.
        /// </summary>
        internal void OnEndHookTransaction(IntPtr WindowHandle)
        {
            if (hookTransactionWindowHandle != WindowHandle)
                Log.AddWarning("FRefreshInspectorTabTransactionWindowHandle <> WindowHandle");
            hookTransactionWindowHandle = IntPtr.Zero;
        }

        /// <summary>
        /// Stores the handle and sends msgStartTransaction with the HookTransaction kind and the
        /// window handle as the two message parameters. A zero handle sends nothing and changes no
        /// state.
        /// </summary>
        internal void StartHookTransaction(IntPtr WindowHandle)
        {
            Log.AddMessage("StartHookTransaction");
            if (WindowHandle != IntPtr.Zero)
            {
                hookTransactionWindowHandle = WindowHandle;
                // The receiver window is addressed by ReceiverWindowHandle and the
                // SelveRenReceiverWindowCaption caption, starting from the desktop window. The
                // transaction kind is cast through int to fit the IntPtr message parameter.
                Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), ReceiverWindowHandle, "SelveRenReceiverWindowCaption", string.Empty, (int)SubclassMessages.msgStartTransaction,
                    (IntPtr)(int)OBDELIXTransactionType.HookTransaction, WindowHandle, false);
            }
            else
                Log.AddMessage("SKIP StartHookTransaction");
        }

        /// <summary>
        /// Sends the matching msgEndTransaction. A zero handle sends nothing and leaves the stored
        /// handle as it was.
        /// </summary>
        internal void EndHookTransaction(IntPtr WindowHandle)
        {
            Log.AddMessage("EndHookTransaction");
            if (WindowHandle != IntPtr.Zero)
            {
                Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), ReceiverWindowHandle, "SelveRenReceiverWindowCaption", string.Empty, (int)SubclassMessages.msgEndTransaction, 
                    (IntPtr)(int)OBDELIXTransactionType.HookTransaction, WindowHandle, false);
                // The stored handle is cleared only after the end message has been sent.
                hookTransactionWindowHandle = IntPtr.Zero;
            }
            else
                Log.AddMessage("SKIP EndHookTransaction");
        }

        /// <summary>
        /// Acts only for the navigation pane and the to-do bar. Every other type, inspectors
        /// included, is logged as not found.
        /// </summary>
        private void OnCommonReceiverWindowMinimize(IntPtr HostHandle, int ItemType){
            Log.AddMessage("Event OnCommonReceiverWindowMinimize");
            Log.AddIndent();
            try{
                switch((ObdelixItemType)ItemType){
                    case ObdelixItemType.OlNavigationPane:
                    case ObdelixItemType.OlTodoBar:
                        OnCommonExplorerWindowMinimize(HostHandle, ItemType);
                        break;
                    default:
                        Log.AddWarning("OnCommonReceiverWindowShow: ItemType not found: " + ItemType);
                        break;
                }
            }catch(Exception exception){
                ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            Log.RemoveIndent();
        }

        /// <summary>
        /// Hide routing for both explorer panes and inspector kinds. It uses a LogIndent scope in
        /// place of the manual AddIndent and RemoveIndent pair that the neighbouring handlers use.
        /// </summary>
        private void OnCommonReceiverWindowHide(IntPtr HostHandle, int ItemType){
            using (var args = new LogIndent(string.Format("Event OnCommonReceiverWindowHide: {0:X}, {1}", (int)HostHandle, ItemType)))
            {
                try
                {
                    switch ((ObdelixItemType)ItemType)
                    {
                        case ObdelixItemType.OlFolderList:
                        case ObdelixItemType.OlOutlookBar:
                        case ObdelixItemType.OlNavigationPane:
                        case ObdelixItemType.OlReadingPane:
                        case ObdelixItemType.OlTodoBar:
                            OnCommonExplorerWindowHide(HostHandle, ItemType);
                            break;
                        case ObdelixItemType.OlMailInspector:
                        case ObdelixItemType.OlAppointmentInspector:
                        case ObdelixItemType.OlContactInspector:
                        case ObdelixItemType.OlTaskInspector:
                        case ObdelixItemType.OlJournalInspector:
                        case ObdelixItemType.OlWordMailInspector:
                        case ObdelixItemType.OlDistributionListInspector:
                        case ObdelixItemType.OlDefaultInspector:
                        case ObdelixItemType.OlMeetingInspector:
                        case ObdelixItemType.OlSharingInspector:
                        case ObdelixItemType.OlReportInspector:
                        case ObdelixItemType.OlMobileInspector:
                            OnCommonInspectorWindowHide(HostHandle, ItemType);
                            break;
                        default:
                            Log.AddWarning("OnCommonReceiverWindowShow: ItemType not found: " + ItemType);
                            break;
                    }
                }
                catch (Exception exception)
                {
                    ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Resolves the registered explorer for HostHandle and calls the show method for the pane
        /// type with the NewExplorer context. Unlike the hide and minimize paths, the arguments are
        /// built even when the lookup leaves explorer null.
        /// </summary>
        internal void OnCommonExplorerWindowShow(IntPtr HostHandle, int ItemType)
        {
            Log.AddMessage("Event OnCommonExplorerWindowShow");
            Log.AddIndent();
            try
            {
                ObdelixItemType _itemType = (ObdelixItemType)ItemType;
                object explorer = null;
                GetRegisterExplorer(HostHandle, ref explorer);
                using (var args = new SelveRenExplorerArguments(this, explorer, SelveRenCodeContext.NewExplorer))
                {
                    // A type other than the five pane types matches no case, and nothing is shown.
                    switch (_itemType)
                    {
                        case ObdelixItemType.OlOutlookBar:
                            DoOutlookBarShow(args);
                            break;
                        case ObdelixItemType.OlFolderList:
                            DoFolderListShow(args);
                            break;
                        case ObdelixItemType.OlNavigationPane:
                            DoNavigationPaneShow(args);
                            break;
                        case ObdelixItemType.OlTodoBar:
                            DoTodoBarShow(args);
                            break;
                        case ObdelixItemType.OlReadingPane:
                            DoReadingPaneShow(args);
                            break;
                    };
                }
                explorer = null;
            }catch(Exception exception){
                ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            Log.RemoveIndent();
        }
      
        /// <summary>
        /// Scans the live inspectors collection for one whose non-word window handle is not
        /// registered. The first such inspector with a current item goes to DoNewInspector as an
        /// outside inspector, and the method returns true. If that first unregistered inspector has
        /// no current item, the method returns false. When every inspector is registered or
        /// word-mail, it returns true.
        /// </summary>
        internal bool DoFindOutSideInspectorMessage()
        {
            Log.AddMessage("DoFindOutSideInspectorMessage");
            // The stored inspector count is refreshed before the scan starts.
            SetLatestKnownActualInspectorsCount();
            int count = OutlookUtils.GetInspectorsCount(inspectorsEvents.inspectorsObj);
            // The collection is indexed from 1 to count inclusive. For example, a count of 3
            // visits items 1, 2 and 3, and a count of 0 skips the loop.
            for (int i = 1; i <= count; i++)
            {
                object Inspector = OutlookUtils.GetInspectorItem(inspectorsEvents.inspectorsObj, i);
                bool released = false;
                if (Inspector != null)
                {
                    bool isWord = false;
                    // The word-mail check is made only when OutlookVersion converts to 11 or less.
                    // For later versions, every inspector goes through the registration check.
                    if ((int)OutlookVersion <= 11)
                        isWord = OutlookUtils.IsWordMailInspector(Inspector);
                    if (!isWord)
                    {
                        IntPtr hostHandle = WindowsAPI.GetNotWordInspectorWindowHandle(Inspector);
                        if (!CheckRegisterOutlookInspector(hostHandle))
                        {
                            object currentItem = OutlookUtils.GetInspectorCurrentItem(Inspector);
                            if (currentItem != null)
                            {
                                bool isOutSideInspectorEvent = true;
                                // Inspector is handed to DoNewInspector and is not released here.
                                // Only the current item is released.
                                inspectorsEvents.DoNewInspector(inspectorsEvents, Inspector, isOutSideInspectorEvent);
                                released = true;
                                Marshal.ReleaseComObject(currentItem);
                                return true;
                            }
                            // An unregistered inspector with no current item is released, and the
                            // scan stops with false.
                            Marshal.ReleaseComObject(Inspector);
                            return false;
                        }   
                    }
                    // On this path released is still false, so registered and word-mail inspectors
                    // are released before the next index.
                    if (!released)
                        Marshal.ReleaseComObject(Inspector);
                }
            }
            return true;
        }

        /// <summary>
        /// Calls the matching explorer hide method with the ExplorerClose context, but only when an
        /// explorer is registered for HostHandle. The whole call is skipped while
        /// State.isExplorerCloseRunning is set, and the LogIndent scope also covers that early
        /// return.
        /// </summary>
        internal void OnCommonExplorerWindowHide(IntPtr HostHandle, int ItemType){
            using (var log = new LogIndent(String.Format("Event OnCommonExplorerWindowHide {0:X}, {1}", (long)HostHandle, ItemType)))
            {
                try
                {
                    if (SelveRenFormsManager.State.isExplorerCloseRunning)
                    {
                        Log.AddMessage("State.isExplorerCloseRunning");
                        return;
                    }
                    object explorer = null;
                    GetRegisterExplorer(HostHandle, ref explorer);
                    if (explorer != null)
                    {
                        using (var args = new SelveRenExplorerArguments(this, explorer, SelveRenCodeContext.ExplorerClose))
                        {
                            switch ((ObdelixItemType)ItemType)
                            {
                                case ObdelixItemType.OlOutlookBar:
                                    DoOutlookBarHide(args);
                                    break;
                                case ObdelixItemType.OlFolderList:
                                    DoFolderListHide(args);
                                    break;
                                case ObdelixItemType.OlNavigationPane:
                                    DoNavigationPaneHide(args);
                                    break;
                                case ObdelixItemType.OlTodoBar:
                                    DoTodoBarHide(args);
                                    break;
                                case ObdelixItemType.OlReadingPane:
                                    DoReadingPaneHide(args);
                                    // As on the show path, types other than the five panes match
                                    // no case and nothing is hidden.
                                    break;
                            };
                        }
                        explorer = null;
                    }
                }
                catch (Exception exception)
                {
                    ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Minimize counterpart for the navigation pane and the to-do bar. It uses the same close
        /// guard, explorer lookup and ExplorerClose context as the hide path, and other types do
        /// nothing.
        /// </summary>
        internal void OnCommonExplorerWindowMinimize(IntPtr HostHandle, int ItemType){
            Log.AddMessage("Event OnCommonExplorerWindowMinimize");
            Log.AddIndent();
            try{
                if (SelveRenFormsManager.State.isExplorerCloseRunning) {
                    Log.AddMessage("State.isExplorerCloseRunning");
                    // Manual indent removal is needed because this return skips the RemoveIndent
                    // at the end.
                    Log.RemoveIndent();
                    return;
                }
                object explorer = null;
                GetRegisterExplorer(HostHandle, ref explorer);
                if(explorer != null)
                {
                    using (var args = new SelveRenExplorerArguments(this, explorer, SelveRenCodeContext.ExplorerClose))
                    {
                        switch ((ObdelixItemType)ItemType)
                        {
                            case ObdelixItemType.OlNavigationPane:
                                DoNavigationPaneMinimize(args);
                                break;
                            case ObdelixItemType.OlTodoBar:
                                DoTodoBarMinimize(args);
                                break;
                        };
                    }
                    explorer = null;
                }
            }catch(Exception exception){
                ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            Log.RemoveIndent();
        }

        /// <summary>
        /// Looks up the inspector events for HostHandle and runs their close handling. A handle
        /// with no registration only logs.
        /// </summary>
        internal void DoCloseOutsideInspector(IntPtr HostHandle){
            using (var log = new LogIndent("DoCloseOutsideInspector"))
            {
                OlInspectorEvents_BaseLogic inspectorEvents = null;
                GetRegisterInspectorEvents(HostHandle, ref inspectorEvents);
                if (inspectorEvents != null)
                    inspectorEvents.DoInspectorClose();
                else
                    Log.AddMessage("inspectorEvents == null");
            }
        }

        /// <summary>
        /// Fills a five-slot array with at most one active form per position: slot 0 bottom, 1
        /// region or complete replacement, 2 left, 3 right, 4 top. The array is cleared first. When
        /// two items report the same position, the later one in Items wins. The caller must pass at
        /// least five slots.
        /// </summary>
        private void SaveActiveInspectorForms(SelveRenForm[] activeInspectorForms, SelveRenInspectorArguments InspectorArgs)
        {
            for (int i = 0; i < activeInspectorForms.Length; i++)
                activeInspectorForms[i] = null;
            for (int i = 0; i < Items.Count; i++)
            {
                SelveRenForm frm = Items[i].GetActiveInspectorForm(InspectorArgs);
                if (frm != null)
                {
                    switch (frm.Item.InspectorLayout)
                    {
                        case SelveRenInspectorLayout.BottomSubpane:
                            activeInspectorForms[0] = frm;
                            break;
                        // InspectorRegion and CompleteReplacement share slot 1, so only one form
                        // of either layout survives.
                        case SelveRenInspectorLayout.InspectorRegion:
                            activeInspectorForms[1] = frm;
                            break;
                        case SelveRenInspectorLayout.CompleteReplacement:
                            activeInspectorForms[1] = frm;
                            break;
                        case SelveRenInspectorLayout.LeftSubpane:
                            activeInspectorForms[2] = frm;
                            break;
                        case SelveRenInspectorLayout.RightSubpane:
                            activeInspectorForms[3] = frm;
                            break;
                        case SelveRenInspectorLayout.TopSubpane:
                            activeInspectorForms[4] = frm;
                            break;
                    };
                }
            }  
        }

        /// <summary>
        /// Re-shows the saved forms through DoInspectorFormShow with the RefreshInspectorTab cause,
        /// in slot order 0 to 4. A null array, empty slots and forms without an Item are skipped.
        /// </summary>
        private void ShowActiveInspectorForms(SelveRenForm[] activeInspectorForms, SelveRenInspectorArguments InspectorArgs){
            if (activeInspectorForms != null)
            {
                for (int i = 0; i < activeInspectorForms.Length; i++)
                {
                    SelveRenForm frm = activeInspectorForms[i];
                    if ((frm != null) && (frm.Item != null))
                    {
                        DoInspectorFormShow(frm.Item, InspectorArgs, false, SelveRenCauseInspectorFormShowing.RefreshInspectorTab);
                    }
                }
            }      
        }

        /// <summary>
        /// Sets the shared refresh-tab flag and records the window handle.
        /// </summary>
        internal void OnStartRefreshInspectorTabTransaction(IntPtr WindowHandle)
        {
            SelveRenFormsManager.State.isRefreshInspectorTabTransaction = true;
            RefreshInspectorTabTransactionWindowHandle = WindowHandle;
        }
        /// <summary>
        /// Clears both the flag and the stored handle, whatever handle is passed in.
        /// </summary>
        internal void OnEndRefreshInspectorTabTransaction(IntPtr WindowHandle)
        {
            SelveRenFormsManager.State.isRefreshInspectorTabTransaction = false;
            RefreshInspectorTabTransactionWindowHandle = IntPtr.Zero;
        }

        /// <summary>
        /// The flag is set here before msgStartTransaction with the RefreshInspectorTab kind is
        /// sent. Unlike the hook version, a zero handle is not filtered out.
        /// </summary>
        internal void StartRefreshInspectorTabTransaction(IntPtr WindowHandle)
        {
            Log.AddMessage("StartRefreshInspectorTabTransaction");
            SelveRenFormsManager.State.isRefreshInspectorTabTransaction = true;
            Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), ReceiverWindowHandle, "SelveRenReceiverWindowCaption", string.Empty, (int)SubclassMessages.msgStartTransaction,
                (IntPtr)(int)OBDELIXTransactionType.RefreshInspectorTab, WindowHandle, false);
        }

        /// <summary>
        /// The flag is cleared only after msgEndTransaction has been sent.
        /// </summary>
        internal void EndRefreshInspectorTabTransaction(IntPtr WindowHandle)
        {
            Log.AddMessage("EndRefreshInspectorTabTransaction");
            Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), ReceiverWindowHandle, "SelveRenReceiverWindowCaption", string.Empty, (int)SubclassMessages.msgEndTransaction,
               (IntPtr)(int)OBDELIXTransactionType.RefreshInspectorTab, WindowHandle, false);
            SelveRenFormsManager.State.isRefreshInspectorTabTransaction = false;
        }

        /// <summary>
        /// Rebuilds the inspector forms when a tab switches from OldWindowHandle to
        /// NewWindowHandle. Drawing of the inspector window is locked and a transaction is started
        /// on the old handle. The active forms are saved, every form on the old handle is hidden,
        /// the inspector hide runs, and the saved forms and then the inspector show run. Nothing
        /// happens while RefreshInspectorTabStateGuard is locked.
        /// </summary>
        internal void OnRefreshInspectorTab(IntPtr InspectorWindowHandle, IntPtr OldWindowHandle, IntPtr NewWindowHandle, ObdelixItemType ItemType)
        {
            if (RefreshInspectorTabStateGuard.Instance.IsLock)
            {
                Log.AddWarning("Skip OnRefreshInspectorTab: RefreshInspectorTabStateGuard is Locked");
                return;
            }
            // Windows allows only one window locked by LockWindowUpdate at a time. The call with
            // IntPtr.Zero in the finally releases it.
            WindowsAPI.LockWindowUpdate(InspectorWindowHandle);
            // step 1 - start transaction
            StartRefreshInspectorTabTransaction(OldWindowHandle);
            try{
                object inspector;
                using (var log = new Extensions.LogEvent("OnRefreshInspectorTab"))
                {
                    try
                    {
                        inspector = null;
                        GetRegisterOutlookInspector(InspectorWindowHandle, ref inspector);
                        using (var args = new SelveRenInspectorArguments(this, inspector, null, InspectorWindowHandle, SelveRenCodeContext.RefreshInspectorTab))
                        {
                            // WindowHandle points the arguments at the new tab window, while the
                            // inspector window handle stays unchanged.
                            args.WindowHandle = NewWindowHandle;
                            SelveRenForm[] activeInspectorForms = new SelveRenForm[5];
                            // The active forms are captured before the forms are hidden, so the
                            // same ones can be shown again on the new tab window.
                            SaveActiveInspectorForms(activeInspectorForms, args);
                            HideAllFormsInAllAddins(OldWindowHandle);
                            DoInspectorWindowHide(args);
                            ShowActiveInspectorForms(activeInspectorForms, args);
                            // The saved forms are shown before DoInspectorWindowShow, and both use
                            // the RefreshInspectorTab cause.
                            DoInspectorWindowShow(args, SelveRenCauseInspectorFormShowing.RefreshInspectorTab);
                        }
                        inspector = null;
                    }
                    catch (Exception exception)
                    {
                        // The inner catch reports the error, so the outer finally still ends the
                        // transaction and unlocks drawing.
                        ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    }
                }
            }
            finally
            {
                // step 6 - end transaction
                EndRefreshInspectorTabTransaction(OldWindowHandle);
                // Unlocks drawing after the end message, even when the rebuild failed.
                WindowsAPI.LockWindowUpdate(IntPtr.Zero);
            }
        }

        /// <summary>
        /// Shows a service form again for the first visible inspector-region form on WindowHandle.
        /// This happens only when the inspector is registered and not word-mail, no service form
        /// exists there yet, and the inspector window is visible.
        /// </summary>
        internal void OnCloseServiceFormForNotWordInspector(IntPtr InspectorWindowHandle, IntPtr WindowHandle)
        {
            Log.AddMessage("OnCloseServiceFormForNotWordInspector");
            OlInspectorEvents_BaseLogic inspectorEvents = null;
            GetRegisterInspectorEvents(InspectorWindowHandle, ref inspectorEvents);
            if (inspectorEvents != null)
            {
                if (!inspectorEvents.IsWordMailInspector)
                {
                    SelveRenForm frm = GetFirstVisibleInspectorRegionLayoutForm(WindowHandle);
                    if (frm != null)
                    {
                        if (!ExistsServiceForm(WindowHandle))
                        {
                            SelveRenInspectorArguments args = null;
                            if (WindowsAPI.IsWindowVisible(InspectorWindowHandle))
                            {
                                // The arguments use the InspectorActivate context and are disposed
                                // directly after the show call.
                                args = new SelveRenInspectorArguments(this, inspectorEvents.inspectorObj, null, InspectorWindowHandle, SelveRenCodeContext.InspectorActivate);
                                DoShowInspectorServiceForm(frm.Item, args, IntPtr.Zero, WindowHandle);
                                args.Dispose();
                            }
                            else
                                Log.AddMessage("Skip ServiceForm showing");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Explorer counterpart for folder-view service forms. It needs registered explorer events,
        /// a visible folder-view form on WindowHandle, no existing service form and a visible
        /// explorer window, and it uses the FolderEvent context.
        /// </summary>
        internal void OnCloseFolderViewServiceForm(IntPtr ExplorerWindowHandle, IntPtr WindowHandle)
        {
            using (var log = new Extensions.LogEvent("OnCloseFolderViewServiceForm"))
            {
                OlExplorerEvents_BaseLogic explorerEvents = null;
                GetRegisterExplorerEvents(ExplorerWindowHandle, ref explorerEvents);
                if (explorerEvents != null)
                {
                    SelveRenForm frm = GetFirstVisibleFolderViewLayoutForm(WindowHandle);
                    if (frm != null)
                    {
                        if (!ExistsServiceForm(WindowHandle))
                        {
                            SelveRenExplorerArguments args = null;
                            if (WindowsAPI.IsWindowVisible(ExplorerWindowHandle))
                            {
                                args = new SelveRenExplorerArguments(this, explorerEvents._Explorer, SelveRenCodeContext.FolderEvent);
                                DoShowFolderViewServiceForm(frm.Item, args, WindowHandle);
                                args.Dispose();
                            }
                            else
                                Log.AddMessage("Skip ServiceForm showing");
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Same sequence for the reading pane: it finds the form with
        /// GetFirstVisibleReadingPaneLayoutForm and shows it with DoShowReadingPaneServiceForm.
        /// </summary>
        internal void OnCloseReadingPaneServiceForm(IntPtr ExplorerWindowHandle, IntPtr WindowHandle)
        {
            Log.AddMessage("DoCloseReadingPaneServiceForm");
            OlExplorerEvents_BaseLogic explorerEvents = null;
            GetRegisterExplorerEvents(ExplorerWindowHandle, ref explorerEvents);
            if (explorerEvents != null)
            {
                SelveRenForm frm = GetFirstVisibleReadingPaneLayoutForm(WindowHandle);
                if (frm != null)
                {
                    if (!ExistsServiceForm(WindowHandle))
                    {
                        SelveRenExplorerArguments args = null;
                        if (WindowsAPI.IsWindowVisible(ExplorerWindowHandle))
                        {
                            args = new SelveRenExplorerArguments(this, explorerEvents._Explorer, SelveRenCodeContext.FolderEvent);
                            DoShowReadingPaneServiceForm(frm.Item, args, WindowHandle);
                            args.Dispose();
                        }
                        else
                            Log.AddMessage("Skip ServiceForm showing");
                    }
                }
            }
        }

        /// <summary>
        /// Runs DoCloseOutsideInspector for the handle inside a LogIndent scope.
        /// </summary>
        internal void OnHideOutsideInspectorWindow(IntPtr hostHandle)
        {
            using (var log1 = new LogIndent("Event OnHideOutsideInspectorWindow", true))
            {
                DoCloseOutsideInspector(hostHandle);
            }
        }

        /// <summary>
        /// Refreshes the stored inspector count, resolves the inspector for HostHandle and runs
        /// DoInspectorWindowHide with the InspectorClose context. A handle with no registration
        /// does nothing beyond the count refresh.
        /// </summary>
        private void OnCommonInspectorWindowHide(IntPtr HostHandle, int ItemType)
        {
            Log.AddMessage("Event OnCommonInspectorWindowHide");
            Log.AddIndent();
            try
            {
                SetLatestKnownActualInspectorsCount();
                object inspector = null;
                GetRegisterOutlookInspector(HostHandle, ref inspector);
                if (inspector != null)
                {
                    using (var args = new SelveRenInspectorArguments(this, inspector, null, HostHandle, SelveRenCodeContext.InspectorClose))
                    {
                        DoInspectorWindowHide(args);
                    }
                    inspector = null;
                }
            }
            catch (Exception exception)
            {
                ExceptionManager.ProcessError(exception, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            Log.RemoveIndent();
        }

        /// <summary>
        /// Returns the _outsideNotWordInspector flag of the inspector events registered for
        /// HostHandle, or false when none are registered.
        /// </summary>
        private bool OutsideInspectorHandle(IntPtr HostHandle)
        {
            using (var log = new LogIndent("OutsideInspectorHandle"))
            {
                OlInspectorEvents_BaseLogic inspectorEvents = null;
                GetRegisterInspectorEvents(HostHandle, ref inspectorEvents);
                if (inspectorEvents != null)
                {
                    Log.AddMessage(String.Format("inspectorEvents._outsideNotWordInspector = {0}", inspectorEvents._outsideNotWordInspector));
                    return inspectorEvents._outsideNotWordInspector;
                }
                else
                {
                    Log.AddMessage("inspectorEvents == null");
                    return false;
                }
            }
        }
    }
}
