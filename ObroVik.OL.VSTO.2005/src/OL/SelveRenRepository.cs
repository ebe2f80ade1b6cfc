/*
 * Shared helpers for an Office add-in hosted in Outlook. The file holds a designer-visibility
 * attribute, two named mutexes with create and close calls, a typed collection of window handles,
 * a set of window-message objects, a static Globals class and a registry-backed view of Outlook's
 * mail editor options. Globals turns Outlook item class numbers into flag masks and display names
 * and tests masks against them. It also opens or creates HKCU registry paths one segment at a
 * time, writes and deletes a blank HTML page, and offers trimmed invariant-culture string
 * comparison. OutlookMailOptions splits one packed registry value into an editor half and a format
 * half, so changing one keeps the other. Many helpers catch and log their own failures, or return
 * a neutral value, rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ObroVik.Extensions;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;
using System.Threading;
using System.Reflection;

#pragma warning disable 1591

namespace ObroVik.OL
{
  #region SupportedInVisualDesignerAttribute
  [System.Runtime.InteropServices.ComVisible(false)]
  public class SupportedInVisualDesignerAttribute : System.Attribute
  {
    /// <summary>
    /// Defaults to true, so the parameterless constructor leaves the target visible; only the bool
    /// constructor can set it to false.
    /// </summary>
    private bool visible = true;
    public SupportedInVisualDesignerAttribute()
    {
    }

    public SupportedInVisualDesignerAttribute(bool visible)
    {
      this.visible = visible;
    }

    public bool Visible
    {
      get { return visible; }
    }

  }

  #endregion

  #region Internal classes
  /// <summary>
  /// Holds two named mutexes. They stay null until Create runs and again after Close, so Create
  /// must come before any use of either field. Because they are named, another process that opens
  /// the same name shares them.
  /// </summary>
  internal class Mutexes
  {
    public static ObroVik.Extensions.WindowsAPI.MutexBlock GetOutlookEventInstance(string Destination)
    {
      return null;
    }

    public static Mutex SELVERENWatchEngineSendMessage = null;
    public static Mutex SELVERENOutlookEvent = null;

    public static void Create()
    {
      // Passing false means the calling thread does not take ownership when the mutex is created.
      SELVERENWatchEngineSendMessage = new Mutex(false, "SELVERENWatchEngineSendMessageMutex");
      SELVERENOutlookEvent = new Mutex(false, "SELVERENOutlookEvent");
    }

    public static void Close()
    {
      Exception exMutexes;
      // Each mutex is closed in its own try block, so a failure on the first still lets the second
      // close. Failures are logged as warnings and are not rethrown.
      try
      {
        if (SELVERENOutlookEvent != null)
        {
          SELVERENOutlookEvent.Close();
          // Setting the field to null makes a repeated Close call skip this mutex.
          SELVERENOutlookEvent = null;
        }
      }
      catch (Exception ex)
      {
        exMutexes = ex;
        Log.AddWarning("Mutexes.Close.SELVERENOutlookEvent: " + exMutexes.Message);
      }
      try
      {
        if (SELVERENWatchEngineSendMessage != null)
        {
          SELVERENWatchEngineSendMessage.Close();
          SELVERENWatchEngineSendMessage = null;
        }
      }
      catch (Exception ex)
      {
        exMutexes = ex;
        Log.AddWarning("Mutexes.Close.SELVERENSendMessageMutex: " + exMutexes.Message);
      }
    }
  }

  /// <summary>
  /// Typed wrapper over CollectionBase that stores window handles as boxed IntPtr values in the
  /// untyped base list.
  /// </summary>
  internal sealed class IntPtrCollection :System.Collections.CollectionBase
  {
    bool disposed = false;

    public IntPtrCollection()
      : base()
    {
    }

    public void Dispose()
    {
      // The disposed flag lets only the first call clear the list; later calls do nothing.
      if (!disposed)
      {
        this.Clear();
        disposed=true;
      }
    }

    public IntPtr this[int index]
    {
      // Unboxes the stored handle. An index out of range throws ArgumentOutOfRangeException from
      // the base list.
      get { return (IntPtr)List[index]; }
      set{ List[index] = value; }
    }
    public IntPtr Add(IntPtr value)
    {
      // IList.Add returns the new index, or -1 when the item was not added. A negative index is
      // reported as IntPtr.Zero; otherwise the handle itself is handed back to the caller.
      return ((int)List.Add(value))<0 ? IntPtr.Zero : value;
    }
    public void Insert(int index, IntPtr value)
    {
      List.Insert(index,value);
    }
    /// <summary>
    /// Hides the base Clear and removes items one at a time from the front through RemoveAt, so the
    /// base per-item remove hooks run for every handle. A call made through a CollectionBase
    /// reference still reaches the base Clear.
    /// </summary>
    public new void Clear()
    {
      while (List.Count>0) this.RemoveAt(0);
    }
  }

  /// <summary>
  /// Static message objects, one per name string. The static field initializers create all of them
  /// together before the class is first used, and callers share these instances.
  /// </summary>
  internal class WatchEngineMessages
  {
    public static WinAPIMessage msgTest = new WinAPIMessage("WM_OBDELIX_TEST");
    public static WinAPIMessage msgSearchWindowEngineHide = new WinAPIMessage("WM_OBDELIX_SEARCH_WINDOW_ENGINE_HIDE");
    public static WinAPIMessage msgSearchWindowEngineShow = new WinAPIMessage("WM_OBDELIX_SEARCH_WINDOW_ENGINE_SHOW");
    public static WinAPIMessage msgDeleteEmulateWindow = new WinAPIMessage("WM_ADXDELETEEMULATEWINDOW");
    public static WinAPIMessage msgWindowEngineHide = new WinAPIMessage("WM_OBDELIX_WINDOW_ENGINE_HIDE");
    public static WinAPIMessage msgWordEditorHide = new WinAPIMessage("WM_OBDELIX_WORDEDITOR_HIDE");
    public static WinAPIMessage msgRemoveControlledResizeWindow = new WinAPIMessage("WM_REMOVECONTROLLEDRESIZEWINDOW");
    public static WinAPIMessage msgShowChildWindowMessage = new WinAPIMessage("WM_NET_ShowChildWindowMessage");
    public static WinAPIMessage msgNeedRefreshFoldersMessage = new WinAPIMessage("WM_OBDELIX_NeedRefreshFoldersMessage");
    public static WinAPIMessage msgCloseServiceFormForNotWordInspector = new WinAPIMessage("WM_OBDELIX_CLOSE_SERVICE_FORM_FOR_NOT_WORD_INSPECTOR");
    public static WinAPIMessage msgCloseSuperGridServiceForm = new WinAPIMessage("WM_OBDELIX_CLOSE_SUPERGRID_SERVICE_FORM");
    public static WinAPIMessage msgCloseReadingPaneServiceForm = new WinAPIMessage("WM_OBDELIX_CLOSE_READINGPANE_SERVICE_FORM");
    public static WinAPIMessage msgInformToShowDockLayout = new WinAPIMessage("WM_INFORMTOSHOWDOCKLAYOUT");
    public static WinAPIMessage msgAddSearchEngine = new WinAPIMessage("WM_OBDELIX_ADDSEARCHENGINE");
  }

  internal class Globals
  {
    /// <summary>
    /// Composite format string whose {0} receives the last sub-key name; the doubled backslashes
    /// are escaped path separators.
    /// </summary>
    public const string obdelixVSTORegKey = "Software\\Microsoft\\Office\\Common\\VSTOUserData\\{0}";

    /// <summary>
    /// Returns one of exactly two fixed form names, chosen only by the root flag.
    /// </summary>
    public static string SELVERENForm(bool root)
    {
      if (root)
      {
        return ("OBDELIXForm");
      }
      else
      {
        return ("ADXXOL");
      }
    }

    internal static string ProductVersionAndPackage()
    {
      string sVersion = string.Empty;
      // The empty initial value is overwritten at once, so the label is fixed. GetCallingAssembly
      // names the assembly of the method that called this one, so the text depends on the caller.
      sVersion = "VSTO Standard";
      return sVersion + ": " + Assembly.GetCallingAssembly().FullName;
    }

    /// <summary>
    /// Takes the digits before the first period. For "12.0.4518" the index is 2, so the result is
    /// 12. With no separator at all, ind is -1, Substring throws and the empty catch leaves 0. A
    /// null string or a non-numeric prefix also yields 0.
    /// </summary>
    internal static int GetMajorHostVersion(string hostVersion)
    {
      int result = 0;
      try
      {
        int ind = hostVersion.IndexOf('.');
        if (ind < 0)
        {
          // Fallback for a version written with the current culture's decimal separator, for
          // example a comma.
          ind = hostVersion.IndexOf(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        }
        result = Convert.ToInt32(hostVersion.Substring(0, ind));
      }
      catch
      {
      };
      return result;
    }

    /// <summary>
    /// Walks the backslash-separated path under HKEY_CURRENT_USER, opening each segment writable or
    /// creating it when absent. It returns the last key, still open, and the caller must close it.
    /// Paths with fewer than three segments, and any exception, give null. For "Software\\A\\B"
    /// three keys are opened in turn, and only the one for B survives.
    /// </summary>
    internal static RegistryKey GetRegistryKey(string RegistryKey)
    {
      try
      {
        string[] Keys = RegistryKey.Split(new char[] { '\\' });
        if (Keys.Length > 2)
        {
          RegistryKey r = Registry.CurrentUser;
          for (int i = 0; i < Keys.Length; i++)
          {
            if (r != null)
            {
              RegistryKey old = r;
              r = old.OpenSubKey(Keys[i], true);
              if (r == null)
              {
                r = old.CreateSubKey(Keys[i]);
              };
              // Each parent is closed once its child is open, so only one handle is held at any
              // step of the walk.
              if (old != null)
              {
                old.Close();
              };
            }
            else
            {
              // Reached only when CreateSubKey returned null on the previous step, which ends the
              // walk without a key.
              return null;
            };
          };
          return r;
        }
        return null;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Resets every field of the passed object to its defaults. Handles and offsets go to zero, and
    /// layout, item type, container type and host version go to -1. The caption becomes empty, the
    /// splitter button is on, and the close button and always-show-header are off. Passing by ref
    /// lets the changes reach the caller's variable even if the type is a value type.
    /// </summary>
    internal static void NewAppWindowProperty(ref ObroVik.Extensions.AppWindowProperty appWindowProperty)
    {
      appWindowProperty.Offset = 0;
      appWindowProperty.EmulateWindowHandle = IntPtr.Zero;
      appWindowProperty.WindowHandle = IntPtr.Zero;
      appWindowProperty.Layout = -1;
      appWindowProperty.ItemType = -1;
      appWindowProperty.HostHandle = IntPtr.Zero;
      appWindowProperty.ContainerType = -1;
      appWindowProperty.HostVersion = -1;
      appWindowProperty.Splitter = 0;
      appWindowProperty.Caption = string.Empty;
      appWindowProperty.ReceiverHandle = IntPtr.Zero;
      appWindowProperty.CloseButton = false;
      appWindowProperty.SplitterButton = true;
      appWindowProperty.AlwaysShowHeader = false;
      appWindowProperty.RegionBorder = OBDELIXInternalRegionBorderStyle.FixedSingle;
    }

    private static string windowClassName = string.Empty;

    internal static string WindowClassName
    {
      get
      {
        // An empty cache means the name has not yet been read, so the probe window is built only
        // on the first successful read.
        if (windowClassName == string.Empty)
        {
          NativeWindow nw = new NativeWindow();
          CreateParams cp = new CreateParams();
          cp.Parent = WindowsAPI.GetDesktopWindow();
          // Clearing WS_VISIBLE keeps the probe window from ever appearing on screen. The window
          // is destroyed as soon as its class name has been read.
          cp.Style = cp.Style & ~(int)WindowsAPI.WindowStyles.WS_VISIBLE;
          nw.CreateHandle(cp);
          windowClassName = WindowsAPI.GetClassName(nw.Handle);
          nw.DestroyHandle();
          nw = null;
        }
        return windowClassName;
      }
    }

    internal const int IsOBDELIXWinProc = 146;
    internal const int SkipMessage = -10;

    internal const int obdelixECode = 31100;
    internal const int obdelixECodeFormNotSupport = 31120;

    #region strings
    internal const string SelveRenReceiverWindowCaption = "SelveRenReceiverWindowCaption";
    internal const string OBDELIXXlReceiverWindowCaption = "OBDELIXXlReceiverWindowCaption";
    internal const string OBDELIXWdReceiverWindowCaption = "OBDELIXWdReceiverWindowCaption";
    internal const string OBDELIXPpReceiverWindowCaption = "OBDELIXPpReceiverWindowCaption";

    public static string ProductName = "ObroVik Extensions for Outlook";
    public static string ADXXLForm = "ADXXLForm";
    public static string ADXWDForm = "ADXWDForm";
    public static string ADXPPForm = "ADXPPForm";

    public static System.Guid extID = new System.Guid("441D6D15-71C6-43f7-89AF-B56EA1516DAE");
    public static string DisconnectFlag = "disconnect";
    public static string WebViewLoadFlag = "load";
    public static string RedirectFlag = "redirect";

    public static string WebView = "WebView";
    public static string FoldersForExcludingFromUseWebViewPaneLayout = "FoldersForExcludingFromUseWebViewPaneLayout";
    public static string PublicFolders = "PublicFolders";
    public static string PublicFoldersAllPublicFolders = "PublicFoldersAllPublicFolders";
    public static string FolderSyncIssues = "FolderSyncIssues";

    public static int WR_OBDELIXResponseTo_DeletedProcInHooksChainMessage = 1;

    internal static string InspectorCaptionGuid = "ADE6F0D5-0005-406d-B0BF-F9879F100001";
    internal static string SubPaneContainerExplorerCaption = "ADE6F0D5-0005-406d-B0BF-F9879F200001";
    internal static string SubPaneContainerInspectorCaption = "ADE6F0D5-0005-406d-B0BF-F9879F300001";
    internal static string SubPaneContainerReadingPaneCaption = "ADE6F0D5-0005-406d-B0BF-F9879F400001";

    public static int msgNotDefined = 0;
    internal static int msgWinProcIsOBDELIXWinProc = msgNotDefined;
    #endregion

    #region strings2
    public static string WordWindowClassName = "OpusApp";
    public static string PowerPointWindowClassName = "PP11FrameClass";

    public static string EMPTY = "EMPTY";
    #endregion

    #region functions
    internal static string TemplateHTML
    {
      get
      {
        // Built on every read: a page with an empty body and zero margins, which SaveHTMLFile
        // writes to disk as a blank page.
        string htmlOBDELIXResult = "<!DOCTYPE HTML PUBLIC \"-//IETF//DTD HTML//EN\"> "
          + "<html><head></head><body marginwidth=0 marginheight=0 style=\"margin: 0px;\"></body></html>";
        return htmlOBDELIXResult;
      }
    }
    /// <summary>
    /// Creates the parent directory if needed, then writes each string on its own line, but only
    /// when the file does not yet exist. An existing file is left untouched even if its content
    /// differs. Any failure goes to ExceptionManager.ProcessError.
    /// </summary>
    internal static void WriteStringsToFile(string fileName, string[] strings)
    {
      FileStream fs;
      StreamWriter sw;
      string dirName;
      int i;
      Exception exOBDELIX;

      try
      {
        fs = null;
        sw = null;
        dirName = System.IO.Path.GetDirectoryName(fileName);
        if (!System.IO.Directory.Exists(dirName))
        {
          System.IO.Directory.CreateDirectory(dirName);
        }
        if (!System.IO.File.Exists(fileName))
        {
          try
          {
            // FileMode.Create would truncate an existing file, but this line runs only when no
            // file exists.
            fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            sw = new StreamWriter(fs);
            for (i = 0; i < strings.Length; i++)
            {
              sw.WriteLine(strings[i]);
            }
            sw.Close();
            fs.Close();
          }
          catch (Exception ex)
          {
            exOBDELIX = ex;
            // Streams opened before the failure are closed before the exception is passed on to
            // the outer handler.
            if (sw != null) sw.Close();
            if (fs != null) fs.Close();
            throw exOBDELIX;
          }
        }
      }
      catch (Exception ex)
      {
        exOBDELIX = ex;
        ExceptionManager.ProcessError(exOBDELIX, null, "WriteStringsToFile");
      }
    }
    /// <summary>
    /// Writes TemplateHTML as a one-line file and changes nothing if the file already exists. An
    /// exception that still reaches this method is only written to the trace output.
    /// </summary>
    internal static void SaveHTMLFile(string HTMLFileFullName)
    {
      try
      {
        WriteStringsToFile(HTMLFileFullName, new string[] { TemplateHTML });
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine("SaveHTMLFile " + HTMLFileFullName + ": " + ex.Message);
      };
      return;
    }
    internal static void DeleteHTMLFile(string HTMLFileFullName)
    {
      // An empty name returns at once. A missing file is skipped and a failed delete is swallowed,
      // so the caller is never told of a failure.
      if (HTMLFileFullName == string.Empty) return;
      if (System.IO.File.Exists(HTMLFileFullName))
      {
        try
        {
          System.IO.File.Delete(HTMLFileFullName);
        }
        catch (Exception)
        {
        };
      };
      return;
    }
    internal static void DeleteHTMLRootDir(string dir)
    {
      if (System.IO.Directory.Exists(dir))
      {
        try
        {
          // The recursive flag deletes the folder with all its contents. Errors are ignored, which
          // can leave the folder partly removed.
          System.IO.Directory.Delete(dir, true);
        }
        catch (Exception)
        {
        };
      };
      return;
    }

    /// <summary>
    /// Maps an application item class number to its flag and reports whether that flag is set in
    /// items. A number with no case returns false. For a mail item checked against a mask holding
    /// the mail and task flags, the result is true.
    /// </summary>
    internal static bool CheckOlExplorerItemTypes(SelveRenExplorerItemTypes items, int item)
    {
      bool ok = false;
      switch (item)
      {
        case (int)SelveRenApplicationItemClasses.olMailItem:
          return ((items & SelveRenExplorerItemTypes.olMailItem) == SelveRenExplorerItemTypes.olMailItem);
        case (int)SelveRenApplicationItemClasses.olAppointmentItem:
          return ((items & SelveRenExplorerItemTypes.olAppointmentItem) == SelveRenExplorerItemTypes.olAppointmentItem);
        case (int)SelveRenApplicationItemClasses.olContactItem:
          return ((items & SelveRenExplorerItemTypes.olContactItem) == SelveRenExplorerItemTypes.olContactItem);
        case (int)SelveRenApplicationItemClasses.olTaskItem:
          return ((items & SelveRenExplorerItemTypes.olTaskItem) == SelveRenExplorerItemTypes.olTaskItem);
        case (int)SelveRenApplicationItemClasses.olJournalItem:
          return ((items & SelveRenExplorerItemTypes.olJournalItem) == SelveRenExplorerItemTypes.olJournalItem);
        case (int)SelveRenApplicationItemClasses.olNoteItem:
          return ((items & SelveRenExplorerItemTypes.olNoteItem) == SelveRenExplorerItemTypes.olNoteItem);
        case (int)SelveRenApplicationItemClasses.olPostItem:
          return ((items & SelveRenExplorerItemTypes.olPostItem) == SelveRenExplorerItemTypes.olPostItem);
        case (int)SelveRenApplicationItemClasses.olDistributionListItem:
          return ((items & SelveRenExplorerItemTypes.olDistributionListItem) == SelveRenExplorerItemTypes.olDistributionListItem);
      }
      return ok;
    }

    /// <summary>
    /// Starts from olUnknown and ORs in the flag whose class equals ItemClass, so an unmatched
    /// class returns olUnknown unchanged. The four bare numbers near the end are compared directly
    /// and have no class enum member.
    /// </summary>
    internal static SelveRenInspectorItemTypes ConvertItemClassToOlInspectorItemTypes(int ItemClass)
    {
      SelveRenInspectorItemTypes result = SelveRenInspectorItemTypes.olUnknown;
      if (ItemClass == (int)SelveRenInspectorItemClasses.olRecipient)
      {
        result |= SelveRenInspectorItemTypes.olRecipient;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olAppointment)
      {
        result |= SelveRenInspectorItemTypes.olAppointment;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olMeetingRequest)
      {
        result |= SelveRenInspectorItemTypes.olMeetingRequest;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olMeetingCancellation)
      {
        result |= SelveRenInspectorItemTypes.olMeetingCancellation;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olMeetingResponseNegative)
      {
        result |= SelveRenInspectorItemTypes.olMeetingResponseNegative;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olMeetingResponsePositive)
      {
        result |= SelveRenInspectorItemTypes.olMeetingResponsePositive;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olMeetingResponseTentative)
      {
        result |= SelveRenInspectorItemTypes.olMeetingResponseTentative;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olContact)
      {
        result |= SelveRenInspectorItemTypes.olContact;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olJournal)
      {
        result |= SelveRenInspectorItemTypes.olJournal;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olMail)
      {
        result |= SelveRenInspectorItemTypes.olMail;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olPost)
      {
        result |= SelveRenInspectorItemTypes.olPost;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olTask)
      {
        result |= SelveRenInspectorItemTypes.olTask;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olTaskRequest)
      {
        result |= SelveRenInspectorItemTypes.olTaskRequest;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olTaskRequestUpdate)
      {
        result |= SelveRenInspectorItemTypes.olTaskRequestUpdate;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olTaskRequestAccept)
      {
        result |= SelveRenInspectorItemTypes.olTaskRequestAccept;
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olTaskRequestDecline)
      {
        result |= SelveRenInspectorItemTypes.olTaskRequestDecline;
      }
      if (ItemClass == 69)
      {
        result |= SelveRenInspectorItemTypes.olDistributionList;
      }
      if (ItemClass == 46)
      {
        result |= SelveRenInspectorItemTypes.olReport;
      }
      if (ItemClass == 104)
      {
        result |= SelveRenInspectorItemTypes.olSharing;
      }
      if (ItemClass == 176)
      {
        result |= SelveRenInspectorItemTypes.olMobile;
      }
      return result;
    }

    /// <summary>
    /// Gives a display label for an item class. The tests run in order and the last match wins. The
    /// three meeting response classes share one label and the four task request classes share
    /// another; anything else stays "Unknown".
    /// </summary>
    internal static string ConvertItemClassToString(int ItemClass)
    {
      string result = "Unknown";
      if (ItemClass == (int)SelveRenInspectorItemClasses.olRecipient)
      {
        result = "Recipient";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olAppointment)
      {
        result = "Appointment";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olMeetingRequest)
      {
        result = "Meeting Request";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olMeetingCancellation)
      {
        result = "Meeting Cancellation";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olMeetingResponseNegative)
      {
        result = "Meeting Response";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olMeetingResponsePositive)
      {
        result = "Meeting Response";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olMeetingResponseTentative)
      {
        result = "Meeting Response";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olContact)
      {
        result = "Contact";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olJournal)
      {
        result = "Journal";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olMail)
      {
        result = "Mail";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olPost)
      {
        result = "Post";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olTask)
      {
        result = "Task";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olTaskRequest)
      {
        result = "Task Request";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olTaskRequestUpdate)
      {
        result = "Task Request";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olTaskRequestAccept)
      {
        result = "Task Request";
      }
      if (ItemClass == (int)SelveRenInspectorItemClasses.olTaskRequestDecline)
      {
        result = "Task Request";
      }
      if (ItemClass == 69)
      {
        result = "Distribution List";
      }
      if (ItemClass == 46)
      {
        result = "Report";
      }
      if (ItemClass == 104)
      {
        result = "Sharing";
      }
      if (ItemClass == 176)
      {
        result = "MobileItem";
      }
      return result;
    }
    /// <summary>
    /// An item type with no case throws, unlike CheckOlExplorerItemTypes, which returns false.
    /// Callers must therefore pass one of the eight types listed.
    /// </summary>
    internal static SelveRenExplorerItemTypes ConvertItemTypeToOlExplorerItemType(int ItemType)
    {
      switch (ItemType)
      {
        case (int)SelveRenApplicationItemClasses.olMailItem:
          return SelveRenExplorerItemTypes.olMailItem;
        case (int)SelveRenApplicationItemClasses.olAppointmentItem:
          return SelveRenExplorerItemTypes.olAppointmentItem;
        case (int)SelveRenApplicationItemClasses.olContactItem:
          return SelveRenExplorerItemTypes.olContactItem;
        case (int)SelveRenApplicationItemClasses.olTaskItem:
          return SelveRenExplorerItemTypes.olTaskItem;
        case (int)SelveRenApplicationItemClasses.olJournalItem:
          return SelveRenExplorerItemTypes.olJournalItem;
        case (int)SelveRenApplicationItemClasses.olNoteItem:
          return SelveRenExplorerItemTypes.olNoteItem;
        case (int)SelveRenApplicationItemClasses.olPostItem:
          return SelveRenExplorerItemTypes.olPostItem;
        case (int)SelveRenApplicationItemClasses.olDistributionListItem:
          return SelveRenExplorerItemTypes.olDistributionListItem;
      }
      throw new Exception("ConvertItemTypeToOlExplorerItemType: Unknown Item");
    }
    /// <summary>
    /// Uses the same class-to-flag mapping as ConvertItemClassToOlInspectorItemTypes, including the
    /// four bare numbers, but tests the flag against items. An unmatched class returns false.
    /// </summary>
    internal static bool CheckOlInspectorItemTypes(SelveRenInspectorItemTypes items, int item)
    {
      bool ok = false;
      switch (item)
      {
        case (int)SelveRenInspectorItemClasses.olRecipient:
          return ((items & SelveRenInspectorItemTypes.olRecipient) == SelveRenInspectorItemTypes.olRecipient);
        case (int)SelveRenInspectorItemClasses.olAppointment:
          return ((items & SelveRenInspectorItemTypes.olAppointment) == SelveRenInspectorItemTypes.olAppointment);
        case (int)SelveRenInspectorItemClasses.olMeetingRequest:
          return ((items & SelveRenInspectorItemTypes.olMeetingRequest) == SelveRenInspectorItemTypes.olMeetingRequest);
        case (int)SelveRenInspectorItemClasses.olMeetingCancellation:
          return ((items & SelveRenInspectorItemTypes.olMeetingCancellation) == SelveRenInspectorItemTypes.olMeetingCancellation);
        case (int)SelveRenInspectorItemClasses.olMeetingResponseNegative:
          return ((items & SelveRenInspectorItemTypes.olMeetingResponseNegative) == SelveRenInspectorItemTypes.olMeetingResponseNegative);
        case (int)SelveRenInspectorItemClasses.olMeetingResponsePositive:
          return ((items & SelveRenInspectorItemTypes.olMeetingResponsePositive) == SelveRenInspectorItemTypes.olMeetingResponsePositive);
        case (int)SelveRenInspectorItemClasses.olMeetingResponseTentative:
          return ((items & SelveRenInspectorItemTypes.olMeetingResponseTentative) == SelveRenInspectorItemTypes.olMeetingResponseTentative);
        case (int)SelveRenInspectorItemClasses.olContact:
          return ((items & SelveRenInspectorItemTypes.olContact) == SelveRenInspectorItemTypes.olContact);
        case (int)SelveRenInspectorItemClasses.olJournal:
          return ((items & SelveRenInspectorItemTypes.olJournal) == SelveRenInspectorItemTypes.olJournal);
        case (int)SelveRenInspectorItemClasses.olMail:
          return ((items & SelveRenInspectorItemTypes.olMail) == SelveRenInspectorItemTypes.olMail);
        case (int)SelveRenInspectorItemClasses.olPost:
          return ((items & SelveRenInspectorItemTypes.olPost) == SelveRenInspectorItemTypes.olPost);
        case (int)SelveRenInspectorItemClasses.olTask:
          return ((items & SelveRenInspectorItemTypes.olTask) == SelveRenInspectorItemTypes.olTask);
        case (int)SelveRenInspectorItemClasses.olTaskRequest:
          return ((items & SelveRenInspectorItemTypes.olTaskRequest) == SelveRenInspectorItemTypes.olTaskRequest);
        case (int)SelveRenInspectorItemClasses.olTaskRequestUpdate:
          return ((items & SelveRenInspectorItemTypes.olTaskRequestUpdate) == SelveRenInspectorItemTypes.olTaskRequestUpdate);
        case (int)SelveRenInspectorItemClasses.olTaskRequestAccept:
          return ((items & SelveRenInspectorItemTypes.olTaskRequestAccept) == SelveRenInspectorItemTypes.olTaskRequestAccept);
        case (int)SelveRenInspectorItemClasses.olTaskRequestDecline:
          return ((items & SelveRenInspectorItemTypes.olTaskRequestDecline) == SelveRenInspectorItemTypes.olTaskRequestDecline);
        case 69:
          return ((items & SelveRenInspectorItemTypes.olDistributionList) == SelveRenInspectorItemTypes.olDistributionList);
        case 46:
          return ((items & SelveRenInspectorItemTypes.olReport) == SelveRenInspectorItemTypes.olReport);
        case 104:
          return ((items & SelveRenInspectorItemTypes.olSharing) == SelveRenInspectorItemTypes.olSharing);
        case 176:
          return ((items & SelveRenInspectorItemTypes.olMobile) == SelveRenInspectorItemTypes.olMobile);
      }
      return ok;
    }

    internal static bool CheckOlInspectorItemTypes(SelveRenInspectorItemTypes items, SelveRenInspectorItemTypes item)
    {
      // True only when every bit of item is also set in items, so a combined item needs all of its
      // types present. An item with no bits set always passes.
      return ((items & item) == item);
    }

    #endregion

    #region caseinsentivity
    /// <summary>
    /// The invariant culture makes the case-insensitive comparisons below behave the same whatever
    /// the user's locale.
    /// </summary>
    public static System.Globalization.CultureInfo OBDELIXCultureInfo = System.Globalization.CultureInfo.InvariantCulture;
    /// <summary>
    /// Drops ch only when it is the final character, and only one copy of it. "C:\\Temp\\" with
    /// '\\' gives "C:\\Temp", while "abc" comes back unchanged. An empty string returns early
    /// because the search start would be -1.
    /// </summary>
    public static string WithoutLastChar(string str, char ch)
    {
      if (str.Length == 0) return str;
      // IndexOf starting at Length-1 with a count of 1 examines the last character only.
      if ((str.IndexOf(ch, str.Length - 1, 1) == str.Length - 1))
      {
        return str.Substring(0, str.Length - 1);
      }
      else
      {
        return str;
      }
    }
    /// <summary>
    /// Case-sensitive search over the whole string using the current culture, unlike the
    /// ignore-case IndexOfOBDELIXString. An empty part counts as contained, because IndexOf returns
    /// the start index 0.
    /// </summary>
    public static bool ContainsOBDELIXStrings(string whole, string part)
    {
      return
          (whole.IndexOf(part, 0, whole.Length) >= 0);
    }
    /// <summary>
    /// Trims both strings and compares them ignoring case under the invariant culture, so " Inbox"
    /// and "INBOX " are equal. A null on either side gives false, even when both are null.
    /// </summary>
    public static bool CompareOBDELIXStrings(string str1, string str2)
    {
      if (str1 != null && str2 != null)
      {
        if (String.Compare(str1.Trim(), str2.Trim(), true, OBDELIXCultureInfo) == 0) return true;
      }
      return false;
    }
    public static void CallRemoteMethod(object addinModule, string name, object[] args)
    {
      // Late-bound call that invokes the module's CallMethod member by reflection, passing name
      // and the args array as its two arguments. A missing member makes InvokeMember throw to the
      // caller.
      addinModule.GetType().InvokeMember("CallMethod", System.Reflection.BindingFlags.InvokeMethod, null, addinModule, new object[] { name, args });
    }
    public static int IndexOfOBDELIXString(string source, string str)
    {
      // Returns the case-insensitive, invariant-culture position of str in source, or -1 when it
      // is absent.
      return OBDELIXCultureInfo.CompareInfo.IndexOf(source, str, System.Globalization.CompareOptions.IgnoreCase);
    }
    /// <summary>
    /// Null is skipped. A failed release, such as for an object that is not a COM wrapper, is
    /// logged as a warning and not rethrown.
    /// </summary>
    public static void ReleaseComObject(object obj)
    {
      try
      {
        if (obj != null)
        {
          System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
        }
      }
      catch
      {
        Log.AddWarning("Error ReleaseComObject ");
      }
    }
    #endregion

    #region Get HTML RootDir/File
    internal static string GeneralHTMLFileName()
    {
      return ("SelveRenFormGeneral.html");
    }
    internal static string HTMLFullFileName(object AddinModule)
    {
      // The argument is ignored; the path is a fixed subfolder of the user's temp directory plus
      // the general file name. GetTempPath ends with a backslash, so plain concatenation forms a
      // valid path.
      return System.IO.Path.GetTempPath() + "ObroVik\\" + GeneralHTMLFileName();
    }
    internal static string HTMLFileRootDir(object AddinModule)
    {
      // A null module gives an empty string. Otherwise the module's AddinName property is read by
      // reflection, converted to text and appended to the APPDATA folder.
      if (AddinModule == null) return string.Empty;
      string result = Environment.GetEnvironmentVariable("APPDATA");
      string name = Convert.ToString(AddinModule.GetType().InvokeMember("AddinName", System.Reflection.BindingFlags.GetProperty, null, AddinModule, new object[] { }));
      result = result + "\\" + name;
      return result;
    }
    #endregion
  }
  #endregion

  #region OutlookMailOptions
  /// <summary>
  /// Reads and writes Outlook mail editor options in the current user's registry for one Office
  /// version sub-key. Each accessor opens the key afresh and closes it in a finally block, so no
  /// handle outlives a call.
  /// </summary>
  internal class OutlookMailOptions
  {
    private string _versionSubKey = string.Empty;
    public OutlookMailOptions(string versionSubkey)
    {
      _versionSubKey = versionSubkey;
    }

    private const string EditorPreferenceValue = "EditorPreference";
    private const string UseWordMailValue = "UseWordMail";

    private Microsoft.Win32.RegistryKey GetOutlookMailOptionsKey(bool writable)
    {
      // OpenSubKey returns null when the key does not exist; every accessor checks for that and
      // logs a warning.
      return Microsoft.Win32.Registry.CurrentUser
            .OpenSubKey("Software\\Microsoft\\Office\\" + this._versionSubKey + "\\Outlook\\Options\\Mail", writable);
    }

    /// <summary>
    /// Splits the packed value. Shifting left and then arithmetically right by 16 keeps the low 16
    /// bits as a signed editor number, and the plain right shift gives the format. For 0x00020001,
    /// editor is 1 and format is 2; a low half of 0xFFFF reads back as -1.
    /// </summary>
    private void ParseEditorPreference(int editorPreference, out int editor, out int format)
    {
      editor = editorPreference << 16 >> 16;
      format = editorPreference >> 16;
    }

    /// <summary>
    /// Inverse of ParseEditorPreference for non-negative editor values: format moves to the high 16
    /// bits and editor fills the low bits. Editor 1 with format 2 gives 131073.
    /// </summary>
    private int CombineEditorPreference(int editor, int format)
    {
      return (format << 16 | editor);
    }


    public bool UseWordToEditEmailMessages
    {
      get
      {
        Microsoft.Win32.RegistryKey outlookMailOptionsKey = this.GetOutlookMailOptionsKey(false);
        if (outlookMailOptionsKey != null)
        {
          try
          {
            // An absent value converts to 0, so the editor half is 0 and the result is false. A
            // read failure is logged and also gives false.
            int i = Convert.ToInt32(outlookMailOptionsKey.GetValue(EditorPreferenceValue));
            int editor; int format;
            ParseEditorPreference(i, out editor, out format);
            return editor == 1;
          }
          catch (Exception e)
          {
            Log.AddException(e.Message, "OutlookMailOptions.GetUseWordToEditEmailMessages: " + Environment.NewLine + e.StackTrace);
            return false;
          }
          finally
          {
            outlookMailOptionsKey.Close();
          }
        }
        else
        {
          Log.AddWarning("OutlookMailOptions.GetUseWordToEditEmailMessages: outlookMailOptionsKey is null");
          return false;
        }
      }
      set
      {
        Microsoft.Win32.RegistryKey outlookMailOptionsKey = this.GetOutlookMailOptionsKey(true);
        if (outlookMailOptionsKey != null)
        {
          try
          {
            // Reads the current packed value so that the format half survives, then stores editor
            // 1 or 0 beside it. There is no catch, so a write error propagates once the key has
            // been closed.
            int i = Convert.ToInt32(outlookMailOptionsKey.GetValue(EditorPreferenceValue));
            int editor; int format;
            ParseEditorPreference(i, out editor, out format);
            if (value)
            {
              outlookMailOptionsKey.SetValue(EditorPreferenceValue, CombineEditorPreference(1, format));
            }
            else
            {
              outlookMailOptionsKey.SetValue(EditorPreferenceValue, CombineEditorPreference(0, format));
            }
          }
          finally
          {
            outlookMailOptionsKey.Close();
          }
        }
        else
        {
          Log.AddWarning("OutlookMailOptions.SetUseWordToEditEmailMessages: outlookMailOptionsKey is null");
        }
      }
    }

    public bool UseWordToReadRichTextEmailMessages
    {
      get
      {
        Microsoft.Win32.RegistryKey outlookMailOptionsKey = this.GetOutlookMailOptionsKey(false);
        if (outlookMailOptionsKey == null)
        {
          Log.AddWarning("OutlookMailOptions.GetUseWordToReadRichTextEmailMessages: outlookMailOptionsKey is null");
          return false;
        }
        try
        {
          // Compared directly with 1, so any other stored number reads as false. Unlike the editor
          // getter there is no catch, so a value that cannot be converted throws to the caller,
          // though the key is still closed.
          int i = Convert.ToInt32(outlookMailOptionsKey.GetValue(UseWordMailValue));
          return i == 1;
        }
        finally
        {
          outlookMailOptionsKey.Close();
        }
      }
      set
      {
        Microsoft.Win32.RegistryKey outlookMailOptionsKey = this.GetOutlookMailOptionsKey(true);
        if (outlookMailOptionsKey == null)
        {
          Log.AddWarning("OutlookMailOptions.SetUseWordToReadRichTextEmailMessages: outlookMailOptionsKey is null");
          return;
        }
        try
        {
          int i = Convert.ToInt32(outlookMailOptionsKey.GetValue(UseWordMailValue));
          // Writes 1 or 0 into UseWordMail, replacing whatever value it held.
          if (value)
          {
            outlookMailOptionsKey.SetValue(UseWordMailValue, 1);
          }
          else
          {
            outlookMailOptionsKey.SetValue(UseWordMailValue, 0);
          }
        }
        finally
        {
          outlookMailOptionsKey.Close();
        }
      }
    }

    /// <summary>
    /// Values match the format half of EditorPreference. Unknown is returned when the key is
    /// missing or cannot be read.
    /// </summary>
    public enum MessageFormat
    {
      Unknown = -1,
      PlainText = 1,
      HTML = 2,
      RichText = 3,
    }

    public MessageFormat ComposeInTheMessageFormat
    {
      get
      {
        Microsoft.Win32.RegistryKey outlookMailOptionsKey = this.GetOutlookMailOptionsKey(false);
        if (outlookMailOptionsKey != null)
        {
          try
          {
            int i = Convert.ToInt32(outlookMailOptionsKey.GetValue(EditorPreferenceValue));
            int editor; int format;
            ParseEditorPreference(i, out editor, out format);
            // The format half is cast without a range check, so a stored number outside 1 to 3
            // comes back as an unnamed MessageFormat value.
            return (MessageFormat)format;
          }
          catch (Exception e)
          {
            Log.AddException(e.Message, "OutlookMailOptions.GetComposeInTheMessageFormat: " + Environment.NewLine + e.StackTrace);
            return MessageFormat.Unknown;
          }
          finally
          {
            outlookMailOptionsKey.Close();
          }
        }
        else
        {
          Log.AddWarning("OutlookMailOptions.GetComposeInTheMessageFormat: outlookMailOptionsKey is null");
          return MessageFormat.Unknown;
        }
      }
      set
      {
        Microsoft.Win32.RegistryKey outlookMailOptionsKey = this.GetOutlookMailOptionsKey(true);
        if (outlookMailOptionsKey != null)
        {
          try
          {
            int i = Convert.ToInt32(outlookMailOptionsKey.GetValue(EditorPreferenceValue));
            int editor; int format;
            ParseEditorPreference(i, out editor, out format);
            // Keeps the editor half and replaces the format half with the enum's number. Setting
            // Unknown stores -1 in the high half, which ParseEditorPreference later reads back as
            // -1, that is Unknown.
            outlookMailOptionsKey.SetValue(EditorPreferenceValue, CombineEditorPreference(editor, (int)value));
          }
          finally
          {
            outlookMailOptionsKey.Close();
          }
        }
        else
        {
          Log.AddWarning("OutlookMailOptions.SetComposeInTheMessageFormat: outlookMailOptionsKey is null");
        }
      }
    }
  }
  #endregion
}
