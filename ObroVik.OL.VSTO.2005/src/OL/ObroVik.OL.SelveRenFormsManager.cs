using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Windows.Forms;
using ObroVik.Extensions;
using Microsoft.Win32;
using OlInspectors = ObroVik.OL;
using MSO = Microsoft.Office.Core;
using OL = Microsoft.Office.Interop.Outlook;

namespace ObroVik.OL
{
    public sealed partial class SelveRenFormsManager : Component
    {
        /// <summary>
        /// Returns true when there is no _watchEngine. Otherwise it returns whether an application
        /// window handle was found for HostHandle. If an exception occurs, it is logged, and the
        /// method returns whatever Result held at that moment, so a failure before the assignment
        /// below still yields true. The inspector wrapper registered for HostHandle supplies the
        /// inspector object, which is handed to DoInspectorWindowShow through a
        /// SelveRenInspectorArguments.
        /// </summary>
        private bool OnCommonInspectorWindowShow(IntPtr HostHandle, int ItemType)
        {
            bool Result = true;            
            object InspectorObj;
            IntPtr AppWindowHandle;
            ControlHideOutsideInspectorWindowHookWatchObject ControlHideOutsideInspectorWindowHook;
            SelveRenInspectorArguments InspectorArgs;
            using (LogIndent logIndent = new LogIndent("Event OnCommonInspectorWindowShow " + ItemType.ToString()))
            {
                try
                {
                    // GetRegisterOutlookInspector only writes its ref argument on a match, so this
                    // null is what remains when no wrapper is registered for HostHandle. The
                    // arguments are then built with a null inspector object.
                    InspectorObj = null;

                    if (_watchEngine != null)
                    {
                        AppWindowHandle = IntPtr.Zero;
                        // The item type is passed through unchanged, so mail and Word mail
                        // inspectors can resolve to different windows.
                        AppWindowHandle = Utils.GetAppWindowHandle((int)OutlookVersion, (ObdelixItemType)ItemType, HostHandle);

                        if (ItemType == (int)ObdelixItemType.OlMailInspector)
                        {                            
                            // Only a standard mail inspector whose host handle passes
                            // OutsideInspectorHandle gets the extra hook. Word mail and other item
                            // types skip straight to the Result assignment.
                            if (OutsideInspectorHandle(HostHandle))
                            {
                                Log.AddMessage("Add ControlHideOutsideInspectorWindowWatchObject");
                                AppWindowHandle = Utils.GetAppWindowHandle((int)OutlookVersion, ObdelixItemType.OlMailInspector, HostHandle);
                                // From 2003 on, the handle is narrowed to the child window of the
                                // standard Windows dialog class "#32770". If no such child exists,
                                // the handle becomes zero, no hook is added, and Result ends up
                                // false.
                                if (outlookVersion >= OBDELIXOutlookVersion.v2003)
                                    AppWindowHandle = Utils.FindChildWindow(AppWindowHandle, string.Empty, @"#32770", string.Empty, false);
                                if (AppWindowHandle != IntPtr.Zero)
                                {
                                    // With no _outlookHook the hook is silently skipped, but
                                    // Result can still be true because it depends only on the
                                    // handle.
                                    if (_outlookHook != null)
                                    {
                                        ControlHideOutsideInspectorWindowHook = new ControlHideOutsideInspectorWindowHookWatchObject(HostHandle, AppWindowHandle, this);
                                        _outlookHook.AddHandleHookWatchObject(ControlHideOutsideInspectorWindowHook);
                                    }
                                }
                            }
                        }

                        // Result reflects the last handle computed. For an outside mail inspector
                        // on 2003 or later, that is the dialog child, not the first lookup.
                        Result = AppWindowHandle != IntPtr.Zero;

                        // Added whatever Result is, with HostHandle used both as host and as
                        // watched window. Notifications go to _receiverWindow.
                        _watchEngine.Add(new ControlHideWindowWatchObject(HostHandle, HostHandle, ItemType, _receiverWindow.Handle));
                    }

                    // Runs even without a watch engine, so forms are still shown when window
                    // watching is unavailable.
                    GetRegisterOutlookInspector(HostHandle, ref InspectorObj);
                    
                    InspectorArgs = new SelveRenInspectorArguments(this, InspectorObj, null, HostHandle, SelveRenCodeContext.NewInspector);
                    // Only mail or post items get a MailPostInspectorType. Any ItemType other than
                    // the two listed leaves the property at whatever the constructor set.
                    if (InspectorArgs.IsMailPost)
                    {
                        switch ((ObdelixItemType)ItemType)
                        {
                            case ObdelixItemType.OlMailInspector:
                                InspectorArgs.MailPostInspectorType = SelveRenMailPostInspectorType.Standard;
                                break;
                            case ObdelixItemType.OlWordMailInspector:
                                InspectorArgs.MailPostInspectorType = SelveRenMailPostInspectorType.WordEditor;
                                break;
                            default:
                                break;
                        }
                    }
                    // The finally disposes the arguments even when showing fails. The exception
                    // then reaches the outer catch, which logs it.
                    try
                    {
                        DoInspectorWindowShow(InspectorArgs, SelveRenCauseInspectorFormShowing.NewInspector);
                    }
                    finally
                    {
                        InspectorArgs.Dispose();
                    }
                    InspectorObj = null;
                }
                catch (Exception e)
                {
                    // The context string is the runtime class name joined to the current method
                    // name, for example "SelveRenFormsManager.OnCommonInspectorWindowShow".
                    ExceptionManager.ProcessError(e, this, this.GetType().Name + "." + MethodInfo.GetCurrentMethod().Name);
                }
            }
            return Result;
        }

