/*
 * Gathers, for one inspector window, the inspector COM object, its current item, the item's parent
 * folder and facts derived from them, along with the service form registered for that window. The
 * constructor fills these in a fixed order, skips item data for close and unregister contexts, and
 * on any failure releases what it took and rethrows. Whether the inspector is in read or compose
 * mode is worked out lazily, from the item type, its sent state or its editor state, the first
 * time InspectorMode is read. The instance owns the three COM references until Dispose releases
 * them.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using ObroVik.Extensions;

namespace ObroVik.OL
{
    internal class SelveRenInspectorArguments : IDisposable
    {
        /// <summary>
        /// Copied from the matching inspector entry by InitializeServiceForms. Dispose only clears
        /// this reference and does not dispose the form.
        /// </summary>
        internal OBDELIXForm InspectorRegionServiceForm = null;

        /// <summary>
        /// True when the item types include the mail or post flag; only then is
        /// MailPostInspectorType set to anything other than Unknown.
        /// </summary>
        private bool _isMailPost = false;
        private bool _changingInspectorWindowHandle = false;

        /// <summary>
        /// Can be read or written only while CodeContext is RefreshInspectorTab.
        /// </summary>
        private IntPtr windowHandle = IntPtr.Zero;
        private object inspectorObj = null;
        private IntPtr inspectorWindowHandle = IntPtr.Zero;
        /// <summary>
        /// Parent folder COM object, kept only when its Class is 2; any other parent is released
        /// and left null.
        /// </summary>
        private object parentFolderObj = null;
        private string parentFolderEntryID = string.Empty;
        private string parentFullFolderName = string.Empty;
        private object itemObj = null;
        private int itemClass = 0;
        private string messageClass = string.Empty;
        private SelveRenInspectorItemTypes inspectorItemTypes = SelveRenInspectorItemTypes.olUnknown;
        private string inspectorItemTypeCaption = string.Empty;

        private SelveRenMailPostInspectorType mailPostInspectorType = SelveRenMailPostInspectorType.Unknown;
        /// <summary>
        /// Meaningful only after the first read of InspectorMode has set calculatedInspectorMode.
        /// </summary>
        private SelveRenInspectorMode inspectorMode = SelveRenInspectorMode.Read;
        private bool calculatedInspectorMode = false;

        private SelveRenCodeContext codeContext;

        /// <summary>
        /// Order matters here: the item type must be known before InitMailPostInspectorType reads
        /// InspectorItemTypes, and the folder strings need the parent folder. For the
        /// InspectorClose and UnregisterInspector contexts, no item, folder or type is read, so
        /// those keep their defaults.
        /// </summary>
        public SelveRenInspectorArguments(SelveRenFormsManager FormsManager, object InspectorObj, object ItemObj, IntPtr InspectorWindowHandle, SelveRenCodeContext CodeContext)
        {
            Log.AddMessage("SelveRenInspectorArguments: " + CodeContext.ToString() + ", ItemObjIsNull=" + (ItemObj == null).ToString() + String.Format(", Handle = {0:X}", (int)InspectorWindowHandle));
            this.codeContext = CodeContext;
            this.windowHandle = IntPtr.Zero;
            // The field already starts as Unknown, so this assignment changes nothing and logs
            // nothing.
            MailPostInspectorType = SelveRenMailPostInspectorType.Unknown;
            this._changingInspectorWindowHandle = CodeContext == SelveRenCodeContext.ChangingInspectorWindowHandle;
            try
            {
                inspectorWindowHandle = InspectorWindowHandle;
                try
                {
                    // If wrapping the inspector fails, the constructor returns early: inspectorObj
                    // is null, no item is read and InitializeServiceForms is not called.
                    this.inspectorObj = OutlookUtils.NewRefObj(InspectorObj);
                }
                catch
                {
                    this.inspectorObj = null;
                    return;
                }
                this.itemObj = null;

                if (CodeContext != SelveRenCodeContext.InspectorClose && CodeContext != SelveRenCodeContext.UnregisterInspector)
                {
                    // The inspector's own current item is preferred; the ItemObj argument is used
                    // only when no inspector object is available.
                    if (this.inspectorObj != null)
                    {
                        this.itemObj = OutlookUtils.GetInspectorCurrentItem(this.inspectorObj);
                    }
                    else
                    {
                        Log.AddMessage("this.itemObj = ItemObj");
                        this.itemObj = ItemObj != null ? OutlookUtils.NewRefObj(ItemObj) : null;
                    }
                    if (this.itemObj != null)
                    {
                        Log.AddMessage("this.itemObj != null");
                        try
                        {
                            // Parent is read late-bound through reflection. Any failure releases a
                            // partly obtained folder, and construction continues with
                            // parentFolderObj null.
                            this.parentFolderObj = this.itemObj.GetType().InvokeMember("Parent", BindingFlags.GetProperty, null, this.itemObj, new object[] { });
                            if (this.parentFolderObj != null)
                            {
                                int folderClass = Convert.ToInt32(this.parentFolderObj.GetType().InvokeMember("Class", BindingFlags.GetProperty, null, this.parentFolderObj, new object[] { }));
                                if (folderClass != 2)
                                {
                                    Log.AddWarning("itemObj.Parent.Class is not Folder = " + folderClass.ToString());
                                    Globals.ReleaseComObject(this.parentFolderObj);
                                    this.parentFolderObj = null;
                                }
                                else
                                {
                                    Log.AddMessage("itemObj.Parent.Class = " + folderClass.ToString());
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            Log.AddWarning("itemObj.Parent error [outside inspector]: " + exp.Message);
                            if (this.parentFolderObj != null)
                            {
                                Globals.ReleaseComObject(this.parentFolderObj);
                            }
                            this.parentFolderObj = null;
                        }

                        try
                        {
                            // A failed Class read leaves itemClass at 0, which is then converted
                            // like any other class value.
                            this.itemClass = Convert.ToInt32(this.itemObj.GetType().InvokeMember("Class", BindingFlags.GetProperty, null, this.itemObj, new object[] { }));
                        }
                        catch
                        {
                            this.itemClass = 0;
                        }

                        this.inspectorItemTypes = Globals.ConvertItemClassToOlInspectorItemTypes(this.itemClass);
                        this.inspectorItemTypeCaption = Globals.ConvertItemClassToString(this.itemClass);
                        // Uses a flag test, so an item type with either the mail bit or the post
                        // bit counts.
                        _isMailPost = ((this.inspectorItemTypes & SelveRenInspectorItemTypes.olMail) == SelveRenInspectorItemTypes.olMail) || ((this.inspectorItemTypes & SelveRenInspectorItemTypes.olPost) == SelveRenInspectorItemTypes.olPost);
                        if (_isMailPost)
                        {
                            InitMailPostInspectorType(FormsManager);
                        }
                        this.messageClass = OutlookUtils.GetItemMessageClass(this.itemObj);
                    }
                    if (this.parentFolderObj != null)
                    {
                        Log.AddMessage("Before getiing parentFullFolderName");
                        this.parentFullFolderName = OutlookUtils.GetFullFolderName(this.parentFolderObj);
                        Log.AddMessage("Before getiing parentFolderEntryID");
                        this.parentFolderEntryID = OutlookUtils.GetFolderEntryID(this.parentFolderObj);
                    }
                }

                // Runs for every context, including close and unregister, and uses the handle
                // stored above.
                InitializeServiceForms(FormsManager, this.InspectorWindowHandle);
            }
            catch (Exception exp)
            {
                Log.AddWarning("SelveRenInspectorArguments error: " + exp.Message);
                // Releases any COM objects already taken before the exception passes on to the
                // caller.
                Dispose();
                throw;
            }
        }

        public bool IsMailPost { get { return _isMailPost; } }
        

        /// <summary>
        /// Decides read or compose from the item's own state. Item kinds with a Sent flag give Read
        /// when sent and Compose otherwise, reports give Read, and the other listed kinds give
        /// Compose. Unknown item types and editor types throw, and SetInspectorMode turns that into
        /// a default mode.
        /// </summary>
        private static SelveRenInspectorMode GetInspectorMode(object InspectorObj, IntPtr InspectorWindowHandle, object ItemObj, OBDELIXOutlookVersion OutlookVersion)
        {
            int itemClass = 0;
            try
            {
                // A null item or a failed Class read gives class 0.
                itemClass = Convert.ToInt32(ItemObj.GetType().InvokeMember("Class", BindingFlags.GetProperty, null, ItemObj, new object[] { }));
            }
            catch
            {
                itemClass = 0;
            }
            SelveRenInspectorItemTypes inspectorItemTypes = Globals.ConvertItemClassToOlInspectorItemTypes(itemClass);

            switch (inspectorItemTypes)
            {
                case SelveRenInspectorItemTypes.olRecipient:
                    return SelveRenInspectorMode.Compose;

                case SelveRenInspectorItemTypes.olAppointment:
                    return SelveRenInspectorMode.Compose;

                case SelveRenInspectorItemTypes.olMeetingRequest:
                case SelveRenInspectorItemTypes.olMeetingCancellation:
                case SelveRenInspectorItemTypes.olMeetingResponseNegative:
                case SelveRenInspectorItemTypes.olMeetingResponsePositive:
                case SelveRenInspectorItemTypes.olMeetingResponseTentative:
                    {
                        // The wrapper is created with both flags false and disposed as soon as
                        // Sent has been read.
                        using (MeetingItemWrapper meetingItem = new MeetingItemWrapper(ItemObj, false, false))
                        {
                            if (meetingItem.Sent)
                            {
                                return SelveRenInspectorMode.Read;
                            }
                            else
                            {
                                return SelveRenInspectorMode.Compose;
                            }
                        }
                    }
                case SelveRenInspectorItemTypes.olContact:
                    return SelveRenInspectorMode.Compose;

                case SelveRenInspectorItemTypes.olJournal:
                    return SelveRenInspectorMode.Compose;

                case SelveRenInspectorItemTypes.olMail:
                    {
                        using (MailItemWrapper mailItem = new MailItemWrapper(ItemObj, false, false))
                        {
                            if (mailItem.Sent)
                            {
                                return SelveRenInspectorMode.Read;
                            }
                            else
                            {
                                return SelveRenInspectorMode.Compose;
                            }
                        }
                    }
                case SelveRenInspectorItemTypes.olPost:
                    {
                        Utils.OlEditorType editorType = Utils.OlEditorType.olEditorWord;
                        // The editor type defaults to Word and is asked from the inspector only
                        // when the version value is 11 or lower; later versions always take the
                        // Word branch.
                        if ((int)OutlookVersion <= 11) editorType = (Utils.OlEditorType)OutlookUtils.GetInspectorEditorType(InspectorObj);

                        switch (editorType)
                        {
                            case Utils.OlEditorType.olEditorWord:
                                object objWord = OutlookUtils.GetInspectorWordEditor(InspectorObj);
                                if (objWord != null)
                                {
                                    // A protection type of -1 gives Compose and any other value
                                    // gives Read; having no Word editor at all also gives Compose.
                                    int type = OutlookUtils.GetWordEditorProtectionType(objWord);
                                    if (type == -1)
                                    {
                                        return SelveRenInspectorMode.Compose;
                                    }
                                    else
                                    {
                                        return SelveRenInspectorMode.Read;
                                    }
                                }
                                else
                                {
                                    return SelveRenInspectorMode.Compose;
                                }
                            case Utils.OlEditorType.olEditorHTML:
                                object htmlObject = OutlookUtils.GetInspectorHTMLEditor(InspectorObj);
                                string designMode = OutlookUtils.GetHTMLEditorDesignMode(htmlObject);
                                // The design mode string is compared with "on" through
                                // CompareOBDELIXStrings; any other value gives Read.
                                if (Globals.CompareOBDELIXStrings(designMode, "on"))
                                {
                                    return SelveRenInspectorMode.Compose;
                                }
                                else
                                {
                                    return SelveRenInspectorMode.Read;
                                }

                            case Utils.OlEditorType.olEditorText:
                            case Utils.OlEditorType.olEditorRTF:
                                // Text and RTF editors are judged by the style of their content
                                // window. A zero handle throws, which SetInspectorMode turns into
                                // the fallback mode.
                                IntPtr contentHandle = Utils.GetTextDocumentHandle((int)OutlookVersion, editorType, InspectorWindowHandle);
                                if (contentHandle == IntPtr.Zero)
                                {
                                    throw new Exception("GetInspectorMode: TextDocumentHandle = 0.");
                                }

                                int windowLong = (int)(IntPtr)WindowsAPI.GetWindowLongCheckUnicode(contentHandle, WindowsAPI.GWL_STYLE);
                                // The 0x800 style bit is read as the read-only flag. For example,
                                // a style of 0x50A00844 has that bit set and gives Read.
                                bool readOnly = (windowLong & 0x800) > 0;
                                if (readOnly)
                                {
                                    return SelveRenInspectorMode.Read;
                                }
                                else
                                {
                                    return SelveRenInspectorMode.Compose;
                                }
                            default:
                                throw new Exception("Unknown EditorType");
                        }
                    }
                case SelveRenInspectorItemTypes.olTask:
                    return SelveRenInspectorMode.Compose;

                case SelveRenInspectorItemTypes.olTaskRequest:
                case SelveRenInspectorItemTypes.olTaskRequestUpdate:
                case SelveRenInspectorItemTypes.olTaskRequestAccept:
                case SelveRenInspectorItemTypes.olTaskRequestDecline:
                    return SelveRenInspectorMode.Compose;

                case SelveRenInspectorItemTypes.olDistributionList:
                    return SelveRenInspectorMode.Compose;

                case SelveRenInspectorItemTypes.olReport:
                    return SelveRenInspectorMode.Read;

                case SelveRenInspectorItemTypes.olSharing:
                    using (SharingItemWrapper sharingItem = new SharingItemWrapper(ItemObj, false, false))
                    {
                        if (sharingItem.Sent)
                        {
                            return SelveRenInspectorMode.Read;
                        }
                        else
                        {
                            return SelveRenInspectorMode.Compose;
                        }
                    }
                case SelveRenInspectorItemTypes.olMobile:
                    using (MobileItemWrapper mobileItem = new MobileItemWrapper(ItemObj, false, false))
                    {
                        if (mobileItem.Sent)
                        {
                            return SelveRenInspectorMode.Read;
                        }
                        else
                        {
                            return SelveRenInspectorMode.Compose;
                        }
                    }
                default:
                    // Any item type not listed above, including olUnknown, ends up here.
                    throw new Exception("GetInspectorMode: Unknown inspectorItemTypes" + inspectorItemTypes);
            }
        }

        /// <summary>
        /// Any exception from GetInspectorMode is logged and replaced: Compose when the item type
        /// is exactly olMail, Read for everything else.
        /// </summary>
        private void SetInspectorMode(SelveRenInspectorItemTypes inspectorItemTypes)
        {
            try
            {
                inspectorMode = GetInspectorMode(this.InspectorObj, this.InspectorWindowHandle, itemObj, SelveRenFormsManager.Singleton.OutlookVersion);
            }
            catch (Exception exc)
            {
                if (inspectorItemTypes == SelveRenInspectorItemTypes.olMail)
                {
                    Log.AddException(exc.Message, "SetInspectorMode: " + Environment.NewLine + exc.StackTrace);
                    inspectorMode = SelveRenInspectorMode.Compose; // if error then mail is composed
                }
                else
                {
                    Log.AddException(exc.Message, "SetInspectorMode: " + Environment.NewLine + exc.StackTrace);
                    inspectorMode = SelveRenInspectorMode.Read; // if error then any item is read
                }
            }
        }

        /// <summary>
        /// The region and complete-replacement layouts share the single region form; every other
        /// layout gets null.
        /// </summary>
        internal OBDELIXForm GetServiceForm(SelveRenInspectorLayout InspectorLayout)
        {
            switch (InspectorLayout)
            {
                case SelveRenInspectorLayout.InspectorRegion:
                case SelveRenInspectorLayout.CompleteReplacement:
                    return this.InspectorRegionServiceForm;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Uses the first inspector entry whose handle matches and stops there. With no match, or a
        /// match that has no form, InspectorRegionServiceForm stays null.
        /// </summary>
        private void InitializeServiceForms(SelveRenFormsManager FormsManager, IntPtr InspectorWindowHandle)
        {
            using (new LogIndent("InitializeServiceForms"))
            {
                for (int i = 0; i < FormsManager.inspectorsEvents.InspectorList.Count; i++)
                {
                    if ((FormsManager.inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).InspectorWindowHandle == InspectorWindowHandle)
                    {
                        if ((FormsManager.inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).InspectorRegionServiceForm != null)
                        {
                            this.InspectorRegionServiceForm = (FormsManager.inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).InspectorRegionServiceForm;
                        }
                        else
                        {
                            Log.AddMessage("InspectorRegionServiceForm is not set.");
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Versions 12 and above get Standard. For the three older versions listed below, the
        /// inspector is asked whether Word edits the mail or post, and any other version keeps the
        /// current value. Errors are logged and swallowed, so construction continues.
        /// </summary>
        private void InitMailPostInspectorType(SelveRenFormsManager FormsManager)
        {
            Log.AddMessage("InitMailInspectorType");
            Log.AddIndent();
            try
            {
                try
                {
                    if ((int)FormsManager.OutlookVersion >= 12)
                    {
                        mailPostInspectorType = SelveRenMailPostInspectorType.Standard;
                    }

                    if (FormsManager.OutlookVersion == OBDELIXOutlookVersion.v2000
                        || FormsManager.OutlookVersion == OBDELIXOutlookVersion.v2002
                        || FormsManager.OutlookVersion == OBDELIXOutlookVersion.v2003
                        )
                    {
                        // Reads the property filled in earlier by the constructor, so this must
                        // run after inspectorItemTypes is assigned. An item type that matches
                        // neither case leaves the value unchanged.
                        switch (InspectorItemTypes)
                        {
                            case SelveRenInspectorItemTypes.olMail:
                                if (OutlookUtils.IsWordMailInspector(this.inspectorObj))
                                {
                                    mailPostInspectorType = SelveRenMailPostInspectorType.WordEditor;
                                }
                                else
                                {
                                    mailPostInspectorType = SelveRenMailPostInspectorType.Standard;
                                }
                                break;
                            case SelveRenInspectorItemTypes.olPost:
                                if (OutlookUtils.IsWordPostInspector(this.inspectorObj))
                                {
                                    mailPostInspectorType = SelveRenMailPostInspectorType.WordEditor;
                                }
                                else
                                {
                                    mailPostInspectorType = SelveRenMailPostInspectorType.Standard;
                                }
                                break;
                        }
                    }
                    Log.AddMessage(String.Format("mailInspectorType = {0}, {1:X}", mailPostInspectorType, (int)inspectorWindowHandle));
                }
                catch (Exception exception)
                {
                    Log.AddException(exception.Message, "InitMailInspectorType " + Environment.NewLine + exception.StackTrace);
                }
            }
            finally
            {
                // Runs in finally so the log indent added above is always removed.
                Log.RemoveIndent();
            }
        }

        /// <summary>
        /// Each reference is set to null after it is released, so a second call finds nothing left
        /// to release. The constructor's catch also calls this method.
        /// </summary>
        public void Dispose()
        {
            if (this.inspectorObj != null)
            {
                Globals.ReleaseComObject(this.inspectorObj);
                this.inspectorObj = null;
            }
            if (this.itemObj != null)
            {
                Globals.ReleaseComObject(this.itemObj);
                this.itemObj = null;
            }
            if (this.parentFolderObj != null)
            {
                Globals.ReleaseComObject(this.parentFolderObj);
                this.parentFolderObj = null;
            }
            this.InspectorRegionServiceForm = null;
        }

        public bool ChangingInspectorWindowHandle
        {
            get
            {
                return _changingInspectorWindowHandle;
            }
        }

        /// <summary>
        /// Guarded by the current CodeContext, which can be changed, so whether access throws
        /// depends on the context at the moment of the call.
        /// </summary>
        public IntPtr WindowHandle
        {
            get
            {
                if (this.CodeContext != SelveRenCodeContext.RefreshInspectorTab)
                {
                    throw new Exception("Illegal using.");
                }
                return windowHandle;
            }
            set
            {
                if (this.CodeContext != SelveRenCodeContext.RefreshInspectorTab)
                {
                    throw new Exception("Illegal using.");
                }
                windowHandle = value;
            }
        }
        public SelveRenCodeContext CodeContext
        {
            get
            {
                return this.codeContext;
            }
            set
            {
                this.codeContext = value;
            }
        }
        public object InspectorObj
        {
            get
            {
                return inspectorObj;
            }
        }
        public IntPtr InspectorWindowHandle
        {
            get
            {
                return inspectorWindowHandle;
            }
        }
        public object ParentFolderObj
        {
            get
            {
                return parentFolderObj;
            }
        }
        public string ParentFolderEntryID
        {
            get
            {
                return parentFolderEntryID;
            }
        }
        public string ParentFullFolderName
        {
            get
            {
                return parentFullFolderName;
            }
        }
        public object ItemObj
        {
            get
            {
                return itemObj;
            }
        }
        public int ItemClass
        {
            get
            {
                return itemClass;
            }
        }
        public string MessageClass
        {
            get
            {
                return messageClass;
            }
        }
        public SelveRenInspectorItemTypes InspectorItemTypes
        {
            get
            {
                return inspectorItemTypes;
            }
        }
        public string InspectorItemTypeCaption
        {
            get
            {
                return inspectorItemTypeCaption;
            }
        }
        public SelveRenMailPostInspectorType MailPostInspectorType
        {
            get
            {
                return this.mailPostInspectorType;
            }
            set
            {
                if (value != mailPostInspectorType)
                {
                    SelveRenMailPostInspectorType oldValue = mailPostInspectorType;
                    mailPostInspectorType = value;
                    Log.AddMessage(String.Format("Change SelveRenInspectorArguments.MailPostInspectorType old: {0}, new {1} ", oldValue, mailPostInspectorType));
                }
            }
        }
        /// <summary>
        /// True only for WordEditor, which InitMailPostInspectorType assigns only for the three
        /// older versions.
        /// </summary>
        public bool IsWordMailInspector
        {
            get
            {
                return this.MailPostInspectorType == SelveRenMailPostInspectorType.WordEditor;
            }
        }
        /// <summary>
        /// The flag is set before the calculation, so the mode is worked out at most once per
        /// instance, on the first read rather than in the constructor.
        /// </summary>
        public SelveRenInspectorMode InspectorMode
        {
            get
            {
                if (!calculatedInspectorMode)
                {
                    calculatedInspectorMode = true;
                    SetInspectorMode(inspectorItemTypes);
                }
                return inspectorMode;
            }
        }
        /// <summary>
        /// The forms manager singleton recalculates this on every read, from the item types and the
        /// mail/post inspector type.
        /// </summary>
        public ObdelixItemType ContextInspectorObdelixItemType
        {
            get
            {
                return ObroVik.OL.SelveRenFormsManager.Singleton.GetInspectorObdelixItemType(this.InspectorItemTypes, this.MailPostInspectorType);
            }
        }
    }
}
