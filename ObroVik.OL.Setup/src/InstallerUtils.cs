using System;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;

namespace ObroVik.OL
{
   /// <summary>
    /// The <b>InstallerUtils</b> class contains methods
    /// which used by Installer classes.
    /// </summary>
    /// <remarks>The class contains services methods 
    /// which used by Installer classes.</remarks>
    internal class InstallerUtils
    {

        /// <summary>
        /// Checks each Visual Studio flag in visualStudio on its own, so a combined value such as
        /// v2010 | v12 runs two devenv processes one after the other. For each selected version it
        /// finds InstallDir through CheckInstalledVSVersion and runs devenv.exe there with a hidden
        /// window, blocking until it exits. 2008 gets /InstallVSTemplates and every later version
        /// gets /setup. A version that is not installed, has no devenv.exe or fails to start is
        /// skipped silently, and the remaining flags are still processed.
        /// </summary>
        internal static void RefreshStudio(VisualStudioVersion visualStudio)
        {
            // One InstallDir is shared by all version blocks. CheckInstalledVSVersion sets it to
            // empty before reading, so a directory found for one version never carries into the
            // next block.
            string InstallDir = string.Empty;
            string exeFile;
            // Reused for every launch. Each block assigns a fresh Process before starting it.
            Process p = null;

            // Bitwise flag test, so this block runs whenever the v2008 bit is set, whatever other
            // bits are set with it.
            if ((visualStudio & VisualStudioVersion.v2008) == VisualStudioVersion.v2008)
            {
                // Passed by ref so the method can return both the found flag and the directory
                // that holds devenv.exe.
                if (CheckInstalledVSVersion ("9.0", ref InstallDir)) // VS 2008 installed?
                {
                    // CheckInstalledVSVersion returns true only together with a non-empty
                    // directory, so this test holds whenever it is reached.
                    if (InstallDir != string.Empty)
                    {
                        // Path.Combine adds a separator only when InstallDir lacks a trailing one,
                        // so "…\IDE\" and "…\IDE" both give "…\IDE\devenv.exe".
                        exeFile = System.IO.Path.Combine(InstallDir, "devenv.exe"); 
                        // Checked first so that a stale InstallDir value left in the registry does
                        // not lead to a failed start.
                        if (System.IO.File.Exists(exeFile))
                        {
                            // Any exception from starting or waiting is discarded, so the
                            // installer goes on with the next version.
                            try
                            {
                                p = new Process();
                                p.StartInfo.FileName = exeFile;
                                // The hidden window keeps the IDE from appearing to the user
                                // during setup.
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                // Only the 2008 block uses this switch. The later versions get
                                // /setup instead.
                                p.StartInfo.Arguments = @"/InstallVSTemplates";
                                p.Start();
                                // Blocks the installer until devenv finishes, so a later version's
                                // devenv starts only after this one has ended.
                                p.WaitForExit();
                            }
                            catch
                            { }
                            finally
                            {
                                if (p != null) p.Dispose();
                            }
                        }	
                    }
                }

            }


            // Same sequence as the 2008 block, but for registry version "10.0" and with the /setup
            // switch.
            if ((visualStudio & VisualStudioVersion.v2010) == VisualStudioVersion.v2010)
             {
                if (CheckInstalledVSVersion("10.0", ref InstallDir)) // VS 2010 installed?
                {
                    if (InstallDir != string.Empty)
                    {
                        exeFile = System.IO.Path.Combine(InstallDir, "devenv.exe");
                        if (System.IO.File.Exists(exeFile))
                        {
                            try
                            {
                                p = new Process();
                                p.StartInfo.FileName = exeFile;
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                // /setup makes devenv run without opening the IDE and then exit,
                                // so the WaitForExit below returns when it is done.
                                p.StartInfo.Arguments = @"/setup";
                                p.Start();
                                p.WaitForExit();
                            }
                            catch
                            { }
                            finally
                            {
                                if (p != null) p.Dispose();
                            }
                        }
                    }
                }

            }

            // Same sequence for registry version "11.0".
            if ((visualStudio & VisualStudioVersion.v11) == VisualStudioVersion.v11)
            {
                if (CheckInstalledVSVersion ("11.0", ref InstallDir)) // VS 2012 installed?
                {
                    if (InstallDir != string.Empty)
                    {
                        exeFile =  System.IO.Path.Combine(InstallDir, "devenv.exe");
                        if (System.IO.File.Exists(exeFile))
                        {
                            try
                            {
                                p = new Process();
                                p.StartInfo.FileName = exeFile;
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                p.StartInfo.Arguments = @"/setup";
                                p.Start();
                                p.WaitForExit();
                            }
                            catch
                            { }
                            finally
                            {
                                if (p != null) p.Dispose();
                            }
                        }	
                    }
                }
            }

            // Same sequence for registry version "12.0".
            if ((visualStudio & VisualStudioVersion.v12) == VisualStudioVersion.v12)
            {
                if (CheckInstalledVSVersion("12.0", ref InstallDir)) // VS 2013 installed?
                {
                    if (InstallDir != string.Empty)
                    {
                        exeFile = System.IO.Path.Combine(InstallDir, "devenv.exe");
                        if (System.IO.File.Exists(exeFile))
                        {
                            try
                            {
                                p = new Process();
                                p.StartInfo.FileName = exeFile;
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                p.StartInfo.Arguments = @"/setup";
                                p.Start();
                                p.WaitForExit();
                            }
                            catch
                            { }
                            finally
                            {
                                if (p != null) p.Dispose();
                            }
                        }
                    }
                }
            }

            // Same sequence for registry version "14.0", the last version this method handles.
            if ((visualStudio & VisualStudioVersion.v14) == VisualStudioVersion.v14)
            {
                if (CheckInstalledVSVersion("14.0", ref InstallDir)) // VS 2015 installed?
                {
                    if (InstallDir != string.Empty)
                    {
                        exeFile = System.IO.Path.Combine(InstallDir, "devenv.exe");
                        if (System.IO.File.Exists(exeFile))
                        {
                            try
                            {
                                p = new Process();
                                p.StartInfo.FileName = exeFile;
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                p.StartInfo.Arguments = @"/setup";
                                p.Start();
                                p.WaitForExit();
                            }
                            catch
                            { }
                            finally
                            {
                                if (p != null) p.Dispose();
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns true only when HKLM\Software\Microsoft\VisualStudio\&lt;version&gt; exists and
        /// has a non-empty InstallDir string value, and writes that value to installDir. The path
        /// is opened in one call. A missing level gives a null key, a failed open is caught, and
        /// both give false. So "not
        /// installed" and "no read access" look the same to callers.
        /// </summary>
        internal static bool CheckInstalledVSVersion(string version,ref string installDir)
        {
            try
            {
                // Cleared before anything can throw, so on a false return the caller always gets
                // an empty string and never the value it passed in.
                installDir = string.Empty;

                // The last level is opened read-only. Nothing is written here.
                using (RegistryKey Key =
                    Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\VisualStudio\" + version, false))
                {
                    if (Key != null)
                    {
                        // The cast throws if InstallDir is stored as a non-string type such as a
                        // DWORD. The outer catch then reports false.
                        installDir = (string) Key.GetValue("InstallDir", "");
                        if (installDir != string.Empty)
                            return true;
                    }
                }
            }
            catch
            {

            }
            // Reached for a missing key, an empty value or any exception.
            return false;

        }

        /// <summary>
        /// Appends Consts.TemplateGroupID to the comma-separated TemplateGroupIDs(VsTemplate) value
        /// of the project type key Projects\&lt;guid&gt; under the given Visual Studio version.
        /// There is no try/catch here, so if that version or its Projects key is missing,
        /// NullReferenceException reaches the caller. Opening the guid key writable under HKLM
        /// needs elevated rights. The method can be repeated: a second call sees the id already
        /// present and writes nothing.
        /// </summary>
        internal static void RegisterTemplateGroupId(string guid, string vsVersion)
        {
            using (RegistryKey Projects = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\" + vsVersion + @"\Projects", false))
            using (RegistryKey Key = Projects.OpenSubKey(guid, true))
            {
                // A project type guid that is not registered for this version is skipped without
                // error.
                if (Key != null)
                {
                    // A missing value reads as empty, and the test below then leaves the key
                    // untouched instead of creating a list that holds only this id.
                    string templateGroupID = (string)Key.GetValue(@"TemplateGroupIDs(VsTemplate)", string.Empty);
                    // Globals.IndexOfOBDELIXString returning -1 means the id is not yet in the
                    // list, which keeps the id from being added twice.
                    if (!string.IsNullOrEmpty(templateGroupID) &&
                        Globals.IndexOfOBDELIXString (templateGroupID, Consts.TemplateGroupID) == -1)
                    {

                        // Example: "VB,CSharp" becomes "VB,CSharp,<id>". Because the existing list
                        // is non-empty, the added id always has a leading comma.
                        templateGroupID = templateGroupID + ',' + Consts.TemplateGroupID;
                        Key.SetValue(@"TemplateGroupIDs(VsTemplate)", templateGroupID);
                    }
                }
            }
        }
        /// <summary>
        /// Reverses RegisterTemplateGroupId on the same Projects\&lt;guid&gt; key, opened by its
        /// whole path, so a missing version or key is skipped. The value is rewritten only when the
        /// id is found in it, so calling this on a clean system changes nothing.
        /// </summary>
        internal static void UnregisterTemplateGroupId(string guid, string vsVersion)
        {

            using (RegistryKey Key = 
                Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\" + vsVersion + @"\Projects\" + guid, true))
            {
                if (Key != null)
                {
                    string templateGroupID = (string)Key.GetValue(@"TemplateGroupIDs(VsTemplate)", string.Empty);
                    // A result of 0 or more means the id is present somewhere in the list.
                    if (!string.IsNullOrEmpty(templateGroupID) &&
                        Globals.IndexOfOBDELIXString (templateGroupID, Consts.TemplateGroupID) >= 0 )
                    {
                        // Removes every ",<id>" occurrence. RegisterTemplateGroupId always appends
                        // the id after a comma, so "VB,CSharp,<id>" goes back to "VB,CSharp".
                        templateGroupID = templateGroupID.Replace(',' + Consts.TemplateGroupID, string.Empty);
                        Key.SetValue(@"TemplateGroupIDs(VsTemplate)", templateGroupID);
                    }
                }
            }
        }



        /// <summary>
        /// Checks whether the installed companion library meets MinADXMSOVersion. Only index "2010"
        /// is checked. Any other index returns false with exceptionMessage left empty. When the
        /// 2010 check fails, exceptionMessage gets Consts.msgNotCompatibleVersion_ADXMSO2010
        /// formatted with the required minimum, so callers can show it directly.
        /// </summary>
        internal static  bool CheckObroVikMSOCompatibleVersion( string index  ,out string exceptionMessage, string MinADXMSOVersion)
       {
           // Set first because an out parameter must be assigned on every path, including the
           // non-2010 path.
           exceptionMessage = "";
           bool res = false;
           // OBDELIX.MSO - compatible?
           switch (index)
           {


               case  "2010":
                   res = CheckObroVikMSO_CompatibleVersion(index,MinADXMSOVersion);
                   // The minimum version string is the only argument placed into the message
                   // format.
                   if (!res) exceptionMessage = string.Format(Consts.msgNotCompatibleVersion_ADXMSO2010, MinADXMSOVersion);
                   break;
           }

           return res;

       }


        /// <summary>
        /// Parses the minimum version, then for index "2010" finds the newest installed subkey
        /// named with "ObroVik.MSO.2005," under Consts.ObroVikKey and compares the two. With
        /// nothing installed, OBDELIX_LastInstalledVersionFull returns empty and ExtractVersion
        /// yields -1 for every part. The check therefore fails for any non-negative minimum.
        /// </summary>
        internal static  bool CheckObroVikMSO_CompatibleVersion(string index, string MinADXMSOVersion)
       {
           // The current-version parts start at zero, and the non-2010 branch compares those zeros
           // against the minimum as they are.
           int MajorVersion = 0, MinorVersion = 0, Revision = 0, BuildNumber = 0,
               MinMajorVersion = 0, MinMinorVersion = 0, MinRevision = 0, MinBuildNumber = 0;
           
           // A minimum that does not parse, such as "4.0.2800" with only three parts, becomes
           // -1.-1.-1.-1, which any installed version passes.
           ParseVersion(MinADXMSOVersion, out MinMajorVersion, out MinMinorVersion, out MinRevision, out MinBuildNumber);
           if (index == "2010")
           {
               // The prefix ends with a comma, so it matches only names in which the assembly name
               // is followed directly by its attributes.
               ExtractVersion(InstallerUtils.OBDELIX_LastInstalledVersionFull(Consts.ObroVikKey, "ObroVik.MSO.2005,"),
                   out MajorVersion, out MinorVersion, out Revision, out BuildNumber);
               // The build number is passed in but CompareVersions does not use it.
               return CompareVersions(MajorVersion, MinorVersion, Revision, BuildNumber, MinMajorVersion, MinMinorVersion, MinRevision, MinBuildNumber);            }
           else

               return CompareVersions(MajorVersion, MinorVersion, Revision, BuildNumber, MinMajorVersion, MinMinorVersion, MinRevision, MinBuildNumber);
       
       }


        /// <summary>
        /// Compares major, then minor, then revision, in that order. Any BuildNumber difference is
        /// ignored, and an equal revision passes. Examples: 4.1.3 against a minimum of 4.1.3 gives
        /// true; 4.0.9 against 4.1.0 gives false because the minor is lower; 5.0.0 against 4.9.9
        /// gives true because the major alone decides.
        /// </summary>
        internal static  bool CompareVersions(int MajorVersion, int MinorVersion, int Revision, int BuildNumber,
                                  int MinMajorVersion, int MinMinorVersion, int MinRevision, int MinBuildNumber)
       {
           // A higher major wins whatever the lower parts are. The later branches run only when
           // the majors are equal.
           if (MajorVersion > MinMajorVersion)  return true;
           else if (MajorVersion == MinMajorVersion && MinorVersion > MinMinorVersion) return true;
           else if (MajorVersion == MinMajorVersion && MinorVersion == MinMinorVersion && Revision >= MinRevision) return true;
           else return false;
       }


        /// <summary>
        /// Deletes SubKey under Key only if it exists and has no child keys, so a key that still
        /// holds other products or plugins is kept. Values stored in SubKey do not stop the
        /// deletion. Key must have been opened writable, and a null Key does nothing.
        /// </summary>
        internal static  void CleanSubKey(RegistryKey Key, string SubKey)
        {
            if (Key != null)
            {
                int subKeyCount = -1;
                using (RegistryKey Child = Key.OpenSubKey(SubKey))
                    if (Child != null) subKeyCount = Child.SubKeyCount;
                if (subKeyCount == 0)
                    {
                        // DeleteSubKey throws on a key that has subkeys. The count test above
                        // makes sure it is only called on a key with none.
                        Key.DeleteSubKey(SubKey);
                    }
            }
        }

        /// <summary>
        /// Prunes the branch
        /// HKLM\&lt;SWKey&gt;\&lt;CompanyName&gt;\&lt;InsProdKey&gt;\&lt;ProductKey&gt;\&lt;PluginsKey&gt;
        /// from the bottom up. Each level is removed only if it is empty once its child has been
        /// handled, so the order matters. Example: if the product key holds only an empty Plugins
        /// key, Plugins goes, then the product key, then InsProdKey if that product was its last
        /// child, then the company key if nothing else remains. Missing levels just stop the
        /// descent.
        /// </summary>
        internal static  void CleanCompanyKey(string ProductKey)
        {
            RegistryKey SWKey = null;
            // Opened writable because CleanSubKey deletes children of this key.
            SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey, true);
            if (SWKey != null)
            {
                RegistryKey CompanyKey = SWKey.OpenSubKey(Consts.CompanyName, true);
                if (CompanyKey != null)
                {
                    RegistryKey InsProdKey = CompanyKey.OpenSubKey(Consts.InsProdKey, true);
                    if (InsProdKey != null)
                    {
                        RegistryKey ProdKey = InsProdKey.OpenSubKey(ProductKey, true);
                        if (ProdKey != null)
                        {
                            CleanSubKey(ProdKey, Consts.PluginsKey);
                            // Each child handle is closed before CleanSubKey checks and deletes it
                            // from its parent a level up.
                            ProdKey.Close();
                        }
                        CleanSubKey(InsProdKey, ProductKey);
                        InsProdKey.Close();
                    }
                    CleanSubKey(CompanyKey, Consts.InsProdKey);
                    CompanyKey.Close();
                }
                // The last step. It removes the company key only if every product under it is
                // gone.
                CleanSubKey(SWKey, Consts.CompanyName);
                SWKey.Close();
            }
        }

        /// <summary>
        /// Removes two fixed activation subkeys under HKCU\&lt;SWKey&gt;\Pelnonia when they exist,
        /// then prunes Consts.CompanyName under HKCU\&lt;SWKey&gt; if it has no children left. It
        /// works on CurrentUser, so it only affects the account running the installer.
        /// </summary>
        internal static  void DeleteActivationOldVersion()
        {
            RegistryKey SWKey = null;

            SWKey = Registry.CurrentUser.OpenSubKey(Consts.SWKey, true);
            if (SWKey != null)
            {
                RegistryKey CompanyKey = SWKey.OpenSubKey("Pelnonia", true);
                if (CompanyKey != null)
                {
                    // Checked first because DeleteSubKey throws when the key is absent.
                    using (RegistryKey OldKey = CompanyKey.OpenSubKey("OBDELIX2_OL_NET_FULL"))
                    if (OldKey != null)
                    {
                        CompanyKey.DeleteSubKey("OBDELIX2_OL_NET_FULL");
                    }
                    using (RegistryKey OldKey = CompanyKey.OpenSubKey("OBDELIX2_OL_NET"))
                    if (OldKey != null)
                    {
                        CompanyKey.DeleteSubKey("OBDELIX2_OL_NET");
                    }
                    CompanyKey.Close();
                }


            }

            // Prunes Consts.CompanyName, not the Pelnonia key opened above. The two are separate
            // keys under SWKey.
            CleanSubKey(SWKey, Consts.CompanyName);
            SWKey.Close();

        }

        /// <summary>
        /// Deletes the Consts.ProductNameForActivation subkey from a fixed vendor key under
        /// HKCU\Software. There is no existence check, so DeleteSubKey throws when the product key
        /// is absent, and the exception reaches the caller. DeleteActivation does the same work
        /// with a check first.
        /// </summary>
        internal static  void DeleteActivation1()
        {
            RegistryKey CompanyKey = null;

            CompanyKey = Registry.CurrentUser.OpenSubKey("Software", true);
            if (CompanyKey != null)
            {
                // CompanyKey is reassigned from the Software key to its vendor child, and the
                // Software key is closed once the child is open.
                RegistryKey SoftwareKey = CompanyKey;
                CompanyKey = CompanyKey.OpenSubKey(@"ObroVik", true);
                SoftwareKey.Close();
                
                if (CompanyKey != null)
                {
                    // DeleteSubKey also throws if the product key still has subkeys, because only
                    // DeleteSubKeyTree removes a whole branch.
                    CompanyKey.DeleteSubKey(Consts.ProductNameForActivation);
                }
                else
                {
                    Trace.WriteLine("Key is not deleted: " + "Company key is not opened." + "'" + Consts.CompanyName + "'");
                }
            }


            // CompanyKey is null when the vendor key could not be opened, so only an opened key
            // gets closed.
            if (CompanyKey != null)
            {
                try
                {
                    CompanyKey.Close();
                }
                catch { }
            }

        }


        /// <summary>
        /// Runs in two phases. The first is diagnostic only: it writes every HKCU\Software subkey
        /// name to Trace and reports whether the vendor key opens read-only, and its results are
        /// discarded. The second reopens HKCU\Software writable, deletes the activation subkey
        /// Consts.ProductNameForActivation under the vendor key if it is there, and then prunes
        /// Consts.CompanyName under Software if it is empty. Only the diagnostic phase is guarded,
        /// so failures in the second phase reach the caller.
        /// </summary>
        internal static  void DeleteActivation()
        {
            RegistryKey SubKey = null;
            RegistryKey CompanyKey = null;



            try
            {
                CompanyKey = Registry.CurrentUser.OpenSubKey("Software");

                if (CompanyKey != null)
                {
                    // Each name is written as "key[0]=Name", "key[1]=Name" and so on, which shows
                    // in a trace listener what exists under the user's Software key.
                    string[] names = CompanyKey.GetSubKeyNames();
                    for (int k = 0; k < names.Length; k++)
                    {
                        Trace.WriteLine (string.Format("key[{0}]=", k) + names[k]);
                    }

                }

                    
                // If Software itself failed to open, CompanyKey is null here and this call throws
                // NullReferenceException. The catch records that as "Company key is not opened".
                RegistryKey SoftwareKey = CompanyKey;
                CompanyKey = CompanyKey.OpenSubKey(@"ObroVik");
                SoftwareKey.Close();
            }
            catch (Exception exc1)
            {
                CompanyKey = null;
                Trace.WriteLine("()Company key is not opened:" + exc1.Message);
            }
            if (CompanyKey != null)
            {
                Trace.WriteLine("()Company key is  opened" + CompanyKey.ToString());
                CompanyKey.Close();
            }

            // Reset so the delete phase starts from a fresh writable handle and does not use the
            // read-only key from the diagnostic phase.
            CompanyKey = null;
            CompanyKey = Registry.CurrentUser.OpenSubKey("Software", true);
            if (CompanyKey != null)
            {

                // Opened writable because the product subkey is deleted from this key.
                SubKey = CompanyKey.OpenSubKey(@"ObroVik", true);

                if (SubKey != null)
                {
                    // The existence check keeps DeleteSubKey from throwing on a machine where
                    // activation was never stored. The else branch records that case in Trace.
                    using (RegistryKey ProductKey = SubKey.OpenSubKey(Consts.ProductNameForActivation))
                    if (ProductKey != null)
                    {
                        SubKey.DeleteSubKey(Consts.ProductNameForActivation);
                    }
                    else
                    {
                        Trace.WriteLine("Key is not deleted: " + Consts.ProductNameForActivation);
                    }
                    SubKey.Close();
                }
                else
                {
                    Trace.WriteLine("Key is not deleted: " + "Company key is not opened." + CompanyKey.ToString() + "'" + Consts.CompanyName + "'");
                }
            }


            // The prune uses the Software key itself as parent, so Consts.CompanyName directly
            // under Software is removed only when it has no child keys.
            CleanSubKey(CompanyKey, Consts.CompanyName);
            CompanyKey.Close();
        }
        #region old version

        /// <summary>
        /// Removes the plugin key Consts.ADXXOLProductName, with all its descendants, from the
        /// product's Plugins key under HKLM. It deletes Plugins as well when no other plugin
        /// remains, and then calls CleanCompanyKey to prune empty ancestors. The three methods that
        /// follow do the same with a different plugin name constant, so a product with several
        /// plugins keeps its Plugins key until the last one is removed.
        /// </summary>
        internal static  void UnregisterSelveRenFormsManager(string ProductKey)
        {
            RegistryKey SWKey = null;

            try
            {
                // Any missing level makes OpenSubKey return null. The catch maps a failed open to
                // null too, and the removal below is then skipped.
                SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + ProductKey, true);

            }
            catch
            {
                SWKey = null;
            }

            if (SWKey != null)
            {
                RegistryKey PluginsKey = SWKey.OpenSubKey(Consts.PluginsKey, true);

                if (PluginsKey != null)
                {
                    // Удалить раздел KeyName
                    if( PluginsKey.OpenSubKey( Consts.ADXXOLProductName) != null)
                     {
                        // DeleteSubKeyTree removes the plugin key with all its descendants.
                        // CleanSubKey would refuse a key that still has children.
                        PluginsKey.DeleteSubKeyTree(Consts.ADXXOLProductName);
                    }
                    // Names are read before the handle is closed, so the emptiness test sees
                    // Plugins as it is after the deletion.
                    string[] subKeys = PluginsKey.GetSubKeyNames();
                    PluginsKey.Close();

                    // Example: if the Xl plugin key still exists, subKeys has one entry and
                    // Plugins stays for that plugin.
                    if (subKeys.Length == 0)
                        SWKey.DeleteSubKeyTree(Consts.PluginsKey);
                }
                SWKey.Close();

            }

            // Called even when the product key was not found. CleanCompanyKey checks every level
            // for null on its own.
            CleanCompanyKey(ProductKey);

        }


        /// <summary>
        /// Same steps as the Ol variant, with Consts.ADXXXLProductName as the plugin key to remove.
        /// </summary>
        internal static  void UnregisterOBDELIXXlFormsManager(string ProductKey)
        {
            RegistryKey SWKey = null;
            try
            {
                SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + ProductKey, true);
            }
            catch
            {
                SWKey = null;
            }


            if (SWKey != null)
            {
                RegistryKey PluginsKey = SWKey.OpenSubKey(Consts.PluginsKey, true);

                if (PluginsKey != null)
                {
                    // Удалить раздел KeyName
                    if( PluginsKey.OpenSubKey( Consts.ADXXXLProductName) != null)
                    {
                        // The whole Xl plugin branch is removed before the remaining plugins are
                        // counted.
                        PluginsKey.DeleteSubKeyTree(Consts.ADXXXLProductName);
                    }
                    string[] subKeys = PluginsKey.GetSubKeyNames();
                    PluginsKey.Close();

                    if (subKeys.Length == 0)
                        SWKey.DeleteSubKeyTree(Consts.PluginsKey);
                }
                SWKey.Close();

            }
            // Prunes whatever ancestors became empty after this removal.
            CleanCompanyKey(ProductKey);
        }

        /// <summary>
        /// Same steps as the Ol variant, with Consts.ADXXWDProductName as the plugin key to remove.
        /// </summary>
        internal static  void UnregisterOBDELIXWdFormsManager(string ProductKey)
        {
            RegistryKey SWKey = null;
            try
            {
                SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + ProductKey, true);


            }
            catch
            {
                SWKey = null;
            }


            if (SWKey != null)
            {
                RegistryKey PluginsKey = SWKey.OpenSubKey(Consts.PluginsKey, true);

                if (PluginsKey != null)
                {
                    // Удалить раздел KeyName
                    if( PluginsKey.OpenSubKey( Consts.ADXXWDProductName) != null)
                    {
                        PluginsKey.DeleteSubKeyTree(Consts.ADXXWDProductName);
                    }
                    string[] subKeys = PluginsKey.GetSubKeyNames();
                    PluginsKey.Close();

                    // Plugins is deleted only once no other plugin key is left under it.
                    if (subKeys.Length == 0)
                        SWKey.DeleteSubKeyTree(Consts.PluginsKey);

                }
                SWKey.Close();

            }

            CleanCompanyKey(ProductKey);
        }

        /// <summary>
        /// Same steps as the Ol variant, with Consts.ADXXPPProductName as the plugin key to remove.
        /// </summary>
        internal static  void UnregisterOBDELIXPpFormsManager(string ProductKey)
        {
            RegistryKey SWKey = null;
            try
            {
                SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + ProductKey, true);

            }
            catch
            {
                SWKey = null;
            }


            if (SWKey != null)
            {
                RegistryKey PluginsKey = SWKey.OpenSubKey(Consts.PluginsKey, true);

                if (PluginsKey != null)
                {
                    // Удалить раздел KeyName
                    if( PluginsKey.OpenSubKey( Consts.ADXXPPProductName) != null)
                    {
                        PluginsKey.DeleteSubKeyTree(Consts.ADXXPPProductName);
                    }
                    string[] subKeys = PluginsKey.GetSubKeyNames();
                    PluginsKey.Close();

                    // Plugins is deleted only once no other plugin key is left under it.
                    if (subKeys.Length == 0)
                        SWKey.DeleteSubKeyTree(Consts.PluginsKey);
                }
                SWKey.Close();

            }
            CleanCompanyKey(ProductKey);

        }
        #endregion

        /// <summary>
        /// Reads the four version numbers from an installed-product subkey name of the form
        /// "Name,Version=a.b.c.d,Culture=…". Example:
        /// "ObroVik.OL.2005,Version=4.0.2800.4,Culture=neutral,…" splits to keys[1] =
        /// "Version=4.0.2800.4", which gives "4.0.2800.4" and then 4, 0, 2800, 4. Any failure sets
        /// all four to -1, even parts already read. Example: the version-independent form has
        /// "PublicKeyToken=null" second, "null" fails Convert.ToInt32, and the result is
        /// -1.-1.-1.-1.
        /// </summary>
        internal static  void ExtractVersion(string FullName, out int MajorVersion, out int MinorVersion, out int Revision, out int BuildNumber)
        {
            // Out parameters must be assigned before the try, so every path leaves them set.
            MajorVersion = 0;
            MinorVersion = 0;
            Revision = 0;
            BuildNumber = 0;

            try
            {

                // VersionIndependent = "ObroVik.OL.2005,PublicKeyToken=null,ProcessorArchitecture=x86"
                // IDE = "ObroVik.OL.2005,Version=4.0.2800.4,Culture=neutral,PublicKeyToken=null,ProcessorArchitecture=x86"
                string[] keys = FullName.Split(",".ToCharArray(), 4);
                // An empty or comma-free FullName yields one element, and this index throws. That
                // is how an empty lookup result becomes all -1.
                string version = keys[1];
                // Keeps the text after the first '='. If there is no '=', IndexOf is -1 and the
                // whole string is kept, and it then fails to parse unless it is already a bare
                // version.
                version = version.Substring(version.IndexOf("=") + 1, version.Length - version.IndexOf("=") - 1);

                // The split stops at four parts, so "1.2.3.4.5" leaves "4.5" as the last element,
                // which fails to convert and gives all -1. A three-part "1.2.3" has no fourth
                // element and also gives all -1.
                string[] versionArray = version.Split(".".ToCharArray(), 4);
                MajorVersion = Convert.ToInt32(versionArray[0]);
                MinorVersion = Convert.ToInt32(versionArray[1]);
                Revision = Convert.ToInt32(versionArray[2]);
                BuildNumber = Convert.ToInt32(versionArray[3]);
            }
            catch
            {
                // -1 is the failure marker. With CompareVersions it ranks below every non-negative
                // version, and the newest-version scans never select such a name because their
                // maxima start at 0.
                MajorVersion = -1;
                MinorVersion = -1;
                Revision = -1;
                BuildNumber = -1;

            }
        }

        /// <summary>
        /// Parses a bare "a.b.c.d" string, the format of the minimum versions passed to the
        /// compatibility check. Exactly four numeric parts are needed. Three parts, a fifth part
        /// merged into the fourth, a non-number or a null string all give -1 for every part.
        /// </summary>
        internal static  void ParseVersion(string version, out int MajorVersion, out int MinorVersion, out int Revision, out int BuildNumber)
        {
            MajorVersion = 0;
            MinorVersion = 0;
            Revision = 0;
            BuildNumber = 0;

            try
            {

                // Version = "2.2.2225.17"

                string[] versionArray = version.Split(".".ToCharArray(), 4);
                MajorVersion = Convert.ToInt32(versionArray[0]);
                MinorVersion = Convert.ToInt32(versionArray[1]);
                Revision = Convert.ToInt32(versionArray[2]);
                BuildNumber = Convert.ToInt32(versionArray[3]);
            }
            catch
            {
                // Same -1 failure marker as ExtractVersion, so a minimum that fails to parse
                // compares below any real version.
                MajorVersion = -1;
                MinorVersion = -1;
                Revision = -1;
                BuildNumber = -1;

            }
        }

        /// <summary>
        /// Same scan as OBDELIX_LastInstalledVersionFull, with the product key fixed to
        /// Consts.ObroVikKey and the prefix fixed to "ObroVik.MSO.2005,". It returns the full
        /// subkey name of the newest match, or empty when the key is missing or nothing matches.
        /// </summary>
        internal static  string AddADXMSO_LastInstalledVersionFull()
        {
            RegistryKey SWKey = null;
            try
            {
                SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + Consts.ObroVikKey, true);
            }
            catch
            {
                SWKey = null;
            }
            if (SWKey != null)
            {
                int MaxVersionMajorVersion = 0;
                int MaxVersionMinorVersion = 0;
                int MaxVersionRevision = 0;
                string MaxFullName = string.Empty;
                int TempMajorVersion;
                int TempMinorVersion;
                int TempRevision;
                int TempBuildNumber;

                string[] KeyNames = SWKey.GetSubKeyNames();
                // The handle is closed right after the names are read. The loop below works only
                // on the copied array.
                SWKey.Close();
                for (int i = 0; i < KeyNames.Length; i++)
                {
                    // The match uses IndexOf, so the prefix may appear anywhere in the name, not
                    // only at its start.
                    if (KeyNames[i].IndexOf("ObroVik.MSO.2005,") > -1)
                    {
                        ExtractVersion(KeyNames[i], out TempMajorVersion, out TempMinorVersion, out TempRevision, out TempBuildNumber);
                        // Same ordering as CompareVersions. Ties in major, minor and revision go
                        // to the later name in enumeration order because of >=.
                        if (TempMajorVersion > MaxVersionMajorVersion || ((TempMajorVersion == MaxVersionMajorVersion) && (TempMinorVersion > MaxVersionMinorVersion)) ||
                            ((TempMajorVersion == MaxVersionMajorVersion) && (TempMinorVersion == MaxVersionMinorVersion) &&
                              (TempRevision >= MaxVersionRevision)))
                        {
                            MaxVersionMajorVersion = TempMajorVersion;
                            MaxVersionMinorVersion = TempMinorVersion;
                            MaxVersionRevision = TempRevision;
                            MaxFullName = KeyNames[i];
                        }
                    }
                }

                return MaxFullName;
            }
            else
            {
                return string.Empty;
            }

        }


        internal static  string OBDELIX_LastInstalledVersionFull(string ProductKey, string AssemblyPrefix)
        {
            RegistryKey SWKey = null;
            try
            {
                SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + "\\" + Consts.CompanyName + "\\" + Consts.InsProdKey + "\\" + ProductKey, true);
            }
            catch
            {
                SWKey = null;
            }
            if (SWKey != null)
            {
                // Starting at zero means a matching 0.0.0 version can still be chosen, since the
                // test below uses >= on the revision.
                int MaxVersionMajorVersion = 0;
                int MaxVersionMinorVersion = 0;
                int MaxVersionRevision = 0;
                string MaxFullName = string.Empty;
                int TempMajorVersion;
                int TempMinorVersion;
                int TempRevision;
                // The build number is read but plays no part in choosing the newest name.
                int TempBuildNumber;

                // Only the names are needed, so they are copied before the key is closed.
                string[] KeyNames = SWKey.GetSubKeyNames();
                SWKey.Close();
                for (int i = 0; i < KeyNames.Length; i++)
                {
                    if (KeyNames[i].IndexOf(AssemblyPrefix, StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        ExtractVersion(KeyNames[i], out TempMajorVersion, out TempMinorVersion, out TempRevision, out TempBuildNumber);
                        if (TempMajorVersion > MaxVersionMajorVersion || ((TempMajorVersion == MaxVersionMajorVersion) && (TempMinorVersion > MaxVersionMinorVersion)) ||
                            ((TempMajorVersion == MaxVersionMajorVersion) && (TempMinorVersion == MaxVersionMinorVersion) &&
                              (TempRevision >= MaxVersionRevision)))
                        {
                            MaxVersionMajorVersion = TempMajorVersion;
                            MaxVersionMinorVersion = TempMinorVersion;
                            MaxVersionRevision = TempRevision;
                            // The whole subkey name is kept, not just its version, so callers can
                            // pass it straight to ExtractVersion.
                            MaxFullName = KeyNames[i];
                        }
                    }
                }

                return MaxFullName;
            }
            else
            {
                return string.Empty;
            }

        }


        /// <summary>
        /// Forwards to RegisrtyPackage2005, where index chooses between the Visual Studio 2010 and
        /// Express 2010 package keys.
        /// </summary>
        internal static  void RegisrtyPackage(  string  index, string strguid, string file)
        {
             RegisrtyPackage2005(index, strguid, file);
        }



        /// <summary>
        /// Makes dir an assembly folder under name in two places: the version-independent
        /// AssemblyFolders key, and AssemblyFoldersEx under each listed framework folder. Each call
        /// opens and fails on its own, so a framework folder missing on this machine is skipped
        /// without affecting the others. An existing name key is never overwritten, so a rerun with
        /// a new dir keeps the old path.
        /// </summary>
        internal static  void RegisrtyAssemblyFolder(string index, string name, string dir)
        {
            {
                // Associate this folder with any version of .NET.
                RegisrtyAssemblyFolder(name, dir);
            }
            {
                // Associate this folder with each framework version.
                RegisrtyAssemblyFolderFramework(name, "v2.0.50727", dir);
                // The same name is written under every listed framework folder, so the folder is
                // found whichever of them is installed.
                RegisrtyAssemblyFolderFramework(name, "v4.0.20506", dir);
                RegisrtyAssemblyFolderFramework(name, "v4.0.30109", dir);
                RegisrtyAssemblyFolderFramework(name, "v4.0.30128", dir);
                RegisrtyAssemblyFolderFramework(name, "v4.0.30319", dir);
            }
        }

        /// <summary>
        /// Undoes RegisrtyAssemblyFolder for the same name and the same set of framework folders. A
        /// name that was never registered in one of them is simply skipped there.
        /// </summary>
        internal static  void UnRegisrtyAssemblyFolder(string index, string name, string dir)
        {
            {
                   // Unregister it from the global location.
                UnRegisrtyAssemblyFolder(name, dir);
            }
            {
                // Unregister it from each .NET framework location.
                UnRegisrtyAssemblyFolderFramework(name, "v2.0.50727", dir);
                // Each framework folder is removed in its own call, so one that is missing does
                // not stop the rest.
                UnRegisrtyAssemblyFolderFramework(name, "v4.0.20506", dir);
                UnRegisrtyAssemblyFolderFramework(name, "v4.0.30109", dir);
                UnRegisrtyAssemblyFolderFramework(name, "v4.0.30128", dir);
                UnRegisrtyAssemblyFolderFramework(name, "v4.0.30319", dir);
            }
        }


        #region UI Registration
        // реестр - подключение UI написанных на основе технологий MS
        /// <summary>
        /// Use <b>RegisterOBDELIXUtils</b> to create Window registry entries for the ActiveX File
        /// from ObroVik for UI based on Windows Forms.
        /// </summary>
        /// <param name="binPath">A DLL path.</param>
        /// <param name="typeLib">Paths and properties.</param>
        public static void RegisterOBDELIXUtils(string binPath, UtilsParams typeLib)
        {
            // Registers three COM classes and their type library under HKEY_CLASSES_ROOT. First it
            // writes three ProgID keys, each with a "… Object" default value and a CLSID subkey
            // naming its class id. Then it writes the matching CLSID\{id} keys with InprocServer32
            // = binPath and Apartment threading, plus ProgID, TypeLib and a Version of 1.0. Last
            // it writes TypeLib\{id}\1.0. Each block is skipped entirely when its top key already
            // exists, so existing entries are never overwritten and a rerun with a new binPath
            // keeps the old path. A failure anywhere ends the method silently and leaves the later
            // blocks unwritten.
            try
            {
                // UtilsDTTools_FULLNAME = "ADXDTTools.DTTools"
                Boolean bCreate = true;
                // Opened read-only only to test whether it exists. A using block accepts a null
                // key and then disposes nothing.
                RegistryKey pKey = Registry.ClassesRoot.OpenSubKey(typeLib.UtilsDTTools_FULLNAME, false);
                using (pKey)
                {
                    if (pKey != null) bCreate = false;
                }
                if (bCreate)
                {
                    // CreateSubKey creates the ProgID key, and any missing parents, with write
                    // access.
                    pKey = Registry.ClassesRoot.CreateSubKey(typeLib.UtilsDTTools_FULLNAME);
                    using (pKey)
                    {
                        if (pKey != null)
                        {
                            // This ProgID's description is a fixed string. The other two are built
                            // from their _NAME fields.
                            pKey.SetValue(string.Empty, "DTTools Object");
                            // The CLSID subkey's default value links the ProgID to the class id
                            // registered in the CLSID blocks below.
                            RegistryKey pkeyChild = pKey.CreateSubKey("CLSID");
                            using (pkeyChild)
                            {
                                if (pkeyChild != null)
                                {
                                    pkeyChild.SetValue(string.Empty, typeLib.UtilsDTTools_CLSID);
                                }
                            }
                        }
                    }
                }

                bCreate = true;
                // Same existence test and creation steps for the template generator ProgID.
                pKey = Registry.ClassesRoot.OpenSubKey(typeLib.UtilsTemplateGenerator_FULLNAME, false);
                using (pKey)
                {
                    if (pKey != null) bCreate = false;
                }
                if (bCreate)
                {
                    pKey = Registry.ClassesRoot.CreateSubKey(typeLib.UtilsTemplateGenerator_FULLNAME);
                    using (pKey)
                    {
                        if (pKey != null)
                        {
                            pKey.SetValue(string.Empty, typeLib.UtilsTemplateGenerator_NAME + " Object");
                            RegistryKey pkeyChild = pKey.CreateSubKey("CLSID");
                            using (pkeyChild)
                            {
                                if (pkeyChild != null)
                                {
                                    pkeyChild.SetValue(string.Empty, typeLib.UtilsTemplateGenerator_CLSID);
                                }
                            }
                        }
                    }
                }

                bCreate = true;
                // Same existence test and creation steps for the wizard generator ProgID.
                pKey = Registry.ClassesRoot.OpenSubKey(typeLib.UtilsWizardGenerator_FULLNAME, false);
                using (pKey)
                {
                    if (pKey != null) bCreate = false;
                }
                if (bCreate)
                {
                    pKey = Registry.ClassesRoot.CreateSubKey(typeLib.UtilsWizardGenerator_FULLNAME);
                    using (pKey)
                    {
                        if (pKey != null)
                        {
                            pKey.SetValue(string.Empty, typeLib.UtilsWizardGenerator_NAME + " Object");
                            RegistryKey pkeyChild = pKey.CreateSubKey("CLSID");
                            using (pkeyChild)
                            {
                                if (pkeyChild != null)
                                {
                                    pkeyChild.SetValue(string.Empty, typeLib.UtilsWizardGenerator_CLSID);
                                }
                            }
                        }
                    }
                }

                bCreate = true;
                // Tests the class key by its full path, so an existing registration of this CLSID
                // is left exactly as it is.
                pKey = Registry.ClassesRoot.OpenSubKey("CLSID\\" + typeLib.UtilsDTTools_CLSID, false);
                using (pKey)
                {
                    if (pKey != null) bCreate = false;
                }
                if (bCreate)
                {
                    // The CLSID root is opened writable only to add this one class key.
                    pKey = Registry.ClassesRoot.OpenSubKey("CLSID", true);
                    using (pKey)
                    {
                        if (pKey != null)
                        {
                            RegistryKey pkeyChild = pKey.CreateSubKey(typeLib.UtilsDTTools_CLSID);
                            using (pkeyChild)
                            {
                                if (pkeyChild != null)
                                {
                                    pkeyChild.SetValue(string.Empty, typeLib.UtilsDTTools_NAME + " Object");

                                    // InprocServer32's default value is the DLL that COM loads
                                    // in-process. "Apartment" tells COM the class must be created
                                    // and called on a single-threaded apartment.
                                    RegistryKey pkeyChild1 = pkeyChild.CreateSubKey("InprocServer32");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, binPath);
                                            pkeyChild1.SetValue("ThreadingModel", "Apartment");
                                        }
                                    }

                                    // ProgID under the class key points back to the ProgID key, so
                                    // lookups work in both directions.
                                    pkeyChild1 = pkeyChild.CreateSubKey("ProgID");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, typeLib.UtilsDTTools_FULLNAME);
                                        }
                                    }
                                    // All three classes name the same type library id, which the
                                    // last block registers.
                                    pkeyChild1 = pkeyChild.CreateSubKey("TypeLib");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, typeLib.TypeLibrary_ID);
                                        }
                                    }
                                    // The version written here is the same "1.0" used as the
                                    // version subkey of the type library.
                                    pkeyChild1 = pkeyChild.CreateSubKey("Version");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, "1.0");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                bCreate = true;
                // Same class key steps for the wizard generator's CLSID, with binPath as its
                // server as well.
                pKey = Registry.ClassesRoot.OpenSubKey("CLSID\\" + typeLib.UtilsWizardGenerator_CLSID, false);
                using (pKey)
                {
                    if (pKey != null) bCreate = false;
                }
                if (bCreate)
                {
                    pKey = Registry.ClassesRoot.OpenSubKey("CLSID", true);
                    using (pKey)
                    {
                        if (pKey != null)
                        {
                            RegistryKey pkeyChild = pKey.CreateSubKey(typeLib.UtilsWizardGenerator_CLSID);
                            using (pkeyChild)
                            {
                                if (pkeyChild != null)
                                {
                                    pkeyChild.SetValue(string.Empty, typeLib.UtilsWizardGenerator_NAME + " Object");

                                    RegistryKey pkeyChild1 = pkeyChild.CreateSubKey("InprocServer32");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, binPath);
                                            pkeyChild1.SetValue("ThreadingModel", "Apartment");
                                        }
                                    }

                                    pkeyChild1 = pkeyChild.CreateSubKey("ProgID");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, typeLib.UtilsWizardGenerator_FULLNAME);
                                        }
                                    }
                                    pkeyChild1 = pkeyChild.CreateSubKey("TypeLib");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, typeLib.TypeLibrary_ID);
                                        }
                                    }
                                    pkeyChild1 = pkeyChild.CreateSubKey("Version");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, "1.0");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                bCreate = true;
                // Same class key steps for the template generator's CLSID, which also uses
                // binPath, so all three classes live in one DLL.
                pKey = Registry.ClassesRoot.OpenSubKey("CLSID\\" + typeLib.UtilsTemplateGenerator_CLSID, false);
                using (pKey)
                {
                    if (pKey != null) bCreate = false;
                }
                if (bCreate)
                {
                    pKey = Registry.ClassesRoot.OpenSubKey("CLSID", true);
                    using (pKey)
                    {
                        if (pKey != null)
                        {
                            RegistryKey pkeyChild = pKey.CreateSubKey(typeLib.UtilsTemplateGenerator_CLSID);
                            using (pkeyChild)
                            {
                                if (pkeyChild != null)
                                {
                                    pkeyChild.SetValue(string.Empty, typeLib.UtilsTemplateGenerator_NAME + " Object");

                                    RegistryKey pkeyChild1 = pkeyChild.CreateSubKey("InprocServer32");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, binPath);
                                            pkeyChild1.SetValue("ThreadingModel", "Apartment");
                                        }
                                    }

                                    pkeyChild1 = pkeyChild.CreateSubKey("ProgID");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, typeLib.UtilsTemplateGenerator_FULLNAME);
                                        }
                                    }
                                    pkeyChild1 = pkeyChild.CreateSubKey("TypeLib");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, typeLib.TypeLibrary_ID);
                                        }
                                    }
                                    pkeyChild1 = pkeyChild.CreateSubKey("Version");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, "1.0");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                bCreate = true;
                // The type library block is skipped if any entry for this library id already
                // exists.
                pKey = Registry.ClassesRoot.OpenSubKey("TypeLib\\" + typeLib.TypeLibrary_ID, false);
                using (pKey)
                {
                    if (pKey != null) bCreate = false;
                }
                if (bCreate)
                {
                    pKey = Registry.ClassesRoot.OpenSubKey("TypeLib", true);
                    using (pKey)
                    {
                        if (pKey != null)
                        {
                            RegistryKey pkeyChild = pKey.CreateSubKey(typeLib.TypeLibrary_ID);
                            using (pkeyChild)
                            {
                                if (pkeyChild != null)
                                {
                                    // Follows the standard COM layout
                                    // TypeLib\{id}\<version>\<lcid>\win32, where "0" is the
                                    // language-neutral locale id and win32 holds the file that
                                    // contains the library.
                                    RegistryKey pkeyChild1 = pkeyChild.CreateSubKey("1.0");
                                    using (pkeyChild1)
                                    {
                                        if (pkeyChild1 != null)
                                        {
                                            pkeyChild1.SetValue(string.Empty, typeLib.TypeLibrary_NAME + " Library");
                                            using (RegistryKey pkeyChild2 = pkeyChild1.CreateSubKey("0"))
                                            {
                                                if (pkeyChild2 != null)
                                                {
                                                    using (RegistryKey pkeyChild3 = pkeyChild2.CreateSubKey("win32"))
                                                    {
                                                        if (pkeyChild3 != null)
                                                        {
                                                            pkeyChild3.SetValue(string.Empty, binPath);
                                                        }
                                                    }
                                                }
                                            }

                                            using (RegistryKey pkeyChild2 = pkeyChild1.CreateSubKey("FLAGS"))
                                            {
                                                if (pkeyChild2 != null)
                                                {
                                                    // FLAGS "0" sets none of the type library flags.
                                                    pkeyChild2.SetValue(string.Empty, "0");
                                                }
                                            }
                                            using (RegistryKey pkeyChild2 = pkeyChild1.CreateSubKey("HELPDIR"))
                                            {
                                                if (pkeyChild2 != null)
                                                {
                                                    // Example: binPath "C:\Ext\Utils.dll" gives HELPDIR
                                                    // "C:\Ext\", the DLL's folder with a trailing
                                                    // backslash.
                                                    pkeyChild2.SetValue(string.Empty, Path.GetDirectoryName(binPath) + "\\");
                                                }
                                            }


                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Use <b>UnregisterOBDELIXUtils</b> to remove Window registry entries for the ActiveX File
        /// from ObroVik for UI based on Windows Forms.
        /// </summary>
        /// <param name="typeLib">Paths and properties.</param>
        public static void UnregisterOBDELIXUtils(UtilsParams typeLib)
        {
            // Removes the three ProgID keys, the three CLSID keys and the TypeLib key that
            // RegisterOBDELIXUtils writes. Each is deleted only if it exists and inside its own
            // try, so one failure does not stop the rest. It needs no DLL path, because every key
            // is found by id or ProgID. DeleteSubKeyTree removes each key together with all its
            // child keys.
            try
            {
                // UtilsDTTools_FULLNAME = "ADXDTTools.DTTools"
                Boolean bDelete = false;
                // Read-only open used only to test existence. The handle is disposed before the
                // deletion.
                RegistryKey pKey = Registry.ClassesRoot.OpenSubKey(typeLib.UtilsDTTools_FULLNAME, false);
                using (pKey)
                {
                    if (pKey != null) bDelete = true;
                }
                if (bDelete)
                {
                    // Deleting from the ClassesRoot root also removes the ProgID's CLSID subkey.
                    try { Registry.ClassesRoot.DeleteSubKeyTree(typeLib.UtilsDTTools_FULLNAME); }
                    catch { }
                }

                bDelete = false;
                pKey = Registry.ClassesRoot.OpenSubKey(typeLib.UtilsTemplateGenerator_FULLNAME, false);
                using (pKey)
                {
                    if (pKey != null) bDelete = true;
                }
                if (bDelete)
                {
                    try { Registry.ClassesRoot.DeleteSubKeyTree(typeLib.UtilsTemplateGenerator_FULLNAME); }
                    catch { }
                }

                bDelete = false;
                pKey = Registry.ClassesRoot.OpenSubKey(typeLib.UtilsWizardGenerator_FULLNAME, false);
                using (pKey)
                {
                    if (pKey != null) bDelete = true;
                }
                if (bDelete)
                {
                    try { Registry.ClassesRoot.DeleteSubKeyTree(typeLib.UtilsWizardGenerator_FULLNAME); }
                    catch { }
                }

                bDelete = false;
                // The class key is found by full path but deleted through its CLSID parent, which
                // is opened writable.
                pKey = Registry.ClassesRoot.OpenSubKey("CLSID\\" + typeLib.UtilsDTTools_CLSID, false);
                using (pKey)
                {
                    if (pKey != null) bDelete = true;
                }
                if (bDelete)
                {
                    try
                    {
                        pKey = Registry.ClassesRoot.OpenSubKey("CLSID", true);
                        using (pKey)
                        {
                            if (pKey != null)
                            {
                                // Removes InprocServer32, ProgID, TypeLib and Version along with
                                // the class key.
                                try { pKey.DeleteSubKeyTree(typeLib.UtilsDTTools_CLSID); }
                                catch { }
                            }
                        }
                    }
                    catch { }
                }

                bDelete = false;
                pKey = Registry.ClassesRoot.OpenSubKey("CLSID\\" + typeLib.UtilsWizardGenerator_CLSID, false);
                using (pKey)
                {
                    if (pKey != null) bDelete = true;
                }
                if (bDelete)
                {
                    try
                    {
                        pKey = Registry.ClassesRoot.OpenSubKey("CLSID", true);
                        using (pKey)
                        {
                            if (pKey != null)
                            {
                                try { pKey.DeleteSubKeyTree(typeLib.UtilsWizardGenerator_CLSID); }
                                catch { }
                            }
                        }
                    }
                    catch { }
                }

                bDelete = false;
                pKey = Registry.ClassesRoot.OpenSubKey("CLSID\\" + typeLib.UtilsTemplateGenerator_CLSID, false);
                using (pKey)
                {
                    if (pKey != null) bDelete = true;
                }
                if (bDelete)
                {
                    try
                    {
                        pKey = Registry.ClassesRoot.OpenSubKey("CLSID", true);
                        using (pKey)
                        {
                            if (pKey != null)
                            {
                                try { pKey.DeleteSubKeyTree(typeLib.UtilsTemplateGenerator_CLSID); }
                                catch { }
                            }
                        }
                    }
                    catch { }
                }

                bDelete = false;
                // The type library goes last, after every class that names it has been removed.
                pKey = Registry.ClassesRoot.OpenSubKey("TypeLib\\" + typeLib.TypeLibrary_ID, false);
                using (pKey)
                {
                    if (pKey != null) bDelete = true;
                }
                if (bDelete)
                {
                    try
                    {
                        pKey = Registry.ClassesRoot.OpenSubKey("TypeLib", true);
                        using (pKey)
                        {
                            if (pKey != null)
                            {
                                // Removes every version and locale subkey of the library id at
                                // once.
                                try { pKey.DeleteSubKeyTree(typeLib.TypeLibrary_ID); }
                                catch { }
                            }
                        }
                    }
                    catch { }
                }
            }
            catch
            { 
            }
        }
        #endregion

        /// <summary>
        /// Under HKLM\&lt;SWKey&gt;\Microsoft\.NETFramework\AssemblyFolders, creates the subkey
        /// name with dir as its default value, only when name does not exist yet. If the
        /// AssemblyFolders key is missing, the open returns null and the method does nothing. Any
        /// later failure closes the parent key and is swallowed.
        /// </summary>
        internal static  void RegisrtyAssemblyFolder(string name, string dir)
        {
            RegistryKey SWKey = null;
            try
            {
                try
                {
                     // Only the last level is opened writable, since only AssemblyFolders gets a
                     // new child.
                     SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + @"\Microsoft\.NETFramework\AssemblyFolders", true);
                }
                catch
                {
                    SWKey = null;
                }
                if (SWKey != null)
                {
                    RegistryKey NameKey = SWKey.OpenSubKey(name);
                    // An existing registration is left as it is, even if it points to a different
                    // dir.
                    if (NameKey != null)
                        NameKey.Close();
                    else
                    {
                        NameKey = SWKey.CreateSubKey(name);
                        if (NameKey != null)
                        {
                            // The empty name sets the key's default value, which holds the folder
                            // path.
                            NameKey.SetValue("", dir);
                            NameKey.Close();
                        }
                    }
                    SWKey.Close();
                }
            }
            catch
            {
                // The parent handle is closed on failure too.
                if (SWKey != null) SWKey.Close();
            }
        }


        /// <summary>
        /// Same steps as RegisrtyAssemblyFolder, but under
        /// .NETFramework\&lt;frameworkVersion&gt;\AssemblyFoldersEx. When that framework folder is
        /// absent on this machine, the open returns null, SWKey stays null and the version is skipped.
        /// </summary>
        internal static  void RegisrtyAssemblyFolderFramework(string name, string frameworkVersion, string dir)
        {
            RegistryKey SWKey = null;
            try
            {
                try
                {
                    SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + @"\Microsoft\.NETFramework\" + frameworkVersion + @"\AssemblyFoldersEx", true);
                 }
                catch
                {
                    SWKey = null;
                }
                if (SWKey != null)
                {
                    // Only a missing name key is created. An existing one keeps its old directory.
                    RegistryKey NameKey = SWKey.OpenSubKey(name);
                    if (NameKey != null)
                        NameKey.Close();
                    else
                    {
                        NameKey = SWKey.CreateSubKey(name);
                        if (NameKey != null)
                        {
                            NameKey.SetValue("", dir);
                            NameKey.Close();
                        }
                    }
                    SWKey.Close();
                }
            }
            catch
            {
                if (SWKey != null) SWKey.Close();
            }
        }

        /// <summary>
        /// Stores dir as the default value of subkey name under the Ol plugin key
        /// HKLM\&lt;SWKey&gt;\&lt;CompanyName&gt;\&lt;InsProdKey&gt;\&lt;ObroVikKey&gt;\&lt;PluginsKey&gt;\&lt;ADXXOLProductName&gt;,
        /// creating name only if it is absent. A missing level anywhere in the path makes the
        /// method do nothing, and every exception is swallowed after the parent is closed.
        /// </summary>
        internal static  void RegisrtyInstallDirADXXOlProduct(string name, string dir)
        {
            RegistryKey SWKey = null;
            try
            {
                try
                {
                    SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey)
                                            .OpenSubKey(Consts.CompanyName)
                                            .OpenSubKey(Consts.InsProdKey)
                                            .OpenSubKey(Consts.ObroVikKey)
                                            .OpenSubKey(Consts.PluginsKey)
                                            .OpenSubKey(Consts.ADXXOLProductName);
                    SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey, true)
                                .OpenSubKey(Consts.CompanyName, true)
                                .OpenSubKey(Consts.InsProdKey, true)
                                .OpenSubKey(Consts.ObroVikKey)
                                 .OpenSubKey(Consts.PluginsKey)
                                 .OpenSubKey(Consts.ADXXOLProductName, true);
                }
                catch
                {
                    SWKey = null;
                }
                if (SWKey != null)
                {
                    RegistryKey NameKey = SWKey.OpenSubKey(name);
                    if (NameKey == null)
                    {
                        // The new subkey gets dir only when it is first created. An existing
                        // subkey's value stays unchanged.
                        NameKey = SWKey.CreateSubKey(name);
                        if (NameKey != null)
                        {
                            NameKey.SetValue("", dir);
                            NameKey.Close();
                        }
                    }
                    SWKey.Close();
                }
            }
            catch
            {
                if (SWKey != null) SWKey.Close();
            }

        }

        /// <summary>
        /// Deletes the subkey name from HKLM\&lt;SWKey&gt;\Microsoft\.NETFramework\AssemblyFolders
        /// if it exists. The existence check keeps DeleteSubKey from throwing on a name that was
        /// never registered. If name has child keys, DeleteSubKey throws and the catch closes the
        /// parent and returns.
        /// </summary>
        internal static  void UnRegisrtyAssemblyFolder(string name, string dir)
        {
            RegistryKey SWKey = null;
            try
            {
                try
                {
                     SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + @"\Microsoft\.NETFramework\AssemblyFolders", true);
                }
                catch
                {
                    SWKey = null;
                }
                if (SWKey != null)
                {
                    RegistryKey NameKey = SWKey.OpenSubKey(name);
                    if (NameKey != null)
                    {
                        // The name key is deleted from its parent before its own read handle is
                        // closed.
                        SWKey.DeleteSubKey(name);
                        NameKey.Close();
                    }
                    SWKey.Close();
                }
            }
            catch
            {
                if (SWKey != null) SWKey.Close();
            }

        }

        /// <summary>
        /// Same removal as UnRegisrtyAssemblyFolder under
        /// .NETFramework\&lt;frameworkVersion&gt;\AssemblyFoldersEx. A missing framework folder
        /// ends the call quietly.
        /// </summary>
        internal static void UnRegisrtyAssemblyFolderFramework(string name, string frameworkVersion, string dir)
        {
            RegistryKey SWKey = null;
            try
            {
                try
                {
                    SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + @"\Microsoft\.NETFramework\" + frameworkVersion + @"\AssemblyFoldersEx", true);
                }
                catch
                {
                    SWKey = null;
                }
                if (SWKey != null)
                {
                    RegistryKey NameKey = SWKey.OpenSubKey(name);
                    if (NameKey != null)
                    {
                        // Removes only the name key. AssemblyFoldersEx and the framework folder
                        // are kept.
                        SWKey.DeleteSubKey(name);
                        NameKey.Close();
                    }
                    SWKey.Close();
                }
            }
            catch
            {
                if (SWKey != null) SWKey.Close();
            }

        }



        /// <summary>
        /// Forwards to UnRegisrtyPackage2005 with the same index, guid and file.
        /// </summary>
        internal static  void UnRegisrtyPackage(string index, string strguid, string file)
        {
                UnRegisrtyPackage2005(index, strguid, file);
        }



        /// <summary>
        /// Maps index to version "10.0" for the three recognized values and picks the hive:
        /// VisualStudio for "2010", VBExpress for "VB2010EXPRESS", VCSExpress for "VCS2010EXPRESS".
        /// It then creates or reopens Packages\{strguid} under
        /// HKLM\Software\Microsoft\&lt;hive&gt;\10.0 and sets its description and InprocServer32 =
        /// file. Unlike the assembly folder helpers, it rewrites both values on every call, so a
        /// rerun updates the path. A missing hive ends the method quietly.
        /// </summary>
        internal static  void RegisrtyPackage2005(string index, string strguid, string file)
        {
            // An unrecognized index leaves version empty. The switch default reports it, and
            // nothing is written.
            string version = string.Empty;
            if (index == "2010")
            {
                version = "10.0";
            }
            if( index ==  "VB2010EXPRESS")
            {
                 version = "10.0";
             }
             if( index ==  "VCS2010EXPRESS")
            {
                version = "10.0";
          }

            RegistryKey SWKey = null;
            try
            {
                switch (index)
                {
                    case "2010":
                        SWKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\VisualStudio\" + version + @"\Packages", true);
                        break;
                    case "VB2010EXPRESS":
                        SWKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\VBExpress\" + version + @"\Packages", true);
                        break;
					case "VCS2010EXPRESS":
                        SWKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\VCSExpress\" + version + @"\Packages", true);
                        break;
                    default:
                         // The error is passed to OBDELIXExceptionManager.DoError, then execution
                         // continues with SWKey still null, so the write is skipped.
                         OBDELIXExceptionManager.DoError(new Exception("Version is not defined."), null, "RegisrtyPackage2005");
                        break;
                }

                if (SWKey != null)
                {
                    // Opened writable so both values can be replaced on an existing package key.
                    RegistryKey NameKey = SWKey.OpenSubKey(strguid, true);
                    if (NameKey == null)
                    {
                        // CreateSubKey adds the package key when this guid was never registered
                        // for this hive.
                        NameKey = SWKey.CreateSubKey(strguid);
                    }
                    if (NameKey != null)
                    {
                        NameKey.SetValue("", "ObroVik Regions for Microsoft Outlook and VSTO Resources Library.");
                        // InprocServer32 is written as a named value on the package key itself,
                        // not as a subkey as in the COM CLSID entries.
                        NameKey.SetValue("InprocServer32", file);
                        NameKey.Close();
                    }
                    SWKey.Close();
                }
            }
            catch
            {
                if (SWKey != null) SWKey.Close();
            }
        }

        /// <summary>
        /// Uses the same index mapping as RegisrtyPackage2005 and deletes Packages\{strguid} from
        /// the chosen hive if it is there. The hive path starts at Consts.SWKey. The guid key is
        /// removed only when it has no child keys. Otherwise DeleteSubKey throws and the catch
        /// closes the parent.
        /// </summary>
        internal static  void UnRegisrtyPackage2005(string index, string strguid, string file)
        {
            string version = string.Empty;
            if (index == "2010")
            {
                version = "10.0";
            }
            if( index ==  "VB2010EXPRESS")
            {
                 version = "10.0";
             }
             if( index ==  "VCS2010EXPRESS")
            {
                version = "10.0";
          }
            RegistryKey SWKey = null;
            try
            {
                switch (index)
                {
                    case "2010":
                        SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + @"\Microsoft\VisualStudio\" + version + @"\Packages", true);
                        break;
                    case "VB2010EXPRESS":
                        SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + @"\Microsoft\VBExpress\" + version + @"\Packages", true);
                        break;
					case "VCS2010EXPRESS":
                        SWKey = Registry.LocalMachine.OpenSubKey(Consts.SWKey + @"\Microsoft\VCSExpress\" + version + @"\Packages", true);
                        break;
                    default:
                         // An unrecognized index is reported, and nothing is deleted because SWKey
                         // stays null.
                         OBDELIXExceptionManager.DoError(new Exception("Version is not defined."), null, "RegisrtyPackage2005");
                        break;
                }

                if (SWKey != null)
                {
                    // Checked first so that uninstalling a package that was never registered does
                    // not throw.
                    if (SWKey.OpenSubKey(strguid) != null)
                    {
                        SWKey.DeleteSubKey(strguid);
                    }
                    SWKey.Close();
                }
            }
            catch
            {
                if (SWKey != null) SWKey.Close();
            }
        }

        /// <summary>
        /// Sets the PID value of this extension's subkey under
        /// VisualStudio\&lt;version&gt;\InstalledProducts to Consts.ProductVersion. The whole
        /// path is opened writable in one call, which returns null when any level is missing,
        /// so a product entry that is absent is simply left alone.
        /// </summary>
        internal static  void UpdatePackageVersion(string version)
        {
            try
            {
                // The product key is opened writable, since PID is the only value changed.
                using (RegistryKey SWKey1 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\" + version + @"\InstalledProducts\ObroVik Regions for Microsoft Outlook and VSTO", true))
                {
                    if (SWKey1 != null)
                    {
                        SWKey1.SetValue("PID", Consts.ProductVersion);
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Reads a named value from HKLM\SOFTWARE\&lt;vendor&gt;\User
        /// Settings\&lt;ProductNameForActivation&gt; and converts it to bool. A missing key or
        /// value, or a failed conversion, gives false. Examples: a DWORD 1 gives true, the string
        /// "True" gives true, a missing value is null and gives false, and the string "1" throws
        /// FormatException and gives false through the catch.
        /// </summary>
        internal static  bool CheckSetting(string parameter)
        {
            try
            {
                RegistryKey SWKey1 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE", false);
                // Each level is reopened read-only. A missing one throws at the next call and is
                // reported as false.
                SWKey1 = SWKey1.OpenSubKey("ObroVik", false);
                
                SWKey1 = SWKey1.OpenSubKey("User Settings", false);
                SWKey1 = SWKey1.OpenSubKey(Consts.ProductNameForActivation, false);

                if (SWKey1 != null)
                {
                    // Convert.ToBoolean accepts numeric values (non-zero is true) and the strings
                    // "True" or "False" in any case.
                    return Convert.ToBoolean(SWKey1.GetValue(parameter));
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }

}