        /// <summary>
        /// Order matters here. First every collection item hides its forms tied to
        /// EmulateWindowHandle. Only then does the owning inspector wrapper hide its region service
        /// form and delete the emulate window. When no wrapper owns the handle, only the form
        /// hiding happens.
        /// </summary>
        private void OnDeleteEmulateWindowEvent(IntPtr HostHandle, IntPtr EmulateWindowHandle)
        {
            Log.AddMessage("Event OnDeleteEmulateWindowEvent");
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].HideFormsByEmulateWindowHandle(EmulateWindowHandle);
            }

            OlInspectorEvents_BaseLogic InspectorEvents = null;
            GetRegisterInspectorEventsByEmulateWindowHandle(EmulateWindowHandle, ref InspectorEvents);
            if (InspectorEvents != null)
            {
                InspectorEvents.HideInspectorRegionServiceForm();
                InspectorEvents.DeleteEmulateWindow();
            }
        }

        #region Methods

        /// <summary>
        /// Linear scan that stops at the first wrapper whose emulateWindowHandle matches. Both ref
        /// outputs are left untouched when nothing matches, so callers must preset them. Every list
        /// entry must be an OlInspectorEvents_BaseLogic, since any other type makes the as-cast
        /// null and the field access throw.
        /// </summary>
        private void GetRegisterOutlookInspectorByEmulateWindowHandle(IntPtr EmulateWindowHandle, ref object InspectorObj, ref IntPtr InspectorWindowHandle)
        {
            for (int i = 0; i < inspectorsEvents.InspectorList.Count; i++)
            {
                if ((inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).emulateWindowHandle == EmulateWindowHandle)
                {
                    InspectorObj = (inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).inspectorObj;
                    InspectorWindowHandle = (inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).InspectorWindowHandle;
                    break;
                }
            }
        }

        /// <summary>
        /// Same first-match scan keyed on the inspector window handle. InspectorObj keeps its
        /// incoming value when no wrapper matches.
        /// </summary>
        private void GetRegisterOutlookInspector(IntPtr InspectorWindowHandle, ref object InspectorObj)
        {
            for (int i = 0; i < inspectorsEvents.InspectorList.Count; i++)
            {
                if ((inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).InspectorWindowHandle == InspectorWindowHandle)
                {
                    InspectorObj = (inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).inspectorObj;
                    break;
                }
            }
        }

        /// <summary>
        /// Existence test over the same list. A zero handle matches any wrapper whose
        /// InspectorWindowHandle is also zero.
        /// </summary>
        private bool CheckRegisterOutlookInspector(IntPtr InspectorWindowHandle)
        {
            for (int i = 0; i < inspectorsEvents.InspectorList.Count; i++)
            {
                if ((inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).InspectorWindowHandle == InspectorWindowHandle)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the wrapper itself rather than its inspector object. Callers preset
        /// InspectorEvents to null and test it afterwards, because a miss leaves it unchanged.
        /// </summary>
        internal void GetRegisterInspectorEvents(IntPtr InspectorWindowHandle, ref OlInspectorEvents_BaseLogic InspectorEvents)
        {
            for (int i = 0; i < inspectorsEvents.InspectorList.Count; i++)
            {
                if ((inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).InspectorWindowHandle == InspectorWindowHandle)
                {
                    InspectorEvents = (inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic);
                    break;
                }
            }
        }

        /// <summary>
        /// Used by OnDeleteEmulateWindowEvent to find the wrapper whose emulate window is being
        /// deleted.
        /// </summary>
        private void GetRegisterInspectorEventsByEmulateWindowHandle(IntPtr EmulateWindowHandle, ref OlInspectorEvents_BaseLogic InspectorEvents)
        {
            for (int i = 0; i < inspectorsEvents.InspectorList.Count; i++)
            {
                if ((inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).emulateWindowHandle == EmulateWindowHandle)
                {
                    InspectorEvents = (inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic);
                    break;
                }
            }
        }

        /// <summary>
        /// Explorer counterpart of GetRegisterOutlookInspector. It yields the wrapper's _Explorer
        /// object, or leaves ExplorerObj unchanged when no explorer window matches.
        /// </summary>
        internal void GetRegisterExplorer(IntPtr ExplorerWindowHandle, ref object ExplorerObj)
        {
            for (int i = 0; i < explorersEvents.ExplorerList.Count; i++)
            {
                if ((explorersEvents.ExplorerList[i] as OlExplorerEvents_BaseLogic).ExplorerWindowHandle == ExplorerWindowHandle)
                {
                    ExplorerObj = (explorersEvents.ExplorerList[i] as OlExplorerEvents_BaseLogic)._Explorer;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the explorer wrapper itself for the first matching window handle.
        /// </summary>
        internal void GetRegisterExplorerEvents(IntPtr ExplorerWindowHandle, ref OlExplorerEvents_BaseLogic ExplorerEvents)
        {
            for (int i = 0; i < explorersEvents.ExplorerList.Count; i++)
            {
                if ((explorersEvents.ExplorerList[i] as OlExplorerEvents_BaseLogic).ExplorerWindowHandle == ExplorerWindowHandle)
                {
                    ExplorerEvents = (explorersEvents.ExplorerList[i] as OlExplorerEvents_BaseLogic);
                    break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds a RefreshInspectorTabWatchObject to _outlookHook for selected item types, and the
        /// selection depends on the Outlook version. On 2010 every listed type qualifies, whatever
        /// SocialConnectorAddinConnected says. On 2007 and 2003 only mail, post, appointment,
        /// meeting and contact items qualify, and only when SocialConnectorAddinConnected is true;
        /// 2003 also excludes Word mail inspectors. For example, a task inspector gets a watch
        /// object on 2010 but none on 2007. Other versions add nothing. _outlookHook must be
        /// non-null whenever a case matches.
        /// </summary>
        private void CheckAndRunRefreshInspectorTabWatchObject(SelveRenInspectorArguments InspectorArgs)
        {
            // Typed as WatchObject but cast to IProcessHookEvent at each use, because
            // AddHandleHookWatchObject takes that interface.
            WatchObject RefreshInspectorTabWatchObject;            
            if (OutlookVersion == OBDELIXOutlookVersion.v2010)
            {
                switch (InspectorArgs.InspectorItemTypes)
                {
                    case SelveRenInspectorItemTypes.olMail:
                    case SelveRenInspectorItemTypes.olPost:
                    case SelveRenInspectorItemTypes.olAppointment:
                    case SelveRenInspectorItemTypes.olMeetingRequest:
                    case SelveRenInspectorItemTypes.olMeetingResponsePositive:
                    case SelveRenInspectorItemTypes.olMeetingResponseNegative:
                    case SelveRenInspectorItemTypes.olMeetingResponseTentative:
                    case SelveRenInspectorItemTypes.olContact:
                    case SelveRenInspectorItemTypes.olTask:
                    case SelveRenInspectorItemTypes.olTaskRequest:
                    case SelveRenInspectorItemTypes.olTaskRequestUpdate:
                    case SelveRenInspectorItemTypes.olTaskRequestAccept:
                    case SelveRenInspectorItemTypes.olTaskRequestDecline:
                    case SelveRenInspectorItemTypes.olJournal:
                    case SelveRenInspectorItemTypes.olDistributionList:
                    case SelveRenInspectorItemTypes.olReport:
                    case SelveRenInspectorItemTypes.olSharing:
                    case SelveRenInspectorItemTypes.olMobile:
                        // The receiver window handle is passed so the hook object can report back
                        // to this manager's message window for this inspector's item type.
                        RefreshInspectorTabWatchObject = new OlInspectors.RefreshInspectorTabWatchObject(ReceiverWindowHandle, InspectorArgs.InspectorWindowHandle, InspectorArgs.ContextInspectorObdelixItemType);
                        _outlookHook.AddHandleHookWatchObject((IProcessHookEvent)RefreshInspectorTabWatchObject);
                        break;
                    default:
                        break;
                } //switch
            } //OBDELIXOutlookVersion.v2010

            if ((OutlookVersion == OBDELIXOutlookVersion.v2007) && (SocialConnectorAddinConnected))
            {
                switch (InspectorArgs.InspectorItemTypes)
                {
                    case SelveRenInspectorItemTypes.olMail:
                    case SelveRenInspectorItemTypes.olPost:
                    case SelveRenInspectorItemTypes.olAppointment:
                    case SelveRenInspectorItemTypes.olMeetingRequest:
                    case SelveRenInspectorItemTypes.olMeetingResponsePositive:
                    case SelveRenInspectorItemTypes.olMeetingResponseNegative:
                    case SelveRenInspectorItemTypes.olMeetingResponseTentative:
                    case SelveRenInspectorItemTypes.olContact:
                        RefreshInspectorTabWatchObject = new OlInspectors.RefreshInspectorTabWatchObject(ReceiverWindowHandle, InspectorArgs.InspectorWindowHandle, InspectorArgs.ContextInspectorObdelixItemType);
                        _outlookHook.AddHandleHookWatchObject((IProcessHookEvent)RefreshInspectorTabWatchObject);
                        break;
                    // These types are listed only to show they are deliberately excluded; they
                    // fall through to the default case and add no watch object.
                    case SelveRenInspectorItemTypes.olTask:
                    case SelveRenInspectorItemTypes.olTaskRequest:
                    case SelveRenInspectorItemTypes.olTaskRequestUpdate:
                    case SelveRenInspectorItemTypes.olTaskRequestAccept:
                    case SelveRenInspectorItemTypes.olTaskRequestDecline:
                    case SelveRenInspectorItemTypes.olJournal:
                    case SelveRenInspectorItemTypes.olDistributionList:
                    case SelveRenInspectorItemTypes.olReport:
                    case SelveRenInspectorItemTypes.olSharing:
                    case SelveRenInspectorItemTypes.olMobile:
                    default:
                        break;
                } //switch
            } //OBDELIXOutlookVersion.v2007

            if ((OutlookVersion == OBDELIXOutlookVersion.v2003) && (SocialConnectorAddinConnected))
            {
                // On 2003, Word mail inspectors never get a refresh watch object, whatever their
                // item type.
                if (!InspectorArgs.IsWordMailInspector)
                {
                    switch (InspectorArgs.InspectorItemTypes)
                    {
                        case SelveRenInspectorItemTypes.olMail:
                        case SelveRenInspectorItemTypes.olPost:
                        case SelveRenInspectorItemTypes.olAppointment:
                        case SelveRenInspectorItemTypes.olMeetingRequest:
                        case SelveRenInspectorItemTypes.olMeetingResponsePositive:
                        case SelveRenInspectorItemTypes.olMeetingResponseNegative:
                        case SelveRenInspectorItemTypes.olMeetingResponseTentative:
                        case SelveRenInspectorItemTypes.olContact:
                            RefreshInspectorTabWatchObject = new OlInspectors.RefreshInspectorTabWatchObject(ReceiverWindowHandle, InspectorArgs.InspectorWindowHandle, InspectorArgs.ContextInspectorObdelixItemType);
                            _outlookHook.AddHandleHookWatchObject((IProcessHookEvent)RefreshInspectorTabWatchObject);
                            break;
                        case SelveRenInspectorItemTypes.olTask:
                        case SelveRenInspectorItemTypes.olTaskRequest:
                        case SelveRenInspectorItemTypes.olTaskRequestUpdate:
                        case SelveRenInspectorItemTypes.olTaskRequestAccept:
                        case SelveRenInspectorItemTypes.olTaskRequestDecline:
                        case SelveRenInspectorItemTypes.olJournal:
                        case SelveRenInspectorItemTypes.olDistributionList:
                        case SelveRenInspectorItemTypes.olReport:
                        case SelveRenInspectorItemTypes.olSharing:
                        case SelveRenInspectorItemTypes.olMobile:
                        default:
                            break;
                    } //switch
                }
            } //OBDELIXOutlookVersion.v2003
        }

        /// <summary>
        /// Runs in three phases. First, every matching collection item shows its forms through
        /// DoInspectorFormShow. Second, only for a brand-new inspector, forms already open on this
        /// inspector window are told about it. Third, the tab refresh watch check runs for every
        /// cause. An exception from any phase propagates to the caller.
        /// </summary>
        private void DoInspectorWindowShow(SelveRenInspectorArguments InspectorArgs, SelveRenCauseInspectorFormShowing Cause)
        {
            using (LogEvent logEvent = new LogEvent("DoInspectorWindowShow"))
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].CorrespondInspectorContext(InspectorArgs))
                        DoInspectorFormShow(Items[i], InspectorArgs, false, Cause);
                }

                // This pass covers every item in Items, not only those that matched the context
                // above. A form qualifies purely by window handle and visibility.
                if (Cause == SelveRenCauseInspectorFormShowing.NewInspector)
                {
                    SelveRenFormsCollectionItem OBDELIXFormItem;
                    SelveRenForm OBDELIXForm;
                    bool VisibleOuterForm;
                    SelveRenForm.OBDELIXNewInspectorEventArgs OBDELIXNewInspectorEventsArg;
                    foreach (object TempOBDELIXFormItem in Items)
                    {
                        // Entries of Items must be SelveRenFormsCollectionItem, or the as-cast
                        // yields null and the FormInstanceCount access throws.
                        OBDELIXFormItem = TempOBDELIXFormItem as SelveRenFormsCollectionItem;
                        for (int j = 0; j < OBDELIXFormItem.FormInstanceCount; j++)
                        {
                            // FormInstances may return null for a slot, and such slots are
                            // skipped.
                            OBDELIXForm = OBDELIXFormItem.FormInstances(j);
                            if (OBDELIXForm != null)
                            {
                                // A form is notified only if it is visible and its stored
                                // outlookWindowHandle equals the inspector window. A hidden form
                                // on the same inspector gets no OnOBDELIXNewInspector call.
                                VisibleOuterForm = ((IntPtr)OBDELIXForm.outlookWindowHandle == InspectorArgs.InspectorWindowHandle && OBDELIXForm.Visible);
                                if (VisibleOuterForm)
                                {
                                    OBDELIXNewInspectorEventsArg = new SelveRenForm.OBDELIXNewInspectorEventArgs(InspectorArgs.InspectorWindowHandle);
                                    // The event arguments are disposed even if the form's handler
                                    // throws. The exception still propagates.
                                    try
                                    {
                                        OBDELIXForm.OnOBDELIXNewInspector(OBDELIXNewInspectorEventsArg);
                                    }
                                    finally
                                    {
                                        OBDELIXNewInspectorEventsArg.Dispose();
                                    }
                                }
                            }
                        } //j
                    } //foreach
                }

                CheckAndRunRefreshInspectorTabWatchObject(InspectorArgs);
            }
        }

        /// <summary>
        /// Does nothing when no inspector wrapper is registered for the window. Otherwise the
        /// wrapper's resize watching is paused while the emulate window is resized and the matching
        /// items hide their inspector forms. The finally clears the pause flag, so an exception
        /// cannot leave resize watching stopped.
        /// </summary>
        private void DoWordInspectorPreviewOn(SelveRenInspectorArguments InspectorArgs)
        {
            Log.AddMessage("DoWordInspectorPreviewOn");
            OlInspectorEvents_BaseLogic InspectorEvents = null;
            GetRegisterInspectorEvents(InspectorArgs.InspectorWindowHandle, ref InspectorEvents);
            if (InspectorEvents != null)
            {
                InspectorEvents.ControlResizeWindowWatchObjectPause = true;
                try
                {
                    if (InspectorEvents.controlResizeWindowWatchObject != null)
                    {
                        // The size is sent before the forms are hidden. A missing resize watch
                        // object just skips this step.
                        InspectorEvents.controlResizeWindowWatchObject.SendSizeToEmulateWindow(false);
                    }

                    for (int i = 0; i < Items.Count; i++)
                    {
                        if (Items[i].CorrespondInspectorContext(InspectorArgs))
                        {
                            Items[i].HideInspectorForms(InspectorArgs);
                        }
                    }
                }
                finally
                {
                    InspectorEvents.ControlResizeWindowWatchObjectPause = false;
                }
            }
        }

        /// <summary>
        /// Re-runs the dock layout for the explorer when backstage closes. A zero handle or an
        /// explorer that is not registered leaves everything as it is.
        /// </summary>
        internal void DoBackStageHide(IntPtr ExplorerWindowHandle)
        {
            if (ExplorerWindowHandle != IntPtr.Zero)
            {
                object ExplorerObj = null;
                GetRegisterExplorer(ExplorerWindowHandle, ref ExplorerObj);
                if (ExplorerObj != null)
                {
                    SelveRenExplorerArguments ExplorerArgs = new SelveRenExplorerArguments(this, ExplorerObj, SelveRenCodeContext.NewExplorer);
                    ProcessDockLayout(ExplorerArgs);
                }
            }
        }

        internal void DoBackStageShow(IntPtr ExplorerWindowHandle)
        {
        }

        /// <summary>
        /// Acts only on Outlook 2010 or later. When the task pane becomes visible, param.appHandle
        /// is mapped to its application window, and the dock layout of the registered explorer
        /// there is processed. When the pane hides, forms are hidden only if the window
        /// param.appHandle itself is no longer visible. The hide path uses the raw handle, while
        /// the show path uses the mapped handle.
        /// </summary>
        internal void DoCTPVisibleChanged(ADXCTPVisibleParams param)
        {
            if (outlookVersion >= OBDELIXOutlookVersion.v2010)
            {
                if (param.visible)
                {
                    IntPtr AppHandle = WindowsAPI.GetAppHandle(new IntPtr(param.appHandle));
                    if (AppHandle != IntPtr.Zero)
                    {
                        object ExplorerObj = null;
                        GetRegisterExplorer(AppHandle, ref ExplorerObj);
                        if (ExplorerObj != null)
                        {
                            SelveRenExplorerArguments ExplorerArgs = new SelveRenExplorerArguments(this, ExplorerObj, SelveRenCodeContext.NewExplorer);
                            ProcessDockLayout(ExplorerArgs);
                        }
                    }
                }
                else
                {
                    // If the task pane hides while its window stays visible, every add-in's forms
                    // are left as they are.
                    if(!WindowsAPI.IsWindowVisible(new IntPtr(param.appHandle)))
                        HideAllFormsInAllAddins(new IntPtr(param.appHandle));
                }
            }
        }

        /// <summary>
        /// Counterpart of DoWordInspectorPreviewOn. Matching items show their inspector forms again
        /// with the PreviewOff cause and the flag set to true. No wrapper lookup or resize pause is
        /// involved.
        /// </summary>
        private void DoWordInspectorPreviewOff(SelveRenInspectorArguments InspectorArgs)
        {
            Log.AddMessage("DoWordInspectorPreviewOff");
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].CorrespondInspectorContext(InspectorArgs))
                {
                    DoInspectorFormShow(Items[i], InspectorArgs, true, SelveRenCauseInspectorFormShowing.PreviewOff);
                }
            }
        }

        /// <summary>
        /// Hides in a fixed order. First every add-in's forms in the inspector region layout
        /// window, then this manager's inspector forms, then the client subpane service form. The
        /// emulate window is deleted last, after the forms on it are hidden.
        /// </summary>
        private void DoInspectorWindowHide(SelveRenInspectorArguments InspectorArgs)
        {
            using (LogEvent logEvent = new LogEvent("DoInspectorWindowHide"))
            {
                HideAllFormsInAllAddins(GetInspectorRegionLayoutWindowHandle(InspectorArgs));

                if (InspectorArgs.IsWordMailInspector)
                {
                    HideInspectorForms(InspectorArgs);
                }
                else
                {
                    HideInspectorForms(InspectorArgs);
                }

                HideClientSubpaneServiceForm(InspectorArgs);

                // Without a registered wrapper the emulate window is left alone, but the forms
                // above are still hidden.
                OlInspectorEvents_BaseLogic InspectorEvents = null;
                GetRegisterInspectorEvents(InspectorArgs.InspectorWindowHandle, ref InspectorEvents);
                if (InspectorEvents != null)
                {
                    InspectorEvents.DeleteEmulateWindow();
                }
            }
        }

        /// <summary>
        /// Returns early until the add-in has initialized. Then it raises the navigation pane show
        /// event with true for this bar variant, and shows forms only for items whose layout is the
        /// Outlook bar. An exception from the event handler is logged locally so the forms are
        /// still shown. The outer catch covers the form loop.
        /// </summary>
        private void DoOutlookBarShow(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoOutlookBarShow");
            try
            {
                if (!SelveRenFormsManager.State.WasAddinInitialize) return;

                if (_navigationPaneShow != null)
                {
                    NavigationPaneShowEventArgs OBDELIXNavigationPaneShowEventArgs = new NavigationPaneShowEventArgs(true);
                    try
                    {                     
                        // The scope object wraps only the delegate call with
                        // EventOptions.LockRegionState, and disposing it ends the scope even when
                        // the handler throws.
                        using (new OBDELIXEventRaising("OBDELIXNavigationPaneShow", EventOptions.LockRegionState))
                        {
                            _navigationPaneShow(this, OBDELIXNavigationPaneShowEventArgs);
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.ProcessError(e, this, this.GetType().Name + "." +
                            MethodInfo.GetCurrentMethod().Name);
                    }
                    finally
                    {
                        OBDELIXNavigationPaneShowEventArgs.Dispose();
                    }
                }

                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].CorrespondExplorerContext(ExplorerArgs) && Items[i].IsOutlookBarLayout)
                        DoExplorerFormShow(Items[i], ExplorerArgs);
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessError(e, this, this.GetType().Name + "." +
                    MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Same flow as DoOutlookBarShow, but it passes false and shows navigation pane layout
        /// items. There is no catch: a handler exception propagates after the arguments are
        /// disposed, and the form loop is skipped.
        /// </summary>
        private void DoFolderListShow(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoFolderListShow");
            if (!SelveRenFormsManager.State.WasAddinInitialize) return;

            if (_navigationPaneShow != null)
            {
                NavigationPaneShowEventArgs OBDELIXNavigationPaneShowEventArgs = new NavigationPaneShowEventArgs(false);
                try
                {
                    using (new OBDELIXEventRaising("OBDELIXNavigationPaneShow", EventOptions.LockRegionState))
                    {
                        _navigationPaneShow(this, OBDELIXNavigationPaneShowEventArgs);
                    }
                }
                finally
                {
                    OBDELIXNavigationPaneShowEventArgs.Dispose();
                }
            }
            
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].CorrespondExplorerContext(ExplorerArgs) && Items[i].IsNavigationPaneLayout)
                    DoExplorerFormShow(Items[i], ExplorerArgs);
            }
        }

        /// <summary>
        /// Starts watching reading pane moves on 2003 or later only. The message handler routing to
        /// OnMoveReadingPaneWindow is registered on the receiver window once per type, because the
        /// Exists check blocks duplicates. A new MoveReadingPaneWindowWatchObject is added to
        /// _watchEngine on every call that finds a window, so repeated calls add one each.
        /// </summary>
        private void ReceiverAddMoveReadingPaneWindowMessage(SelveRenExplorerArguments ExplorerArgs)
        {
            if (outlookVersion < OBDELIXOutlookVersion.v2003)
                return;

            IntPtr AppWindowHandle = outlookHandleFinder.GetAppWindowHandle((int)OutlookVersion, 10, ExplorerArgs.ExplorerWindowHandle);                
            IntPtr MsoDockTopWindowHandle;
            // The dock top window is only looked up from 2010 on. Older versions pass IntPtr.Zero
            // to the watch object.
            if (outlookVersion >= OBDELIXOutlookVersion.v2010)
                MsoDockTopWindowHandle = outlookHandleFinder.GetMsoDockTopWindowHandle((int)OutlookVersion, ExplorerArgs.ExplorerWindowHandle);
            else
                MsoDockTopWindowHandle = IntPtr.Zero;
            if (AppWindowHandle != IntPtr.Zero)
            {                
                if (!_receiverWindow.Exists(typeof(MoveReadingPaneWindowMessage)))
                {
                    _receiverWindow.AddReceiverCustomMessage(new MoveReadingPaneWindowMessage(ReceiverWindowHandle, 
                        new MoveReadingPaneWindow_EventHandler(this.OnMoveReadingPaneWindow)));
                }
                MoveReadingPaneWindowWatchObject MoveReadingPaneWindowHook = new MoveReadingPaneWindowWatchObject((int)OutlookVersion, ReceiverWindowHandle, ExplorerArgs.ExplorerWindowHandle, 
                    AppWindowHandle, MsoDockTopWindowHandle);
                _watchEngine.Add(MoveReadingPaneWindowHook);
            }
        }

        /// <summary>
        /// Records the incoming reading pane layout in _readingPaneLayout even before
        /// initialization is checked. It then recomputes the layout from the live windows and
        /// overwrites ExplorerArgs.ReadingPaneLayout. _readingPaneLayout keeps the incoming value,
        /// while subscribers and forms see the recomputed one. After the event, matching reading
        /// pane items show their forms, calendar preview layouts are refreshed, and move watching
        /// is registered.
        /// </summary>
        private void DoReadingPaneShow(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoReadingPaneShow");
            try
            {
                _readingPaneLayout = ExplorerArgs.ReadingPaneLayout;

                if (!SelveRenFormsManager.State.WasAddinInitialize) return;

                IntPtr AppWindowHandle = outlookHandleFinder.GetAppWindowHandle((int)OutlookVersion, 
                    10, ExplorerArgs.ExplorerWindowHandle);
                IntPtr MsoDockTopWindowHandle;
                if (outlookVersion >= OBDELIXOutlookVersion.v2010)
                    MsoDockTopWindowHandle = outlookHandleFinder.GetMsoDockTopWindowHandle((int)OutlookVersion, ExplorerArgs.ExplorerWindowHandle);
                else
                    MsoDockTopWindowHandle = IntPtr.Zero;
                // Version and both window handles go to CurrentLayout. On versions before 2010 the
                // dock top handle is IntPtr.Zero.
                ExplorerArgs.ReadingPaneLayout = MoveReadingPaneWindowWatchObject.CurrentLayout((int)OutlookVersion, AppWindowHandle, MsoDockTopWindowHandle);

                if (_readingPaneShow != null)
                {
                    ReadingPaneShowEventArgs ReadingPaneShowEventArgs = new ReadingPaneShowEventArgs(ExplorerArgs.ReadingPaneLayout);
                    try
                    {
                        using (new OBDELIXEventRaising("OBDELIXReadingPaneShow", EventOptions.LockRegionState))
                        {
                            _readingPaneShow(this, ReadingPaneShowEventArgs);
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.ProcessError(e, this, this.GetType().Name + "." +
                            MethodInfo.GetCurrentMethod().Name);
                    }
                    finally
                    {
                        ReadingPaneShowEventArgs.Dispose();
                    }
                }

                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].CorrespondExplorerContext(ExplorerArgs) && Items[i].IsReadingPaneLayout)
                        DoExplorerFormShow(Items[i], ExplorerArgs);
                }
                
                // Runs after the reading pane forms are shown, so the preview layouts are rebuilt
                // around them. Move watching is registered last.
                RefreshCalendarPreviewTaskOrEmailFormLayouts(ExplorerArgs);
                ReceiverAddMoveReadingPaneWindowMessage(ExplorerArgs);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessError(e, this, this.GetType().Name + "." +
                    MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Deletes the uncached forms of matching Outlook bar items, then hides the remaining ones.
        /// Only after that does it raise the hide event with true, so subscribers hear of it once
        /// the forms are gone. Handler errors are logged locally, and the outer catch covers the
        /// form cleanup.
        /// </summary>
        private void DoOutlookBarHide(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoOutlookBarHide");
            try
            {
                DeleteContextedNotCachedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.OutlookBar);
                HideContextedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.OutlookBar);

                if (_navigationPaneHide != null)
                {
                    NavigationPaneHideEventArgs OBDELIXNavigationPaneHideEventArgs = new NavigationPaneHideEventArgs(true);
                    try
                    {
                        using (new OBDELIXEventRaising("OBDELIXNavigationPaneHide", EventOptions.LockRegionState))
                        {
                            _navigationPaneHide(this, OBDELIXNavigationPaneHideEventArgs);
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.ProcessError(e, this, this.GetType().Name + "." +
                            MethodInfo.GetCurrentMethod().Name);
                    }
                    finally
                    {
                        OBDELIXNavigationPaneHideEventArgs.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessError(e, this, this.GetType().Name + "." +
                    MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Same delete, hide and raise sequence for the navigation pane group, passing false.
        /// Without a catch, a cleanup or handler exception propagates to the caller.
        /// </summary>
        private void DoFolderListHide(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoFolderListHide");
            DeleteContextedNotCachedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.NavigationPane);
            HideContextedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.NavigationPane);

            if (_navigationPaneHide != null)
            {
                NavigationPaneHideEventArgs OBDELIXNavigationPaneHideEventArgs = new NavigationPaneHideEventArgs(false);
                try
                {
                    using (new OBDELIXEventRaising("OBDELIXNavigationPaneHide", EventOptions.LockRegionState))
                    {
                        _navigationPaneHide(this, OBDELIXNavigationPaneHideEventArgs);
                    }
                }
                finally
                {
                    OBDELIXNavigationPaneHideEventArgs.Dispose();
                }
            }
        }

        /// <summary>
        /// Unlike DoFolderListHide, it first hides every add-in's forms found in the navigation
        /// pane layout window, and only then cleans up this manager's navigation pane items. The
        /// hide event carries false, as for the folder list.
        /// </summary>
        private void DoNavigationPaneHide(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoNavigationPaneHide");
           
            IntPtr NavigationPaneLayoutWindowHandle = GetNavigationPaneLayoutWindowHandle(ExplorerArgs);
            HideAllFormsInAllAddins(NavigationPaneLayoutWindowHandle);
            DeleteContextedNotCachedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.NavigationPane);
            HideContextedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.NavigationPane);

            if (_navigationPaneHide != null)
            {
                NavigationPaneHideEventArgs OBDELIXNavigationPaneHideEventArgs = new NavigationPaneHideEventArgs(false);
                try
                {
                    using (new OBDELIXEventRaising("OBDELIXNavigationPaneHide", EventOptions.LockRegionState))
                    {
                        _navigationPaneHide(this, OBDELIXNavigationPaneHideEventArgs);
                    }
                }
                finally
                {
                    OBDELIXNavigationPaneHideEventArgs.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs the same cleanup as DoNavigationPaneHide but raises the minimize event instead of
        /// the hide event. Both the handler call and the whole method are wrapped in catches that
        /// log and continue.
        /// </summary>
        private void DoNavigationPaneMinimize(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoNavigationPaneMinimize");
            try
            {
                IntPtr NavigationPaneLayoutWindowHandle = GetNavigationPaneLayoutWindowHandle(ExplorerArgs);
                HideAllFormsInAllAddins(NavigationPaneLayoutWindowHandle);
                DeleteContextedNotCachedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.NavigationPane);
                HideContextedExplorerForms(ExplorerArgs, SelveRenExplorerLayoutGroups.NavigationPane);

                if (_navigationPaneMinimize != null)
                {
                    NavigationPaneMinimizeEventArgs OBDELIXNavigationPaneMinimizeEventArgs = new NavigationPaneMinimizeEventArgs();                    
                    try
                    {                        
                        using (new OBDELIXEventRaising("OBDELIXNavigationPaneMinimize", EventOptions.LockRegionState))
                        {
                            _navigationPaneMinimize(this, OBDELIXNavigationPaneMinimizeEventArgs);
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.ProcessError(e, this, this.GetType().Name + "." +
                            MethodInfo.GetCurrentMethod().Name);
                    }
                    finally
                    {
                        OBDELIXNavigationPaneMinimizeEventArgs.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessError(e, this, this.GetType().Name + "." +
                    MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Same steps as DoFolderListShow: an init check, the show event with false, then the
        /// navigation pane layout items. Handler exceptions propagate.
        /// </summary>
        private void DoNavigationPaneShow(SelveRenExplorerArguments ExplorerArgs)
        {
            Log.AddMessage("DoNavigationPaneShow");
            if (!SelveRenFormsManager.State.WasAddinInitialize) return;

            if (_navigationPaneShow != null)
            {
                NavigationPaneShowEventArgs NavigationPaneShowEventArgs = new NavigationPaneShowEventArgs(false);
                try
                {
                    using (new OBDELIXEventRaising("OBDELIXNavigationPaneShow", EventOptions.LockRegionState))
                    {
                        _navigationPaneShow(this, NavigationPaneShowEventArgs);
                    }
                }
                finally
                {
                    NavigationPaneShowEventArgs.Dispose();
                }
            }
            
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].CorrespondExplorerContext(ExplorerArgs) && Items[i].IsNavigationPaneLayout)
                    DoExplorerFormShow(Items[i], ExplorerArgs);
            }
        }

        /// <summary>
        /// Re-runs ExplorerFormsHideShow for matching calendar-preview, task or email layout items
        /// while ObdelixLockWindowUpdate is applied to the explorer window. Items whose
        /// ExplorerLayout is the enum value 1065 are skipped.
        /// </summary>
        private void RefreshCalendarPreviewTaskOrEmailFormLayouts(SelveRenExplorerArguments ExplorerArgs)
        {
            ObdelixLockWindowUpdate(ExplorerArgs.ExplorerWindowHandle);
            try
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].CorrespondExplorerContext(ExplorerArgs) && Items[i].IsCalendarPreviewTaskOrEmailFormLayout)
                    {
                        if (Items[i].ExplorerLayout != (SelveRenExplorerLayout)1065)
                            Items[i].ExplorerFormsHideShow();
                    }
                }
            }
            finally
            {
                // The second call, with IntPtr.Zero, sits in finally, so it runs even if an item
                // throws during the refresh.
                ObdelixLockWindowUpdate(IntPtr.Zero);
            }
        }
    }
}
