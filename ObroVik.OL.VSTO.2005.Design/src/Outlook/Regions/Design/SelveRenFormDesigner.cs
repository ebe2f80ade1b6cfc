/*
 * Designer for an Outlook region form in Visual Studio that adds three verbs: Getting Started
 * opens the help viewer for the Visual Studio version that the DTE object reports, Reset Regions
 * clears the add-in's registry data, and About shows a dialog. When a designer initializes, and
 * the per-user setting allows it, a background worker downloads a version string. When the
 * download completes, that string is compared with this assembly's version, and if the assembly is
 * older a prompt offers the download page. The prompt's "Don't show" option turns the check off in
 * HKCU. The static CheckForUpdatesShown flag is shared by every designer instance in the process
 * and stops further checks once a newer version has been reported.
 */
using ObroVik.OL;
using EnvDTE;
using Process = System.Diagnostics.Process;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Permissions;
using System.Windows.Forms.Design;

namespace ObroVik.Outlook.Regions.Design
{
    /// <summary>
    /// Specifies the designer for an Outlook inspector region form.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class SelveRenFormDesigner : DocumentDesigner
    {
        private const string ProductName = "ObroVik Regions for Microsoft Outlook and VSTO";
        /// <summary>
        /// Per-user key under HKCU; the constructor reads its CheckForUpdates value and
        /// CompareVersions writes it.
        /// </summary>
        private const string ProductSettingsRegKey = @"SOFTWARE\ObroVik\User Settings\Regions for Microsoft Outlook and VSTO\";
        private const string UpdatesUrl = @"http://www.vendor.example/files/versions/regions.txt";
        /// <summary>
        /// Passed to Process as a file name, so the shell opens it with its default handler.
        /// </summary>
        private const string ProductDownloadPage = @"http://www.vendor.example/downloads/outlook-regions.php";

        /// <summary>
        /// Produced from DTE version strings by GetVisualStudioVersion; vUnknown matches no case in
        /// ShowHelp, so it opens no help.
        /// </summary>
        protected enum VisualStudioVersion
        {
            vUnknown = 0,
            v2008 = 1,
            v2010 = 2,
            v11 = 3,
            v12 = 4,
            v14 = 5
        }

        /// <summary>
        /// Static, so every designer in the process shares it; it becomes true only when a newer
        /// version is found, and after that no later Initialize starts a check.
        /// </summary>
        private static bool CheckForUpdatesShown = false;

        /// <summary>
        /// The three verbs are built on first read and cached in verbCollection, so later reads
        /// return the same collection.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                if (verbCollection == null)
                {
                    verbCollection = new DesignerVerbCollection(new DesignerVerb[]
					{	
						new DesignerVerb("Getting Started", new EventHandler(OnGettingStarted)),
						new DesignerVerb("Reset Regions", new EventHandler(OnResetRegions)),
						new DesignerVerb("About...", new EventHandler(onAbout))
					});
                }
                return verbCollection;
            }
        }

        protected void onVerb(object sender, EventArgs e) { }

        /// <summary>
        /// Shows the About dialog modally with a fixed status text; the using block disposes the
        /// form once the dialog closes.
        /// </summary>
        protected void onAbout(object sender, EventArgs e)
        {
            using (ObroVik.Extensions.Design.About AboutForm = new ObroVik.Extensions.Design.About())
            {
                if (AboutForm != null)
                {
                    AboutForm.Status = "Registered";
                    AboutForm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Expects an EnvDTE CodeClass. If the class derives from the type named in
        /// FullNameAddinModuleBaseClass, the value of its ProgId attribute is stored in
        /// addinProgID; when several attributes match, the last one wins.
        /// </summary>
        private void OnSetAddinProgID(object processedClass)
        {
            if (((CodeClass)processedClass).get_IsDerivedFrom(FullNameAddinModuleBaseClass))
            {
                string strClassName = ((CodeClass)processedClass).FullName;
                CodeElements elements = ((CodeClass)processedClass).Attributes;
                foreach (CodeAttribute ca in elements)
                {
                    if (ObroVik.Extensions.Design.Globals.CompareOBDELIXStrings(ca.Name, "ProgId"))
                    {
                        // Trim removes leading and trailing double quotes only, so a value written
                        // as "A.B" in quotes is stored as A.B.
                        addinProgID = ca.Value.Trim(new char[] { '"' });
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes assemblyName from the solution, which OnResetRegions needs to find the
        /// per-assembly registry key.
        /// </summary>
        private void SetProjectAssemblyName()
        {
            assemblyName = ObroVik.Extensions.Design.OBDELIXSolutionUtilites.GetAssemblyName();
        }

        /// <summary>
        /// Gets the DTE automation object and passes its Version string, such as "12.0", to
        /// ShowHelp; if no DTE is found, nothing happens.
        /// </summary>
        protected void OnGettingStarted(object sender, EventArgs e)
        {
            object dte = null;
            ObroVik.Extensions.Design.ADXXFormsItemDesigner.GetDTE(out dte);
            if (dte != null)
            {
                ShowHelp(((_DTE)(dte as DTE)).Version);
            }
        }

        internal void ThrowError(string err)
        {
            throw new Exception(err);
        }

        /// <summary>
        /// The assembly name must be set first because the per-assembly key lookup depends on it.
        /// The method clears every value under the form add-ins key, then clears the assembly key's
        /// values and calls the key-deleting helper with the SelveRenFormsCollectionItem type name,
        /// and finally confirms with a message box.
        /// </summary>
        protected void OnResetRegions(object sender, EventArgs e)
        {
            SetProjectAssemblyName();

            using (RegistryKey rk = ObroVik.Extensions.Design.Utils.OutlookFormAddinsRegistryKey(true))
            {
                // A null key is skipped, so the reset still ends with the confirmation when there
                // is nothing to clear.
                if (rk != null)
                {
                    ObroVik.Extensions.Design.Utils.DeleteAllValuesForTheRegistryKey(rk);
                }
            }

            using (RegistryKey vstors = ObroVik.Extensions.Design.Utils.VstoOutlookFormAddinModuleRegistryKey(true, assemblyName))
            {
                if (vstors != null)
                {
                    ObroVik.Extensions.Design.Utils.DeleteAllValuesForTheRegistryKey(vstors);
                    ObroVik.Extensions.Design.Utils.DeleteAllKeysForTheRegistryKey(vstors, typeof(SelveRenFormsCollectionItem).Name);
                }
            }

            using (RegistryKey vstors = ObroVik.Extensions.Design.Utils.VstoOutlookFormAddinModuleRegistryKey(true, assemblyName))
            {
                if (vstors != null)
                {
                    ObroVik.Extensions.Design.Utils.DeleteAllValuesForTheRegistryKey(vstors);
                    ObroVik.Extensions.Design.Utils.DeleteAllKeysForTheRegistryKey(vstors, typeof(SelveRenFormsCollectionItem).Name);
                }
            }

            System.Windows.Forms.MessageBox.Show("ObroVik Regions data have been reset.", "ObroVik Regions for MS Outlook and VSTO");
        }

        private SelveRenForm form = null;
        private IComponentChangeService iComponentChangeService = null;

        private DesignerVerbCollection verbCollection = null;

        /// <summary>
        /// Per-instance gate read from HKCU in the constructor and cleared in Initialize, so one
        /// designer starts at most one update check.
        /// </summary>
        private bool allowCheckForUpdates = true;

        private string AddinModuleType = string.Empty;
        private string FullNameAddinModuleBaseClass = string.Empty;
        /// <summary>
        /// Set by OnSetAddinProgID from the ProgId attribute of a matching class.
        /// </summary>
        private string addinProgID = string.Empty;
        /// <summary>
        /// Set by SetProjectAssemblyName each time regions are reset.
        /// </summary>
        private string assemblyName = string.Empty;

        /// <summary>
        /// Reads the CheckForUpdates setting: if the key is absent, checks stay enabled; if the
        /// value is absent, it defaults to 1; a value of 0 or less disables checks.
        /// </summary>
        public SelveRenFormDesigner()
            : base()
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(ProductSettingsRegKey, false))
            {
                if (rk != null)
                    allowCheckForUpdates = (int)rk.GetValue("CheckForUpdates", 1) > 0;
            }
        }

        /// <summary>
        /// The base call comes first so the designer is attached before the component is used; form
        /// is null if the component is not a SelveRenForm.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            IDesignerHost dh = GetService(typeof(IDesignerHost)) as IDesignerHost;
            form = component as SelveRenForm;

            // The check runs only if the user has not disabled it and no newer version has already
            // been reported in this process.
            if (allowCheckForUpdates && !CheckForUpdatesShown)
            {
                allowCheckForUpdates = false;
                CheckForUpdates(UpdatesUrl);
            }
        }

        /// <summary>
        /// Downloads on a worker thread so the designer is not blocked; the URL travels as the
        /// worker argument, and WorkerRunWorkerCompleted hands the text to CompareVersions.
        /// </summary>
        private void CheckForUpdates(string url)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(WorkerDoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerRunWorkerCompleted);
            worker.RunWorkerAsync(url);
        }

        private void CompareVersions(string versionInfo)
        {
            if (string.IsNullOrEmpty(versionInfo))
                return;

            Version minVersion;
            try
            {
                minVersion = new Version(versionInfo);
            }
            catch (Exception)
            {
                return;
            }
            // Version compares major, minor, build and revision in that order; an absent part
            // counts as lower than 0, so "2.1" is lower than 2.1.0.0.
            Version curVersion = GetType().Assembly.GetName().Version;
            if (curVersion < minVersion)
            {
                // Set before the prompt appears, so designers initialized later skip their check
                // whatever the user answers.
                CheckForUpdatesShown = true;

                MessageBoxEx messageBox = null;
                // Any result other than MessageBoxExResult.No leaves reply at Yes, and the
                // download page is then opened.
                System.Windows.Forms.DialogResult reply = System.Windows.Forms.DialogResult.Yes;
                try
                {
                    // The box is registered under this name and must be deleted by the same name;
                    // the finally block does that even if showing it throws.
                    messageBox = MessageBoxExManager.CreateMessageBox("CheckForUpdatesMessageBox");
                    messageBox.Caption = ProductName;
                    messageBox.Text = "A newer version of 'ObroVik Regions for Microsoft Outlook and VSTO' is available.\r\nDo you want to download it now?";
                    messageBox.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                    // The box has no owner by default; if the DTE is reachable, the Visual Studio
                    // main window handle is used as the owner.
                    messageBox.MainWindowHandle = IntPtr.Zero;
                    object dte = null;
                    ObroVik.Extensions.Design.ADXXFormsItemDesigner.GetDTE(out dte);
                    if (dte != null)
                    {
                        messageBox.MainWindowHandle = ((_DTE)(dte as DTE)).MainWindow.HWnd;
                    }
                    MessageBoxExButton messageBoxButton = new MessageBoxExButton();
                    messageBoxButton.Text = "Yes";
                    messageBoxButton.Value = MessageBoxExResult.Yes;
                    messageBoxButton.HelpText = "";
                    // "Remind me later" returns MessageBoxExResult.No, which is the only answer
                    // that skips opening the page.
                    MessageBoxExButton messageBoxButton1 = new MessageBoxExButton();
                    messageBoxButton1.Text = "Remind me later";
                    messageBoxButton1.Value = MessageBoxExResult.No;
                    messageBoxButton1.HelpText = "";
                    messageBoxButton1.IsCancelButton = true;

                    messageBox.AddButton(messageBoxButton);
                    messageBox.AddButton(messageBoxButton1);

                    messageBox.Icon = MessageBoxExIcon.Question;
                    messageBox.SaveResponseText = "Don't show this dialog";
                    messageBox.AllowSaveResponse = true;
                    messageBox.UseSavedResponse = false;
                    messageBox.Font = System.Drawing.SystemFonts.MessageBoxFont;

                    Win32Window win32window = new Win32Window(messageBox.MainWindowHandle);
                    string result = messageBox.Show(win32window);
                    if (result == MessageBoxExResult.No)
                        reply = System.Windows.Forms.DialogResult.No;
                    // If the user ticked the save-response option, CheckForUpdates is set to 0
                    // whichever button was pressed, and the constructor then disables checks in
                    // every later session.
                    if (messageBox.SaveResponse)
                    {
                        using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(ProductSettingsRegKey))
                        {
                            if (rk != null)
                                rk.SetValue("CheckForUpdates", 0);
                        }
                    }
                }
                finally
                {
                    if (messageBox != null)
                        MessageBoxExManager.DeleteMessageBox("CheckForUpdatesMessageBox");
                }

                // Runs only after the message box has been deleted in the finally block.
                if (reply == System.Windows.Forms.DialogResult.Yes)
                {
                    Process ps = null;
                    try
                    {
                        // Any failure to launch the page is swallowed, and the Process object is
                        // disposed either way.
                        ps = new Process();
                        ps.StartInfo.FileName = ProductDownloadPage;
                        ps.Start();
                    }
                    catch (Exception) { }
                    finally
                    {
                        if (ps != null)
                            ps.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. Result starts empty, so a failed download reaches
        /// CompareVersions as an empty string, which it ignores; the one-second sleep delays the
        /// request after the designer opens.
        /// </summary>
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = string.Empty;
            using (WebClient client = new WebClient())
            {
                try
                {
                    System.Threading.Thread.Sleep(1000);
                    e.Result = client.DownloadString(new Uri((string)e.Argument));
                }
                catch { }
            }
        }

        /// <summary>
        /// Only a run that was not cancelled and raised no error is compared; WorkerDoWork catches
        /// its own exceptions, so a failure usually arrives here as an empty Result.
        /// </summary>
        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled && e.Error == null)
                CompareVersions((string)e.Result);
        }

        public void ComponentPropertyChanged(object sender, ComponentChangedEventArgs e)
        {
        }

        /// <summary>
        /// Unhooks the change handler if a change service was stored, then lets the base designer
        /// release its resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (iComponentChangeService != null)
            {
                iComponentChangeService.ComponentChanged -= ComponentPropertyChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Matches the DTE Version string exactly, so "12.0" gives v12; any other text, including
        /// "15.0" or null, is traced and gives vUnknown.
        /// </summary>
        protected static VisualStudioVersion GetVisualStudioVersion(string visualStudioVersion)
        {
            switch (visualStudioVersion)
            {
                case "9.0":
                    return VisualStudioVersion.v2008;

                case "10.0":
                    return VisualStudioVersion.v2010;

                case "11.0":
                    return VisualStudioVersion.v11;

                case "12.0":
                    return VisualStudioVersion.v12;

                case "14.0":
                    return VisualStudioVersion.v14;

            }
            Trace.WriteLine("Wizard.VisualStudioVersion: Unknown Visual Studio version." + visualStudioVersion);
            return VisualStudioVersion.vUnknown;
        }

        /// <summary>
        /// Called from OnGettingStarted; converts the version text, then passes it to the enum
        /// overload.
        /// </summary>
        protected static void ShowHelp(string VisualStudioVersion)
        {
            ShowHelp(GetVisualStudioVersion(VisualStudioVersion));
        }

        /// <summary>
        /// Each known version starts its own help viewer. The 2008 and 2010 branches have no
        /// try/catch, so their launch errors reach the caller, while the later branches only trace
        /// them.
        /// </summary>
        protected static void ShowHelp(VisualStudioVersion Version)
        {
            switch (Version)
            {
                case VisualStudioVersion.v2008:
                    using (Process pl = new Process())
                    {
                        // Finds Document Explorer through the MSDN 9.0 InstallDir value; if the
                        // key, the value or the file is absent, FileName stays empty and nothing
                        // starts.
                        using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MSDN\9.0"))
                        {
                            if (rk != null)
                            {
                                string path = (string)rk.GetValue("InstallDir", string.Empty);
                                if (!String.IsNullOrEmpty(path))
                                {
                                    pl.StartInfo.FileName = Path.Combine(path, "dexplore.exe");
                                }
                            }
                        }
                        if (!String.IsNullOrEmpty(pl.StartInfo.FileName))
                        {
                            if (File.Exists(pl.StartInfo.FileName))
                            {
                                pl.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                                pl.StartInfo.Arguments = "/HelpCol ms-help://obrovik.vsto.panes.outlook /LaunchFKeywordTopic SelveRenVstoSample";
                                pl.StartInfo.UseShellExecute = true;
                                pl.Start();
                            }
                        }
                    }
                    break;

                case VisualStudioVersion.v2010:
                    // Hands an ms-xhelp URL to the shell, which opens it with whatever handler is
                    // registered for that scheme.
                    Process.Start("ms-xhelp:///?method=f1&query=SelveRenVstoSample&product=VS&productVersion=100");
                    break;

                case VisualStudioVersion.v11:
                    try
                    {
                        // Finds HlpViewer.exe under the Help v2.0 AppRoot value; if the key, the
                        // value or the file is absent, the launch is skipped without an error.
                        using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Help\v2.0", false))
                        {
                            if (rk != null)
                            {
                                string path = (string)rk.GetValue("AppRoot", string.Empty);
                                if (!String.IsNullOrEmpty(path))
                                {
                                    path = Path.Combine(path, "HlpViewer.exe");
                                    if (File.Exists(path))
                                    {
                                        using (Process process = new Process())
                                        {
                                            if (process != null)
                                            {
                                                process.StartInfo.FileName = path;
                                                process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                                                process.StartInfo.Arguments = @"/catalogName VisualStudio11 /helpQuery ""ms-xhelp:///?method=toc&id=06657c88-6a7f-4f82-8173-209d6186f65e&product=vs&productversion=100&locale=en-us""";
                                                process.Start();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(@"*** Help error (VS11): " + e.Message);
                    }
                    break;

                case VisualStudioVersion.v12:
                    try
                    {
                        // Same steps as the v11 branch, but it reads Help v2.1 and opens the
                        // VisualStudio12 catalog.
                        using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Help\v2.1", false))
                        {
                            if (rk != null)
                            {
                                string path = (string)rk.GetValue("AppRoot", string.Empty);
                                if (!String.IsNullOrEmpty(path))
                                {
                                    path = Path.Combine(path, "HlpViewer.exe");
                                    if (File.Exists(path))
                                    {
                                        using (Process process = new Process())
                                        {
                                            if (process != null)
                                            {
                                                process.StartInfo.FileName = path;
                                                process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                                                process.StartInfo.Arguments = @"/catalogName VisualStudio12 /helpQuery ""ms-xhelp:///?method=toc&id=06657c88-6a7f-4f82-8173-209d6186f65e&product=vs&productversion=100&locale=en-us""";
                                                process.Start();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(@"*** Help error (VS12): " + e.Message);
                    }
                    break;

                case VisualStudioVersion.v14:
                    try
                    {
                        // Same steps again, reading Help v2.2 and opening the VisualStudio14
                        // catalog.
                        using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Help\v2.2", false))
                        {
                            if (rk != null)
                            {
                                string path = (string)rk.GetValue("AppRoot", string.Empty);
                                if (!String.IsNullOrEmpty(path))
                                {
                                    path = Path.Combine(path, "HlpViewer.exe");
                                    if (File.Exists(path))
                                    {
                                        using (Process process = new Process())
                                        {
                                            if (process != null)
                                            {
                                                process.StartInfo.FileName = path;
                                                process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                                                process.StartInfo.Arguments = @"/catalogName VisualStudio14 /helpQuery ""ms-xhelp:///?method=toc&id=06657c88-6a7f-4f82-8173-209d6186f65e&product=vs&productversion=100&locale=en-us""";
                                                process.Start();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(@"*** Help error (VS14): " + e.Message);
                    }
                    break;
            }
        }

        /// <summary>
        /// Wraps a raw window handle as IWin32Window so it can be passed as the owner of a dialog;
        /// the handle is stored as given.
        /// </summary>
        protected class Win32Window : System.Windows.Forms.IWin32Window
        {
            private IntPtr _handle = IntPtr.Zero;

            public Win32Window(IntPtr handle)
            {
                _handle = handle;
            }

            public IntPtr Handle
            {
                get
                {
                    return _handle;
                }
            }
        }
    }
}
