namespace ObroVik.OL
{
    /// <summary>
    /// Holds no fields of its own: every method reads its inputs from the registry, the file
    /// system, Consts or EntryPoint's flag properties, so each call sees whatever earlier calls
    /// left on disk and in the registry.
    /// </summary>
    internal class Macroses
    {
        /// <summary>
        /// Returns the product's install folder, or an empty string in four cases: the Commands
        /// subkey is absent, the product key can't be opened, the value is missing, or reading it
        /// throws. Only the last case also shows a message box. A missing value gives an empty
        /// string rather than null because Convert.ToString(null) returns string.Empty.
        /// </summary>
        public static string GetTARGETDIRFromRegistry()
        {
            string res = string.Empty;
            Microsoft.Win32.RegistryKey regKey = null;
            // OpenSubKey returns null when any key on the path is missing. The catch turns an
            // access error along the path into a null key as well.
            try { regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + Consts.ObroVikKey + "\\" + Consts.PluginsKey + "\\" + Consts.ADXXOLProductName + "\\" + Consts.CommandsKey); }
            catch { regKey = null; }
            // The Commands subkey is opened only to test that it exists. Its presence is recorded
            // before the key is closed, and the install folder is then read from its parent, not
            // from Commands itself.
            bool hasKey = (regKey != null);
            if (regKey != null) regKey.Close();
            if (hasKey)
            {
                // Walks the same path again but stops one level higher, at the product key, where
                // the install-folder value lives.
                try { regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + Consts.ObroVikKey + "\\" + Consts.PluginsKey + "\\" + Consts.ADXXOLProductName); }
                catch { regKey = null; }
                if (regKey != null)
                {
                    // GetValue returns null for a missing value and Convert.ToString maps that to
                    // an empty string. Only a failure inside the read itself reaches the message
                    // box.
                    try { res = System.Convert.ToString(regKey.GetValue(Consts.InstallDirValue)); }
                    catch
                    {
                        res = string.Empty;
                        System.Windows.Forms.MessageBox.Show("Unable get InstallDir value.", Consts.productFullName);
                    }
                    finally { regKey.Close(); }
                }
            }
            // The value is returned as stored. For example, C:\Prod\ keeps its trailing backslash,
            // which callers rely on when they append file names directly.
            return res;
        }
        /// <summary>
        /// Redeploys the core DLL inside the existing install folder of the product named by
        /// Consts.ADXXOLProductName. Returns true once the whole EntryPoint.Main sequence has run,
        /// without looking at the outcome of those calls. Returns false when the Commands subkey or
        /// the product key is missing, the folder value is empty, or reading it fails.
        /// </summary>
        public static bool UpdateOL()
        {
            Microsoft.Win32.RegistryKey regKey = null;
            // Same presence gate as GetTARGETDIRFromRegistry: nothing is redeployed unless the
            // Commands subkey exists under the product key.
            try { regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + Consts.ObroVikKey + "\\" + Consts.PluginsKey + "\\" + Consts.ADXXOLProductName + "\\" + Consts.CommandsKey); }
            catch { regKey = null; }
            bool hasKey = (regKey != null);
            if (regKey != null) regKey.Close();
            if (hasKey)
            {
                try { regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + Consts.ObroVikKey + "\\" + Consts.PluginsKey + "\\" + Consts.ADXXOLProductName); }
                catch { regKey = null; }
                // TARGETDIR stays empty when the product key can't be opened, and the empty test
                // below turns that into a false result without any message.
                string TARGETDIR = string.Empty;
                if (regKey != null)
                {
                    try { TARGETDIR = System.Convert.ToString(regKey.GetValue(Consts.InstallDirValue)); }
                    catch
                    {
                        TARGETDIR = string.Empty;
                        System.Windows.Forms.MessageBox.Show("Unable get InstallDir value.", Consts.productFullName);
                        // Unlike GetTARGETDIRFromRegistry, a failed read here ends the update with
                        // false right after the message box.
                        return false;
                    }
                    finally { regKey.Close(); }
                }
                // Example: with no InstallDir value, Convert.ToString(null) gives an empty string,
                // this test fails and control falls through to return false.
                if (TARGETDIR != string.Empty)
                {
                    string CoreFileName = string.Empty;
                    string VSTOString = string.Empty;
                    // The file name and version string are fixed. The version string goes to the
                    // unregister and register actions, to ADXMSOCommand, and into the resource
                    // name of the extract step.
                    CoreFileName = "ObroVik.OL.VSTO.2005.dll";
                    VSTOString = "2005";

                    // Order matters here: Encrypt.exe is extracted first because its path is an
                    // argument of the ExtractCryptFile step, and it is deleted only after that
                    // step and the registration have run.
                    EntryPoint.Main(new string[] {"ANY", "Install", "ExtractFile", "encrypt", TARGETDIR + "Encrypt.exe"});
                    // The old DLL is unregistered while its file still exists at this path. The
                    // next call then deletes it, so the extract step writes to a free path.
                    EntryPoint.Main(new string[] {"ANY", "UnInstall", "UnRegisterComponent", VSTOString, TARGETDIR + CoreFileName});
                    EntryPoint.Main(new string[] {"ANY", "UnInstall", "DeleteFile", TARGETDIR + CoreFileName});
                    // Resource name trace: "crypt" + "2005" + "OL" gives "crypt2005OL". The output
                    // path and the helper path follow it.
                    EntryPoint.Main(new string[] {"ADXOLFM", "Install", "ExtractCryptFile", "crypt" + VSTOString + "OL", TARGETDIR + CoreFileName, TARGETDIR + "Encrypt.exe"});
                    // Registration gets the DLL path and the install folder as separate arguments,
                    // and it runs only after the new file has been extracted.
                    EntryPoint.Main(new string[] {"ANY", "Install", "RegisterComponent", VSTOString, TARGETDIR + CoreFileName, TARGETDIR});
                    // The ADXMSOCommand action receives the version string and the folder, not the
                    // DLL path.
                    EntryPoint.Main(new string[] { "ADXOLFM", "Install", "ADXMSOCommand", VSTOString, TARGETDIR});
                    // Deletes the helper extracted at the start of this sequence.
                    EntryPoint.Main(new string[] {"ANY", "Install", "DeleteFile", TARGETDIR + "Encrypt.exe"});
                    // True means the sequence was run, not that each step succeeded.
                    // EntryPoint.Main's results are never checked.
                    return true;
                }
            }
            // Reached when the Commands subkey is absent, or when the folder value is empty.
            return false;
        }
        /// <summary>
        /// Same redeploy sequence as UpdateOL, for the product under Consts.ADXXXLProductName. It
        /// uses its own DLL name, the "ADXXLFM" tag for the crypt and command steps, and the
        /// resource suffix "XL". The return value follows the same rules.
        /// </summary>
        public static bool UpdateXL()
        {
            Microsoft.Win32.RegistryKey regKey = null;
            // Presence gate: if any key on this path is missing, OpenSubKey returns null, hasKey becomes
            // false and the method returns false without a message.
            try { regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + Consts.ObroVikKey + "\\" + Consts.PluginsKey + "\\" + Consts.ADXXXLProductName + "\\" + Consts.CommandsKey); }
            catch { regKey = null; }
            bool hasKey = (regKey != null);
            if (regKey != null) regKey.Close();
            if (hasKey)
            {
                try { regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + Consts.ObroVikKey + "\\" + Consts.PluginsKey + "\\" + Consts.ADXXXLProductName); }
                catch { regKey = null; }
                // Empty until a value is read. A null product key leaves it empty and leads to
                // false.
                string TARGETDIR = string.Empty;
                if (regKey != null)
                {
                    // A missing InstallDir value becomes an empty string here rather than an
                    // exception, so the message box below appears only when the read itself fails.
                    try { TARGETDIR = System.Convert.ToString(regKey.GetValue(Consts.InstallDirValue)); }
                    catch
                    {
                        TARGETDIR = string.Empty;
                        System.Windows.Forms.MessageBox.Show("Unable get InstallDir value.", Consts.productFullName);
                        return false;
                    }
                    finally { regKey.Close(); }
                }
                // The folder is used only if non-empty, and file names are appended to it with no
                // separator added.
                if (TARGETDIR != string.Empty)
                {
                    string CoreFileName = string.Empty;
                    string VSTOString = string.Empty;
                    // This DLL name is used for both the unregister/delete of the old copy and the
                    // extract/register of the new one, so they always act on the same file.
                    CoreFileName = "ObroVik.XL.VSTO.2005.dll";
                    VSTOString = "2005";

                    // The helper has to exist before the ExtractCryptFile call below, which is
                    // handed its path.
                    EntryPoint.Main(new string[] {"ANY", "Install", "ExtractFile", "encrypt", TARGETDIR + "Encrypt.exe"});
                    // Unregisters first, then deletes, while the old file is still at the path
                    // being unregistered.
                    EntryPoint.Main(new string[] {"ANY", "UnInstall", "UnRegisterComponent", VSTOString, TARGETDIR + CoreFileName});
                    EntryPoint.Main(new string[] {"ANY", "UnInstall", "DeleteFile", TARGETDIR + CoreFileName});
                    // Resource name trace: "crypt" + "2005" + "XL" gives "crypt2005XL", written to
                    // the same DLL path that was just deleted.
                    EntryPoint.Main(new string[] {"ADXXLFM", "Install", "ExtractCryptFile", "crypt" + VSTOString + "XL", TARGETDIR + CoreFileName, TARGETDIR + "Encrypt.exe"});
                    EntryPoint.Main(new string[] {"ANY", "Install", "RegisterComponent", VSTOString, TARGETDIR + CoreFileName, TARGETDIR});
                    // Runs after registration, with the version string and folder, as in UpdateOL.
                    EntryPoint.Main(new string[] {"ADXXLFM", "Install", "ADXMSOCommand", VSTOString, TARGETDIR});
                    // Helper cleanup comes last, after both steps that were given its path have
                    // run.
                    EntryPoint.Main(new string[] {"ANY", "Install", "DeleteFile", TARGETDIR + "Encrypt.exe"});
                    // True regardless of how the individual EntryPoint.Main calls ended.
                    return true;
                }
            }
            // Either no Commands subkey or an empty install folder leads here.
            return false;
        }
        /// <summary>
        /// Same sequence again for the product under Consts.ADXXWDProductName, with its own DLL,
        /// the "ADXWDFM" tag and the resource suffix "WD". It returns true only after running every
        /// step, and false on any of the registry conditions.
        /// </summary>
        public static bool UpdateWD()
        {
            Microsoft.Win32.RegistryKey regKey = null;
            // Only presence is tested here. The Commands key is closed before the product key is
            // opened below.
            try { regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + Consts.ObroVikKey + "\\" + Consts.PluginsKey + "\\" + Consts.ADXXWDProductName + "\\" + Consts.CommandsKey); }
            catch { regKey = null; }
            bool hasKey = (regKey != null);
            if (regKey != null) regKey.Close();
            if (hasKey)
            {
                try { regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + Consts.ObroVikKey + "\\" + Consts.PluginsKey + "\\" + Consts.ADXXWDProductName); }
                catch { regKey = null; }
                // The emptiness check below covers both a null product key and a missing value.
                string TARGETDIR = string.Empty;
                if (regKey != null)
                {
                    try { TARGETDIR = System.Convert.ToString(regKey.GetValue(Consts.InstallDirValue)); }
                    catch
                    {
                        TARGETDIR = string.Empty;
                        System.Windows.Forms.MessageBox.Show("Unable get InstallDir value.", Consts.productFullName);
                        return false;
                    }
                    finally { regKey.Close(); }
                }
                // Example: InstallDir C:\Prod\ makes the DLL path
                // C:\Prod\ObroVik.WD.VSTO.2005.dll. Without the trailing backslash the two parts
                // would run together.
                if (TARGETDIR != string.Empty)
                {
                    string CoreFileName = string.Empty;
                    string VSTOString = string.Empty;
                    // The DLL name and the "2005" string are fixed and not read from the registry.
                    CoreFileName = "ObroVik.WD.VSTO.2005.dll";
                    VSTOString = "2005";

                    // The helper is extracted before anything else, so it is present for the
                    // ExtractCryptFile step.
                    EntryPoint.Main(new string[] {"ANY", "Install", "ExtractFile", "encrypt", TARGETDIR + "Encrypt.exe"});
                    EntryPoint.Main(new string[] {"ANY", "UnInstall", "UnRegisterComponent", VSTOString, TARGETDIR + CoreFileName});
                    EntryPoint.Main(new string[] {"ANY", "UnInstall", "DeleteFile", TARGETDIR + CoreFileName});
                    // Resource name trace: "crypt" + "2005" + "WD" gives "crypt2005WD".
                    EntryPoint.Main(new string[] {"ADXWDFM", "Install", "ExtractCryptFile", "crypt" + VSTOString + "WD", TARGETDIR + CoreFileName, TARGETDIR + "Encrypt.exe"});
                    EntryPoint.Main(new string[] {"ANY", "Install", "RegisterComponent", VSTOString, TARGETDIR + CoreFileName, TARGETDIR});
                    // Same command step as the other products, with this product's tag.
                    EntryPoint.Main(new string[] {"ADXWDFM", "Install", "ADXMSOCommand", VSTOString, TARGETDIR});
                    EntryPoint.Main(new string[] {"ANY", "Install", "DeleteFile", TARGETDIR + "Encrypt.exe"});
                    // Result says the steps ran; outcomes are not inspected.
                    return true;
                }
            }
            // No Commands subkey or no usable install folder.
            return false;
        }
        /// <summary>
        /// Last of the four identical redeploy routines, for the product under
        /// Consts.ADXXPPProductName, with its own DLL, the "ADXPPFM" tag and the resource suffix
        /// "PP". A change to the sequence in one Update method has to be repeated in all four.
        /// </summary>
        public static bool UpdatePP()
        {
            Microsoft.Win32.RegistryKey regKey = null;
            // A missing key anywhere on this path gives a null key, which makes hasKey false.
            try { regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + Consts.ObroVikKey + "\\" + Consts.PluginsKey + "\\" + Consts.ADXXPPProductName + "\\" + Consts.CommandsKey); }
            catch { regKey = null; }
            bool hasKey = (regKey != null);
            if (regKey != null) regKey.Close();
            if (hasKey)
            {
                try { regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + Consts.ObroVikKey + "\\" + Consts.PluginsKey + "\\" + Consts.ADXXPPProductName); }
                catch { regKey = null; }
                // Stays empty when the product key is null; the later check then returns false.
                string TARGETDIR = string.Empty;
                if (regKey != null)
                {
                    try { TARGETDIR = System.Convert.ToString(regKey.GetValue(Consts.InstallDirValue)); }
                    catch
                    {
                        TARGETDIR = string.Empty;
                        System.Windows.Forms.MessageBox.Show("Unable get InstallDir value.", Consts.productFullName);
                        return false;
                    }
                    finally { regKey.Close(); }
                }
                // The folder is concatenated with file names, so the stored value must end with a
                // backslash.
                if (TARGETDIR != string.Empty)
                {
                    string CoreFileName = string.Empty;
                    string VSTOString = string.Empty;
                    // Fixed DLL name and version string for this product.
                    CoreFileName = "ObroVik.PP.VSTO.2005.dll";
                    VSTOString = "2005";

                    // The helper is extracted first and is removed only at the end of the
                    // sequence.
                    EntryPoint.Main(new string[] {"ANY", "Install", "ExtractFile", "encrypt", TARGETDIR + "Encrypt.exe"});
                    EntryPoint.Main(new string[] {"ANY", "UnInstall", "UnRegisterComponent", VSTOString, TARGETDIR + CoreFileName});
                    EntryPoint.Main(new string[] {"ANY", "UnInstall", "DeleteFile", TARGETDIR + CoreFileName});
                    // Resource name trace: "crypt" + "2005" + "PP" gives "crypt2005PP", with the
                    // helper path as the last argument.
                    EntryPoint.Main(new string[] {"ADXPPFM", "Install", "ExtractCryptFile", "crypt" + VSTOString + "PP", TARGETDIR + CoreFileName, TARGETDIR + "Encrypt.exe"});
                    EntryPoint.Main(new string[] {"ANY", "Install", "RegisterComponent", VSTOString, TARGETDIR + CoreFileName, TARGETDIR});
                    // Command step for this product after its DLL is registered.
                    EntryPoint.Main(new string[] {"ADXPPFM", "Install", "ADXMSOCommand", VSTOString, TARGETDIR});
                    EntryPoint.Main(new string[] {"ANY", "Install", "DeleteFile", TARGETDIR + "Encrypt.exe"});
                    // Success here reports that the sequence ran.
                    return true;
                }
            }
            // Reached when the registry gate or the folder check fails.
            return false;
        }
        /// <summary>
        /// Path.Combine adds a separator only when TARGETDIR lacks one, so this test works with or
        /// without a trailing backslash, unlike the concatenated paths elsewhere. InstallVSTO runs
        /// ExSources.exe only when this Common folder is absent.
        /// </summary>
        private static bool ExistsSourcesDir(string TARGETDIR)
        {
            string sourceDir = System.IO.Path.Combine(TARGETDIR, @"Sources\ObroVik Regions for Microsoft Outlook and VSTO\SelveRenFormsManager\Common");
            bool res = System.IO.Directory.Exists(sourceDir);

            return res;
        }

        /// <summary>
        /// Flag test: returns true only when every bit of version is also set in
        /// EntryPoint.VisualStudioVersion. Example: with v2010 and v12 set, v12 gives true and v11
        /// false. A value with no bits set would always give true, since x &amp; 0 equals 0.
        /// Uninstall steps test EntryPoint.VisualStudioUninstallVersions directly instead.
        /// </summary>
        public static bool CheckVSVersion(VisualStudioVersion version)
        {
            return (EntryPoint.VisualStudioVersion & version) == version;
        }

        /// <summary>
        /// Installs everything into TARGETDIR, which must end with a backslash. It unpacks and
        /// registers the component and wizards, registers template groups per IDE version, unpacks
        /// sources if needed, removes helpers, installs demo projects and help, updates package
        /// versions and refreshes each selected IDE last. No step stops the rest: EntryPoint.Main
        /// results are ignored, and help and config errors are only traced.
        /// </summary>
        public static void InstallVSTO(string TARGETDIR)
        {
            // Encrypt.exe is unpacked into Bin first because its path is an argument of the next
            // call and of ExSources.exe further down. It is deleted only after both have run.
            EntryPoint.Main(new string[] { "ANY", "Install", "ExtractFile", "encrypt", TARGETDIR + "Bin\\Encrypt.exe" });
            // This resource name has no version part ("cryptOL"), unlike the Update methods. Its
            // output goes to Bin\ObroVik.Outlook.Regions.dll.
            EntryPoint.Main(new string[] { "ADXOLFM", "Install", "ExtractCryptFile", "cryptOL", TARGETDIR + "Bin\\ObroVik.Outlook.Regions.dll", TARGETDIR + "Bin\\Encrypt.exe" });
            // Registration gets the DLL path and the Bin folder with its trailing backslash.
            EntryPoint.Main(new string[] { "ANY", "Install", "RegisterComponent", "2005", TARGETDIR + "Bin\\ObroVik.Outlook.Regions.dll", TARGETDIR + "Bin\\" });
            // The two wizard assemblies are registered in different ways: the versioned one with
            // the option string "COM;CODEBASE;" and the other with "GAC;". UninstallVSTO removes
            // them with UnRegisterAssembly and UnRegisterComponent.
            EntryPoint.Main(new string[] { "ANY", "Install", "Register", "2005", TARGETDIR + "Bin\\ObroVik.Outlook.Regions.Wizards.2005.dll", "COM;CODEBASE;" });
            EntryPoint.Main(new string[] { "ANY", "Install", "Register", "2005", TARGETDIR + "Bin\\ObroVik.Outlook.Regions.Wizards.dll", "GAC;" });

            // Each supported IDE version gets the same block: install its wizards, then register
            // one fixed list of template group IDs under that version's number. v2010 maps to
            // "10.0", v11 to "11.0", v12 to "12.0" and v14 to "14.0".
            if (CheckVSVersion(VisualStudioVersion.v2010))
            {
                // The wizard action takes "2010" while the template groups below take "10.0". The
                // two version formats are not interchangeable.
                EntryPoint.Main(new string[] { "ANY", "Install", "VSTOWizards", "2010" });

                // The same IDs in the same order appear in every version block here and in
                // UninstallVSTO. A group added or removed here needs the matching
                // UnregisterTemplateGroupId change there.
                InstallerUtils.RegisterTemplateGroupId(
                    "{04D02946-0DBE-48F9-8383-8B75A5B7BA34}",
                    "10.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{147FB6A7-F239-4523-AE65-B6A4E49B361F}",
                    "10.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{66FE057A-6BD5-4a46-8060-3C3E596574A0}",
                    "10.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{51063C3A-E220-4D12-8922-BDA915ACD783}",
                    "10.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "10.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{2606E7C9-5071-4B63-9A83-C66A32B1669F}",
                    "10.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{2A80E3CB-96C2-4EF3-B099-DB3316C95EB3}",
                    "10.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{6E5EA054-14B1-4b94-B572-EC515AE24E91}",
                    "10.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{5D898164-AEB5-470F-97BA-9253F022FD71}",
                    "10.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "10.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{DCFE8D25-4715-4C33-9EAB-A34A9EBC9544}",
                    "10.0");
            }

            // v11 block: the wizard action gets "11" and the template groups get "11.0".
            if (CheckVSVersion(VisualStudioVersion.v11))
            {
                EntryPoint.Main(new string[] { "ANY", "Install", "VSTOWizards", "11" });

                InstallerUtils.RegisterTemplateGroupId(
                    "{04D02946-0DBE-48F9-8383-8B75A5B7BA34}",
                    "11.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{147FB6A7-F239-4523-AE65-B6A4E49B361F}",
                    "11.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{66FE057A-6BD5-4a46-8060-3C3E596574A0}",
                    "11.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{51063C3A-E220-4D12-8922-BDA915ACD783}",
                    "11.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "11.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{2606E7C9-5071-4B63-9A83-C66A32B1669F}",
                    "11.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{2A80E3CB-96C2-4EF3-B099-DB3316C95EB3}",
                    "11.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{6E5EA054-14B1-4b94-B572-EC515AE24E91}",
                    "11.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{5D898164-AEB5-470F-97BA-9253F022FD71}",
                    "11.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "11.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{DCFE8D25-4715-4C33-9EAB-A34A9EBC9544}",
                    "11.0");
            }

            // v12 block: "12" for the wizard action, "12.0" for the template groups.
            if (CheckVSVersion(VisualStudioVersion.v12))
            {
                EntryPoint.Main(new string[] { "ANY", "Install", "VSTOWizards", "12" });

                InstallerUtils.RegisterTemplateGroupId(
                    "{04D02946-0DBE-48F9-8383-8B75A5B7BA34}",
                    "12.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{147FB6A7-F239-4523-AE65-B6A4E49B361F}",
                    "12.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{66FE057A-6BD5-4a46-8060-3C3E596574A0}",
                    "12.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{51063C3A-E220-4D12-8922-BDA915ACD783}",
                    "12.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "12.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{2606E7C9-5071-4B63-9A83-C66A32B1669F}",
                    "12.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{2A80E3CB-96C2-4EF3-B099-DB3316C95EB3}",
                    "12.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{6E5EA054-14B1-4b94-B572-EC515AE24E91}",
                    "12.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{5D898164-AEB5-470F-97BA-9253F022FD71}",
                    "12.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "12.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{DCFE8D25-4715-4C33-9EAB-A34A9EBC9544}",
                    "12.0");
            }

            // v14 block: "14" for the wizard action, "14.0" for the template groups. It is the
            // newest version handled anywhere in this method.
            if (CheckVSVersion(VisualStudioVersion.v14))
            {
                EntryPoint.Main(new string[] { "ANY", "Install", "VSTOWizards", "14" });

                InstallerUtils.RegisterTemplateGroupId(
                    "{04D02946-0DBE-48F9-8383-8B75A5B7BA34}",
                    "14.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{147FB6A7-F239-4523-AE65-B6A4E49B361F}",
                    "14.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{66FE057A-6BD5-4a46-8060-3C3E596574A0}",
                    "14.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{51063C3A-E220-4D12-8922-BDA915ACD783}",
                    "14.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "14.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{2606E7C9-5071-4B63-9A83-C66A32B1669F}",
                    "14.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{2A80E3CB-96C2-4EF3-B099-DB3316C95EB3}",
                    "14.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{6E5EA054-14B1-4b94-B572-EC515AE24E91}",
                    "14.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{5D898164-AEB5-470F-97BA-9253F022FD71}",
                    "14.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "14.0");
                InstallerUtils.RegisterTemplateGroupId(
                    "{DCFE8D25-4715-4C33-9EAB-A34A9EBC9544}",
                    "14.0");
            }

            // Source extraction is skipped when the Common folder already exists, so running the
            // install again does not unpack sources twice. Encrypt.exe is still deleted below
            // either way.
            if (!ExistsSourcesDir(TARGETDIR))
            {
                // ExSources.exe is expected beside Encrypt.exe in Bin and is deleted after this
                // call, together with its .config.
                string settingsFile = TARGETDIR + "Bin\\ExSources.exe";
                // The folder argument has its trailing backslash (and any stray quote) trimmed,
                // because a backslash right before a closing quote would escape that quote under
                // Windows command-line parsing. Example: C:\Prod\ is passed as "C:\Prod". The
                // second argument ends in .exe and needs no trim.
                FileInstaller.Execute(settingsFile, "\"" + TARGETDIR.TrimEnd('\\', '"') + "\" \"" + TARGETDIR + "Bin\\Encrypt.exe\"");
            }

            // Helpers are removed only after every step that was given their paths has run.
            EntryPoint.Main(new string[] { "ANY", "Install", "DeleteFile", TARGETDIR + "Bin\\Encrypt.exe" });
            EntryPoint.Main(new string[] { "ANY", "Install", "DeleteFile", TARGETDIR + "Bin\\ExSources.exe" });
            EntryPoint.Main(new string[] { "ANY", "Install", "DeleteFile", TARGETDIR + "Bin\\ExSources.exe.config" });

            // Registers Bin as an assembly folder under Consts.ProductName. UninstallVSTO undoes
            // this with the same version, name and folder.
            EntryPoint.Main(new string[] { "ANY", "Install", "AssemblyFolder", "2005", Consts.ProductName, TARGETDIR + "Bin" });
            // UninstallVSTO deletes this same .crypt path again.
            EntryPoint.Main(new string[] { "ANY", "Install", "DeleteFile", TARGETDIR + "Bin\\ObroVik.Outlook.Regions.crypt" });

            #region Demo projects
            // Demo projects are handled in two passes. First, each selected version's installer is
            // unpacked with a runtime config beside it. Then every QDemo installer found on disk
            // is run and removed.
            if (CheckVSVersion(VisualStudioVersion.v2010))
            {
                EntryPoint.Main(new string[] { "ANY", "Install", "ExtractFile", "qdemovs2010", TARGETDIR + @"Demo Projects\QDemoVS2010.exe" });
                // The config must sit next to the exe, named after it plus .config, so its name is
                // built from the exe path.
                CreateConfigFile(TARGETDIR + @"Demo Projects\QDemoVS2010.exe.config");
            }

            if (CheckVSVersion(VisualStudioVersion.v11))
            {
                EntryPoint.Main(new string[] { "ANY", "Install", "ExtractFile", "qdemovs2012", TARGETDIR + @"Demo Projects\QDemoVS2012.exe" });
                CreateConfigFile(TARGETDIR + @"Demo Projects\QDemoVS2012.exe.config");
            }

            if (CheckVSVersion(VisualStudioVersion.v12))
            {
                EntryPoint.Main(new string[] { "ANY", "Install", "ExtractFile", "qdemovs2013", TARGETDIR + @"Demo Projects\QDemoVS2013.exe" });
                CreateConfigFile(TARGETDIR + @"Demo Projects\QDemoVS2013.exe.config");
            }

            if (CheckVSVersion(VisualStudioVersion.v14))
            {
                EntryPoint.Main(new string[] { "ANY", "Install", "ExtractFile", "qdemovs2015", TARGETDIR + @"Demo Projects\QDemoVS2015.exe" });
                CreateConfigFile(TARGETDIR + @"Demo Projects\QDemoVS2015.exe.config");
            }


            // This pass checks the disk rather than the version flags. An installer whose
            // extraction failed is only traced, and a QDemo exe already in the folder from an
            // earlier run is executed too.
            if (System.IO.File.Exists(TARGETDIR + @"Demo Projects\QDemoVS2010.exe"))
            {
                // Runs the demo installer with no arguments. The exe and its config are deleted
                // right after the Execute call returns.
                FileInstaller.Execute(TARGETDIR + @"Demo Projects\QDemoVS2010.exe", "");
                FileInstaller.DeleteFile(TARGETDIR + @"Demo Projects\QDemoVS2010.exe");
                FileInstaller.DeleteFile(TARGETDIR + @"Demo Projects\QDemoVS2010.exe.config");
            }
            else
                System.Diagnostics.Trace.WriteLine("File not exists: " + TARGETDIR + @"Demo Projects\QDemoVS2010.exe");

            // Same run-and-delete pass for the 2012 demo installer.
            if (System.IO.File.Exists(TARGETDIR + @"Demo Projects\QDemoVS2012.exe"))
            {
                FileInstaller.Execute(TARGETDIR + @"Demo Projects\QDemoVS2012.exe", "");
                FileInstaller.DeleteFile(TARGETDIR + @"Demo Projects\QDemoVS2012.exe");
                FileInstaller.DeleteFile(TARGETDIR + @"Demo Projects\QDemoVS2012.exe.config");
            }
            else
                System.Diagnostics.Trace.WriteLine("File not exists: " + TARGETDIR + @"Demo Projects\QDemoVS2012.exe");

            // 2013 demo installer, same handling.
            if (System.IO.File.Exists(TARGETDIR + @"Demo Projects\QDemoVS2013.exe"))
            {
                FileInstaller.Execute(TARGETDIR + @"Demo Projects\QDemoVS2013.exe", "");
                FileInstaller.DeleteFile(TARGETDIR + @"Demo Projects\QDemoVS2013.exe");
                FileInstaller.DeleteFile(TARGETDIR + @"Demo Projects\QDemoVS2013.exe.config");
            }
            else
                System.Diagnostics.Trace.WriteLine("File not exists: " + TARGETDIR + @"Demo Projects\QDemoVS2013.exe");


            // 2015 demo installer, the last of the four.
            if (System.IO.File.Exists(TARGETDIR + @"Demo Projects\QDemoVS2015.exe"))
            {
                FileInstaller.Execute(TARGETDIR + @"Demo Projects\QDemoVS2015.exe", "");
                FileInstaller.DeleteFile(TARGETDIR + @"Demo Projects\QDemoVS2015.exe");
                FileInstaller.DeleteFile(TARGETDIR + @"Demo Projects\QDemoVS2015.exe.config");
            }
            else
                System.Diagnostics.Trace.WriteLine("File not exists: " + TARGETDIR + @"Demo Projects\QDemoVS2015.exe");
            #endregion Demo projects


            // Help content is installed only when Docs exists under the install folder. Each
            // selected IDE version then installs the same helpcontentsetup.msha through its own
            // help manager.
            string docsDir = System.IO.Path.Combine(TARGETDIR, "Docs");
            if (System.IO.Directory.Exists(docsDir))
            {
                if (CheckVSVersion(VisualStudioVersion.v2010))
                {
                    // The .msha is checked in every version block, even though the path is the
                    // same each time.
                    string helpFileName = System.IO.Path.Combine(docsDir, "helpcontentsetup.msha");
                    if (System.IO.File.Exists(helpFileName))
                    {
                        try
                        {
                            // The help manager is found through HKLM\SOFTWARE\Microsoft\Help\v1.0
                            // for v2010. A missing key gives null and skips the install; errors land
                            // in the outer catch, which only traces.
                            using (Microsoft.Win32.RegistryKey helpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Help\v1.0", false))
                            {
                                if(helpKey != null)
                                {
                                    // The GetValue default turns a missing AppRoot into an empty
                                    // string, which skips the install. A non-string value would
                                    // make the cast throw into the outer catch.
                                    string helpPath = (string)helpKey.GetValue("AppRoot", string.Empty);
                                    if (!string.IsNullOrEmpty(helpPath))
                                    {
                                        helpPath = System.IO.Path.Combine(helpPath, "HelpLibManager.exe");
                                        if (System.IO.File.Exists(helpPath))
                                        {
                                            try
                                            {
                                                // HelpLibManager.exe takes /product and /version
                                                // switches. The .msha path is quoted because the
                                                // install folder may contain spaces.
                                                FileInstaller.ProcessFile(helpPath,
                                                    "/silent /product \"VS\" /version 100 /locale en-US /sourceMedia \"" + docsDir + @"\helpcontentsetup.msha"""
                                                    , false);
                                            }
                                            catch (System.Exception ex)
                                            {
                                                // Errors from running the help tool are traced, and
                                                // the install continues with the next version.
                                                System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help installation error (VS2010): " + ex.Message);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help installation error (VS2010): " + ex.Message);
                        }
                    }
                }
                // v11 uses the Help\v2.0 key and hlpctntmgr.exe, whose switches differ: /operation
                // install plus a catalog name and a /sourceUri, instead of /product and /version.
                if (CheckVSVersion(VisualStudioVersion.v11))
                {
                    string helpFileName = System.IO.Path.Combine(docsDir, "helpcontentsetup.msha");
                    if (System.IO.File.Exists(helpFileName))
                    {
                        try
                        {
                            using (Microsoft.Win32.RegistryKey helpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Help\v2.0", false))
                            {
                                if (helpKey != null)
                                {
                                    string helpPath = (string)helpKey.GetValue("AppRoot", string.Empty);
                                    if (!string.IsNullOrEmpty(helpPath))
                                    {
                                        helpPath = System.IO.Path.Combine(helpPath, "hlpctntmgr.exe");
                                        if (System.IO.File.Exists(helpPath))
                                        {
                                            try
                                            {
                                                // The catalog name is the only switch that differs
                                                // among the v11, v12 and v14 blocks.
                                                FileInstaller.ProcessFile(helpPath,
                                                    "/silent /operation install /catalogName \"VisualStudio11\" /locale en-US /sourceUri \"" + docsDir + @"\helpcontentsetup.msha"""
                                                    , false);
                                            }
                                            catch (System.Exception ex)
                                            {
                                                System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help installation error (VS11): " + ex.Message);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help installation error (VS11): " + ex.Message);
                        }
                    }
                }
                // v12 reads Help\v2.1 and installs into the VisualStudio12 catalog, with otherwise
                // identical steps.
                if (CheckVSVersion(VisualStudioVersion.v12))
                {
                    string helpFileName = System.IO.Path.Combine(docsDir, "helpcontentsetup.msha");
                    if (System.IO.File.Exists(helpFileName))
                    {
                        try
                        {
                            using (Microsoft.Win32.RegistryKey helpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Help\v2.1", false))
                            {
                                if (helpKey != null)
                                {
                                    string helpPath = (string)helpKey.GetValue("AppRoot", string.Empty);
                                    if (!string.IsNullOrEmpty(helpPath))
                                    {
                                        helpPath = System.IO.Path.Combine(helpPath, "hlpctntmgr.exe");
                                        if (System.IO.File.Exists(helpPath))
                                        {
                                            try
                                            {
                                                FileInstaller.ProcessFile(helpPath,
                                                    "/silent /operation install /catalogName \"VisualStudio12\" /locale en-US /sourceUri \"" + docsDir + @"\helpcontentsetup.msha"""
                                                    , false);
                                            }
                                            catch (System.Exception ex)
                                            {
                                                System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help installation error (VS12): " + ex.Message);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help installation error (VS12): " + ex.Message);
                        }
                    }
                }
                // v14 reads Help\v2.2 and installs into the VisualStudio14 catalog.
                if (CheckVSVersion(VisualStudioVersion.v14))
                {
                    string helpFileName = System.IO.Path.Combine(docsDir, "helpcontentsetup.msha");
                    if (System.IO.File.Exists(helpFileName))
                    {
                        try
                        {
                            using (Microsoft.Win32.RegistryKey helpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Help\v2.2", false))
                            {
                                if (helpKey != null)
                                {
                                    string helpPath = (string)helpKey.GetValue("AppRoot", string.Empty);
                                    if (!string.IsNullOrEmpty(helpPath))
                                    {
                                        helpPath = System.IO.Path.Combine(helpPath, "hlpctntmgr.exe");
                                        if (System.IO.File.Exists(helpPath))
                                        {
                                            try
                                            {
                                                FileInstaller.ProcessFile(helpPath,
                                                    "/silent /operation install /catalogName \"VisualStudio14\" /locale en-US /sourceUri \"" + docsDir + @"\helpcontentsetup.msha"""
                                                    , false);
                                            }
                                            catch (System.Exception ex)
                                            {
                                                System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help installation error (VS14): " + ex.Message);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help installation error (VS14): " + ex.Message);
                        }
                    }
                }
            }

            #region VS package version
            // Package versions are updated per selected IDE, using the same "NN.0" numbers as the
            // template groups, after templates, demos and help are in place.
            if (CheckVSVersion(VisualStudioVersion.v2010))
            {
                InstallerUtils.UpdatePackageVersion("10.0");
            }

            if (CheckVSVersion(VisualStudioVersion.v11))
            {
                InstallerUtils.UpdatePackageVersion("11.0");
            }

            if (CheckVSVersion(VisualStudioVersion.v12))
            {
                InstallerUtils.UpdatePackageVersion("12.0");
            }

            if (CheckVSVersion(VisualStudioVersion.v14))
            {
                InstallerUtils.UpdatePackageVersion("14.0");
            }
            #endregion VS package version

            #region Studio refresh
            // Refresh runs last for each selected IDE, after every registration above. When the
            // SkipStudioRefreshing setting is on, only a trace line is written.
            if (CheckVSVersion(VisualStudioVersion.v2010))
            {
                if (!InstallerUtils.CheckSetting("SkipStudioRefreshing"))
                    InstallerUtils.RefreshStudio(VisualStudioVersion.v2010);
                else
                    System.Diagnostics.Trace.WriteLine("Skip VS 2010 refreshing");
            }

            // The setting is read again for each version rather than once for the method.
            if (CheckVSVersion(VisualStudioVersion.v11))
            {
                if (!InstallerUtils.CheckSetting("SkipStudioRefreshing"))
                    InstallerUtils.RefreshStudio(VisualStudioVersion.v11);
                else
                    System.Diagnostics.Trace.WriteLine("Skip VS 11 refreshing");
            }

            if (CheckVSVersion(VisualStudioVersion.v12))
            {
                if (!InstallerUtils.CheckSetting("SkipStudioRefreshing"))
                    InstallerUtils.RefreshStudio(VisualStudioVersion.v12);
                else
                    System.Diagnostics.Trace.WriteLine("Skip VS 12 refreshing");
            }


            if (CheckVSVersion(VisualStudioVersion.v14))
            {
                if (!InstallerUtils.CheckSetting("SkipStudioRefreshing"))
                    InstallerUtils.RefreshStudio(VisualStudioVersion.v14);
                else
                    System.Diagnostics.Trace.WriteLine("Skip VS 14 refreshing");
            }

            #endregion Studio refresh
        }

        /// <summary>
        /// Writes an application config that lets a demo installer start on the 4.0 or the
        /// 2.0.50727 runtime. useLegacyV2RuntimeActivationPolicy also lets mixed-mode assemblies
        /// built for 2.0 load under 4.0. Write errors are traced rather than thrown, so the install
        /// continues without a config.
        /// </summary>
        private static void CreateConfigFile(string configFileName)
        {
            // supportedRuntime entries are listed in order of preference, so v4.0 is used when
            // present and v2.0.50727 is the fallback.
            string contents =
                "<?xml version =\"1.0\"?>" + System.Environment.NewLine +
                "<configuration>" + System.Environment.NewLine +
                "  <startup useLegacyV2RuntimeActivationPolicy=\"true\">" + System.Environment.NewLine +
                "    <supportedRuntime version=\"v4.0\"/>" + System.Environment.NewLine +
                "    <supportedRuntime version=\"v2.0.50727\"/>" + System.Environment.NewLine +
                "  </startup>" + System.Environment.NewLine +
                "</configuration>" + System.Environment.NewLine;

            try
            {
                // File.CreateText creates the file or truncates an existing one, so running the
                // install again rewrites the same content.
                System.IO.StreamWriter writer = System.IO.File.CreateText(configFileName);
                if (writer != null)
                {
                    writer.Write(contents);
                    writer.Flush();
                    writer.Close();
                    writer.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(Consts.ProductName + " CreateConfigFile error: " + ex.Message);
            }
        }

        /// <summary>
        /// Reverses InstallVSTO for TARGETDIR, which must end with a backslash. It removes help
        /// first, unregisters and deletes the component and the wizard registrations, and removes
        /// sources, demo projects and images. It then cleans IDE registry entries and template
        /// groups for each version in EntryPoint.VisualStudioUninstallVersions, and last deletes
        /// activation data unless told to skip. Failures are swallowed or traced, so every later
        /// step still runs.
        /// </summary>
        public static void UninstallVSTO(string TARGETDIR)
        {
            #region Uninstall help files
            // Unlike install, help removal is not gated by version flags. Every help manager found
            // in the registry gets an uninstall call, as long as Docs and its .msha are present.
            string docsDir = System.IO.Path.Combine(TARGETDIR, "Docs");
            if (System.IO.Directory.Exists(docsDir))
            {
                // The v2.x tools get the .msha path as /sourceUri, and each block proceeds only
                // while that file exists.
                string helpFileName = System.IO.Path.Combine(docsDir, "helpcontentsetup.msha");
                if (System.IO.File.Exists(helpFileName))
                {
                    try
                    {
                        using (Microsoft.Win32.RegistryKey helpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Help\v1.0", false))
                        {
                            if (helpKey != null)
                            {
                                string helpPath = (string)helpKey.GetValue("AppRoot", string.Empty);
                                if (!string.IsNullOrEmpty(helpPath))
                                {
                                    helpPath = System.IO.Path.Combine(helpPath, "HelpLibManager.exe");
                                    if (System.IO.File.Exists(helpPath))
                                    {
                                        try
                                        {
                                            // The v1.0 tool removes content by vendor, product and
                                            // book names, not by the .msha path.
                                            FileInstaller.ProcessFile(helpPath,
                                                "/silent /product \"VS\" /version 100 /locale en-US /uninstall /vendor \"ObroVik\" /productName \"ObroVik Regions for Microsoft Outlook and VSTO\" /mediaBookList \"ObroVik Regions for Microsoft Outlook and VSTO Reference\"", false);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help uninstallation error (VS2010): " + ex.Message);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Registry failures on the path to Help\v1.0 are traced here; the next
                        // help version is still tried.
                        System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help uninstallation error (VS 2010): " + ex.Message);
                    }
                }

                // Recomputes the same path. The v2.0 help manager uninstalls from the
                // VisualStudio11 catalog.
                helpFileName = System.IO.Path.Combine(docsDir, "helpcontentsetup.msha");
                if (System.IO.File.Exists(helpFileName))
                {
                    try
                    {
                        using (Microsoft.Win32.RegistryKey helpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Help\v2.0", false))
                        {
                            if (helpKey != null)
                            {
                                string helpPath = (string)helpKey.GetValue("AppRoot", string.Empty);
                                if (!string.IsNullOrEmpty(helpPath))
                                {
                                    helpPath = System.IO.Path.Combine(helpPath, "hlpctntmgr.exe");
                                    if (System.IO.File.Exists(helpPath))
                                    {
                                        try
                                        {
                                            // Unlike the install call, vendor and product names
                                            // are passed alongside the source URI.
                                            FileInstaller.ProcessFile(helpPath,
                                                "/silent /operation uninstall /catalogName \"VisualStudio11\" /locale en-US /vendor \"ObroVik\" /productName \"ObroVik Regions for Microsoft Outlook and VSTO\" /sourceUri \"" + docsDir + @"\helpcontentsetup.msha"""
                                                , false);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help uninstallation error (VS11): " + ex.Message);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help uninstallation error (VS 11): " + ex.Message);
                    }
                }

                // v2.1 key and the VisualStudio12 catalog.
                helpFileName = System.IO.Path.Combine(docsDir, "helpcontentsetup.msha");
                if (System.IO.File.Exists(helpFileName))
                {
                    try
                    {
                        using (Microsoft.Win32.RegistryKey helpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Help\v2.1", false))
                        {
                            if (helpKey != null)
                            {
                                string helpPath = (string)helpKey.GetValue("AppRoot", string.Empty);
                                if (!string.IsNullOrEmpty(helpPath))
                                {
                                    helpPath = System.IO.Path.Combine(helpPath, "hlpctntmgr.exe");
                                    if (System.IO.File.Exists(helpPath))
                                    {
                                        try
                                        {
                                            FileInstaller.ProcessFile(helpPath,
                                                "/silent /operation uninstall /catalogName \"VisualStudio12\" /locale en-US /vendor \"ObroVik\" /productName \"ObroVik Regions for Microsoft Outlook and VSTO\" /sourceUri \"" + docsDir + @"\helpcontentsetup.msha"""
                                                , false);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help uninstallation error (VS12): " + ex.Message);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help uninstallation error (VS 12): " + ex.Message);
                    }
                }

                // v2.2 key and the VisualStudio14 catalog. After this block, help has been removed
                // for every help version this code handles.
                helpFileName = System.IO.Path.Combine(docsDir, "helpcontentsetup.msha");
                if (System.IO.File.Exists(helpFileName))
                {
                    try
                    {
                        using (Microsoft.Win32.RegistryKey helpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Help\v2.2", false))
                        {
                            if (helpKey != null)
                            {
                                string helpPath = (string)helpKey.GetValue("AppRoot", string.Empty);
                                if (!string.IsNullOrEmpty(helpPath))
                                {
                                    helpPath = System.IO.Path.Combine(helpPath, "hlpctntmgr.exe");
                                    if (System.IO.File.Exists(helpPath))
                                    {
                                        try
                                        {
                                            FileInstaller.ProcessFile(helpPath,
                                                "/silent /operation uninstall /catalogName \"VisualStudio14\" /locale en-US /vendor \"ObroVik\" /productName \"ObroVik Regions for Microsoft Outlook and VSTO\" /sourceUri \"" + docsDir + @"\helpcontentsetup.msha"""
                                                , false);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help uninstallation error (VS14): " + ex.Message);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(Consts.ProductName + " Help uninstallation error (VS 14): " + ex.Message);
                    }
                }
            }
            #endregion Uninstall help files

            // The main DLL is unregistered while its file still exists, then deleted by the next
            // call.
            EntryPoint.Main(new string[] { "ANY", "UnInstall", "UnRegisterComponent", "2005", TARGETDIR + "Bin\\ObroVik.Outlook.Regions.dll" });
            EntryPoint.Main(new string[] { "ANY", "UnInstall", "DeleteFile", TARGETDIR + "Bin\\ObroVik.Outlook.Regions.dll" });
            // Each wizard assembly is removed with the counterpart of its registration:
            // UnRegisterAssembly for the COM/codebase one and UnRegisterComponent for the GAC one.
            // This method does not delete their files.
            EntryPoint.Main(new string[] { "ANY", "UnInstall", "UnRegisterAssembly", "2005", TARGETDIR + "Bin\\ObroVik.Outlook.Regions.Wizards.2005.dll" });
            EntryPoint.Main(new string[] { "ANY", "UnInstall", "UnRegisterComponent", "2005", TARGETDIR + "Bin\\ObroVik.Outlook.Regions.Wizards.dll" });

            // Wizard removal is gated on EntryPoint.VisualStudioVersion through CheckVSVersion.
            // The registry and template cleanup below uses
            // EntryPoint.VisualStudioUninstallVersions instead.
            if (CheckVSVersion(VisualStudioVersion.v2010))
                EntryPoint.Main(new string[] { "ANY", "UnInstall", "VSTOWizards", "2010" });

            if (CheckVSVersion(VisualStudioVersion.v11))
                EntryPoint.Main(new string[] { "ANY", "UnInstall", "VSTOWizards", "11" });

            if (CheckVSVersion(VisualStudioVersion.v12))
                EntryPoint.Main(new string[] { "ANY", "UnInstall", "VSTOWizards", "12" });

            if (CheckVSVersion(VisualStudioVersion.v14))
                EntryPoint.Main(new string[] { "ANY", "UnInstall", "VSTOWizards", "14" });

            // InstallVSTO already deletes these helpers, so these calls only matter if the files
            // are still in Bin.
            EntryPoint.Main(new string[] { "ANY", "UnInstall", "DeleteFile", TARGETDIR + "Bin\\Encrypt.exe" });
            EntryPoint.Main(new string[] { "ANY", "UnInstall", "DeleteFile", TARGETDIR + "Bin\\ExSources.exe" });

            // Undoes the AssemblyFolder registration with the same arguments InstallVSTO used.
            EntryPoint.Main(new string[] { "ANY", "UnInstall", "AssemblyFolder", "2005", Consts.ProductName, TARGETDIR + "Bin" });
            EntryPoint.Main(new string[] { "ANY", "UnInstall", "DeleteFile", TARGETDIR + "Bin\\ObroVik.Outlook.Regions.crypt" });

            // The known sources subfolder is removed with its files first. Sources itself is then
            // passed to DeleteDir rather than DeleteDirWithFiles.
            FileInstaller.DeleteDirWithFiles(TARGETDIR + @"Sources\ObroVik Regions for Microsoft Outlook and VSTO");
            FileInstaller.DeleteDir(TARGETDIR + "Sources");
            // Demo Projects and Images are removed together with their contents.
            FileInstaller.DeleteDirWithFiles(TARGETDIR + "Demo Projects");
            FileInstaller.DeleteDirWithFiles(TARGETDIR + "Images");

            // Per-version cleanup uses the uninstall flag set, so a version not in it keeps its
            // registry entries and template groups.
            if ((EntryPoint.VisualStudioUninstallVersions & VisualStudioVersion.v2010) == VisualStudioVersion.v2010)
            {
                #region VS2010 GAC
                // Each of the three registry edits has its own try with an empty catch. A missing
                // key, which makes OpenSubKey return null, or a denied write skips only that
                // one edit.
                try
                {
                    using (Microsoft.Win32.RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\10.0\AutoLoadPackages\{f1536ef8-92ec-443c-9ed7-fdadf150da82}", true))
                    {
                        if (key != null)
                        {
                            // DeleteValue with a name alone throws when the value is absent, so
                            // its presence is checked with GetValue first.
                            if (key.GetValue(@"{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}") != null)
                                key.DeleteValue(@"{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}");
                        }
                    }
                }
                catch { }
                try
                {
                    using (Microsoft.Win32.RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\10.0\InstalledProducts", true))
                    {
                        if (key != null)
                        {
                            // Passing false to DeleteSubKey makes a missing subkey a no-op instead
                            // of an exception.
                            key.DeleteSubKey("ObroVik Regions for Microsoft Outlook and VSTO", false);
                        }
                    }
                }
                catch { }
                try
                {
                    using (Microsoft.Win32.RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\10.0\Packages", true))
                    {
                        if (key != null)
                        {
                            // Removes the subkey under Packages that has the same GUID name as the
                            // AutoLoadPackages value removed above.
                            key.DeleteSubKey(@"{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}", false);
                        }
                    }
                }
                catch { }

                // The IDE is refreshed after its registry entries are removed but before its
                // template groups are unregistered. Install does the opposite and registers
                // templates long before refreshing.
                if (!InstallerUtils.CheckSetting("SkipStudioRefreshing"))
                {
                    InstallerUtils.RefreshStudio(VisualStudioVersion.v2010);
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Skip VS2010 refreshing");
                }
                #endregion VS2010 GAC

                #region Templates
                // Same IDs and order as InstallVSTO's 10.0 block, so every group it registered is
                // removed.
                InstallerUtils.UnregisterTemplateGroupId(
                    "{04D02946-0DBE-48F9-8383-8B75A5B7BA34}",
                    "10.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{147FB6A7-F239-4523-AE65-B6A4E49B361F}",
                    "10.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{66FE057A-6BD5-4a46-8060-3C3E596574A0}",
                    "10.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{51063C3A-E220-4D12-8922-BDA915ACD783}",
                    "10.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "10.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{2606E7C9-5071-4B63-9A83-C66A32B1669F}",
                    "10.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{2A80E3CB-96C2-4EF3-B099-DB3316C95EB3}",
                    "10.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{6E5EA054-14B1-4b94-B572-EC515AE24E91}",
                    "10.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{5D898164-AEB5-470F-97BA-9253F022FD71}",
                    "10.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "10.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{DCFE8D25-4715-4C33-9EAB-A34A9EBC9544}",
                    "10.0");
                #endregion Templates
            }

            // v11 cleanup under VisualStudio\11.0: the same three registry edits, refresh and
            // template removal as for 10.0.
            if ((EntryPoint.VisualStudioUninstallVersions & VisualStudioVersion.v11) == VisualStudioVersion.v11)
            {
                #region VS11 GAC
                try
                {
                    using (Microsoft.Win32.RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\11.0\AutoLoadPackages\{f1536ef8-92ec-443c-9ed7-fdadf150da82}", true))
                    {
                        if (key != null)
                        {
                            // Checking the value first keeps DeleteValue from throwing when it was
                            // never written for this version.
                            if (key.GetValue(@"{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}") != null)
                                key.DeleteValue(@"{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}");
                        }
                    }
                }
                catch { }
                try
                {
                    using (Microsoft.Win32.RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\11.0\InstalledProducts", true))
                    {
                        if (key != null)
                        {
                            key.DeleteSubKey("ObroVik Regions for Microsoft Outlook and VSTO", false);
                        }
                    }
                }
                catch { }
                try
                {
                    using (Microsoft.Win32.RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\11.0\Packages", true))
                    {
                        if (key != null)
                        {
                            key.DeleteSubKey(@"{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}", false);
                        }
                    }
                }
                catch { }

                // The same SkipStudioRefreshing setting controls refresh on install and uninstall.
                if (!InstallerUtils.CheckSetting("SkipStudioRefreshing"))
                {
                    InstallerUtils.RefreshStudio(VisualStudioVersion.v11);
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Skip VS11 refreshing");
                }
                #endregion VS11 GAC

                #region Templates
                // Template groups for "11.0", mirroring the install list.
                InstallerUtils.UnregisterTemplateGroupId(
                    "{04D02946-0DBE-48F9-8383-8B75A5B7BA34}",
                    "11.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{147FB6A7-F239-4523-AE65-B6A4E49B361F}",
                    "11.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{66FE057A-6BD5-4a46-8060-3C3E596574A0}",
                    "11.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{51063C3A-E220-4D12-8922-BDA915ACD783}",
                    "11.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "11.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{2606E7C9-5071-4B63-9A83-C66A32B1669F}",
                    "11.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{2A80E3CB-96C2-4EF3-B099-DB3316C95EB3}",
                    "11.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{6E5EA054-14B1-4b94-B572-EC515AE24E91}",
                    "11.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{5D898164-AEB5-470F-97BA-9253F022FD71}",
                    "11.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "11.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{DCFE8D25-4715-4C33-9EAB-A34A9EBC9544}",
                    "11.0");
                #endregion Templates
            }

            // v12 cleanup under VisualStudio\12.0, entered only when v12 is in the uninstall
            // flags.
            if ((EntryPoint.VisualStudioUninstallVersions & VisualStudioVersion.v12) == VisualStudioVersion.v12)
            {
                #region VS12 GAC
                try
                {
                    using (Microsoft.Win32.RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\12.0\AutoLoadPackages\{f1536ef8-92ec-443c-9ed7-fdadf150da82}", true))
                    {
                        if (key != null)
                        {
                            if (key.GetValue(@"{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}") != null)
                                key.DeleteValue(@"{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}");
                        }
                    }
                }
                catch { }
                try
                {
                    using (Microsoft.Win32.RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\12.0\InstalledProducts", true))
                    {
                        if (key != null)
                        {
                            key.DeleteSubKey("ObroVik Regions for Microsoft Outlook and VSTO", false);
                        }
                    }
                }
                catch { }
                try
                {
                    using (Microsoft.Win32.RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\12.0\Packages", true))
                    {
                        if (key != null)
                        {
                            key.DeleteSubKey(@"{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}", false);
                        }
                    }
                }
                catch { }

                // v12 refresh, unless SkipStudioRefreshing is set.
                if (!InstallerUtils.CheckSetting("SkipStudioRefreshing"))
                    InstallerUtils.RefreshStudio(VisualStudioVersion.v12);
                else
                    System.Diagnostics.Trace.WriteLine("Skip VS12 refreshing");
                #endregion VS12 GAC

                #region Templates
                // Removes the "12.0" template groups in the install order.
                InstallerUtils.UnregisterTemplateGroupId(
                    "{04D02946-0DBE-48F9-8383-8B75A5B7BA34}",
                    "12.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{147FB6A7-F239-4523-AE65-B6A4E49B361F}",
                    "12.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{66FE057A-6BD5-4a46-8060-3C3E596574A0}",
                    "12.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{51063C3A-E220-4D12-8922-BDA915ACD783}",
                    "12.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "12.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{2606E7C9-5071-4B63-9A83-C66A32B1669F}",
                    "12.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{2A80E3CB-96C2-4EF3-B099-DB3316C95EB3}",
                    "12.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{6E5EA054-14B1-4b94-B572-EC515AE24E91}",
                    "12.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{5D898164-AEB5-470F-97BA-9253F022FD71}",
                    "12.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "12.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{DCFE8D25-4715-4C33-9EAB-A34A9EBC9544}",
                    "12.0");
                #endregion Templates
            }

            // v14 cleanup under VisualStudio\14.0, the last version handled.
            if ((EntryPoint.VisualStudioUninstallVersions & VisualStudioVersion.v14) == VisualStudioVersion.v14)
            {
                #region VS14 GAC
                try
                {
                    using (Microsoft.Win32.RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\14.0\AutoLoadPackages\{f1536ef8-92ec-443c-9ed7-fdadf150da82}", true))
                    {
                        if (key != null)
                        {
                            if (key.GetValue(@"{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}") != null)
                                key.DeleteValue(@"{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}");
                        }
                    }
                }
                catch { }
                try
                {
                    using (Microsoft.Win32.RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\14.0\InstalledProducts", true))
                    {
                        if (key != null)
                        {
                            key.DeleteSubKey("ObroVik Regions for Microsoft Outlook and VSTO", false);
                        }
                    }
                }
                catch { }
                try
                {
                    using (Microsoft.Win32.RegistryKey key =
                        Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\14.0\Packages", true))
                    {
                        if (key != null)
                        {
                            key.DeleteSubKey(@"{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}", false);
                        }
                    }
                }
                catch { }

                // v14 refresh, after its registry entries are gone.
                if (!InstallerUtils.CheckSetting("SkipStudioRefreshing"))
                    InstallerUtils.RefreshStudio(VisualStudioVersion.v14);
                else
                    System.Diagnostics.Trace.WriteLine("Skip VS14 refreshing");
                #endregion VS14 GAC

                #region Templates
                // Removes the "14.0" template groups.
                InstallerUtils.UnregisterTemplateGroupId(
                    "{04D02946-0DBE-48F9-8383-8B75A5B7BA34}",
                    "14.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{147FB6A7-F239-4523-AE65-B6A4E49B361F}",
                    "14.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{66FE057A-6BD5-4a46-8060-3C3E596574A0}",
                    "14.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{51063C3A-E220-4D12-8922-BDA915ACD783}",
                    "14.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "14.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{2606E7C9-5071-4B63-9A83-C66A32B1669F}",
                    "14.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{2A80E3CB-96C2-4EF3-B099-DB3316C95EB3}",
                    "14.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{6E5EA054-14B1-4b94-B572-EC515AE24E91}",
                    "14.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{5D898164-AEB5-470F-97BA-9253F022FD71}",
                    "14.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}",
                    "14.0");
                InstallerUtils.UnregisterTemplateGroupId(
                    "{DCFE8D25-4715-4C33-9EAB-A34A9EBC9544}",
                    "14.0");
                #endregion Templates
            }

            // Activation data is deleted last, after everything else has been removed. With
            // SkipDeleteActivation set, only Consts.ProductNameForActivation is traced.
            if (!InstallerUtils.CheckSetting("SkipDeleteActivation"))
            {
                InstallerUtils.DeleteActivation1();
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Skip Delete Activation: " + Consts.ProductNameForActivation);
            }
        }
    }
}
