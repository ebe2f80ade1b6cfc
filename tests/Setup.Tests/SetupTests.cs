using System;
using System.IO;
using Microsoft.Win32;
using ObroVik.OL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Setup.Tests
{
    /// <summary>
    /// Runs the setup program's steps through EntryPoint.Main as the installer calls it. The
    /// machine hive (HKLM, HKCR) is Mono's file registry, moved to a temp folder before first use;
    /// keys that Windows always has (.NET and Visual Studio keys, CLSID, TypeLib) are created
    /// there first. Steps whose failure path shows a message box are checked through the code
    /// Main calls instead, because a box blocks the run.
    /// </summary>
    public class SetupTests : IClassFixture<SetupTests.Machine>
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "setup-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>Moves the machine hive to Root before first use and removes Root afterwards.</summary>
        public class Machine : IDisposable
        {
            public Machine() { Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "reg")); }
            public void Dispose() { Directory.Delete(Root, true); }
        }

        static string Dir(string name)
        {
            string d = Path.Combine(Root, name);
            Directory.CreateDirectory(d);
            return d;
        }

        static int Run(params string[] args) { return EntryPoint.Main(args); }

        static object Value(RegistryKey hive, string key, string name)
        {
            using (RegistryKey k = hive.OpenSubKey(key))
                return k == null ? null : k.GetValue(name);
        }

        static string Tool()
        {
            string tool = Path.Combine(Dir("tool"), "upper.sh");
            File.WriteAllText(tool, "#!/bin/sh\ntr a-z A-Z < \"$1\" > \"$2.tmp\" && mv \"$2.tmp\" \"$2\"\n");
            System.Diagnostics.Process.Start("chmod", "+x " + tool).WaitForExit();
            return tool;
        }

        static void VisualStudioItemsDirs(string vsVersion, string cs, string vb)
        {
            string projects = @"Software\Microsoft\VisualStudio\" + vsVersion + @"\Projects\";
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(projects + "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}"))
                k.SetValue("ItemTemplatesDir", cs);
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(projects + "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}"))
                k.SetValue("ItemTemplatesDir", vb);
        }

        [Fact]
        public void ArgumentsWithoutAMatchingCommandDoNothing()
        {
            Assert.Equal(0, Run());
            Assert.Equal(0, Run("Unknown", "Install", "DeleteFile", "x"));
            Assert.Equal(0, Run("VSTO", "Install"));
        }

        [Fact]
        public void InstallFlagsAddOneVersionPerArgumentEqualToOne()
        {
            EntryPoint.VisualStudioVersion = VisualStudioVersion.vUnknown;
            EntryPoint.SetInstallVisualStudioVersion(new[] { "Macros", "InstallVSTO", "1", "0", "1", "message" });
            Assert.Equal(VisualStudioVersion.v2010 | VisualStudioVersion.v12, EntryPoint.VisualStudioVersion);
            Assert.True(Macroses.CheckVSVersion(VisualStudioVersion.v12));
            Assert.False(Macroses.CheckVSVersion(VisualStudioVersion.v11));
        }

        [Fact]
        public void RegisteredComponentPassesTheCompatibilityCheck()
        {
            string dll = Path.Combine(Dir("msocheck"), "ObroVik.MSO.2005.dll");
            File.Copy(typeof(ObroVik.OBDELIXExceptionManager).Assembly.Location, dll, true);
            Assert.Equal(0, Run("ANY", "Install", "Register", "2005", dll, "OBDELIX;ADXINSTALLDIR;"));
            string key = AssemblyInstaller.ProductKeyPath(System.Reflection.AssemblyName.GetAssemblyName(dll).FullName);
            Assert.Equal(Path.GetDirectoryName(dll) + "\\", Value(Registry.LocalMachine, key, "InstallDir"));

            Assert.Equal(0, Run("ADXOLFM", "Install", "CheckADXMSOVersion", "2010", "1.0.0.0"));
            string message;
            Assert.False(InstallerUtils.CheckObroVikMSOCompatibleVersion("2010", out message, "1.0.1.0"));
            Assert.Equal("OBDELIX Extensions requires ObroVik .NET version 1.0.1.0 or higher installed.", message);
            Assert.False(InstallerUtils.CheckObroVikMSOCompatibleVersion("2005", out message, "1.0.0.0"));
            Assert.Equal("", message);
        }

        [Theory]
        [InlineData("ObroVik.MSO.2005, Version=4.0.2800.4, Culture=neutral", 4, 0, 2800, 4)]
        [InlineData("ObroVik.OL.2005,PublicKeyToken=null,ProcessorArchitecture=x86", -1, -1, -1, -1)]
        [InlineData("", -1, -1, -1, -1)]
        public void VersionIsTakenFromTheSecondPartOfAFullName(string fullName, int major, int minor, int revision, int build)
        {
            int a, b, c, d;
            InstallerUtils.ExtractVersion(fullName, out a, out b, out c, out d);
            Assert.Equal(new[] { major, minor, revision, build }, new[] { a, b, c, d });
            InstallerUtils.ParseVersion("4.0.2800", out a, out b, out c, out d);
            Assert.Equal(-1, a);
        }

        [Fact]
        public void VersionsCompareByMajorMinorRevisionAndIgnoreTheBuild()
        {
            Assert.True(InstallerUtils.CompareVersions(4, 1, 3, 0, 4, 1, 3, 9));
            Assert.False(InstallerUtils.CompareVersions(4, 0, 9, 0, 4, 1, 0, 0));
            Assert.True(InstallerUtils.CompareVersions(5, 0, 0, 0, 4, 9, 9, 9));
            Assert.False(InstallerUtils.CompareVersions(-1, -1, -1, -1, 0, 0, 0, 0));
        }

        [Fact]
        public void DeleteStepsRemoveFilesAndOnlyMarkedFolders()
        {
            string file = Path.Combine(Dir("del"), "a.txt");
            File.WriteAllText(file, "x");
            Assert.Equal(0, Run("ANY", "Install", "DeleteFile", file));
            Assert.False(File.Exists(file));
            Assert.Equal(0, Run("ANY", "UnInstall", "DeleteFile", file));

            string marked = Dir(Path.Combine("del", "ObroVik Demo", "sub"));
            string other = Dir(Path.Combine("del", "Other"));
            Assert.Equal(0, Run("ADXOLFM", "UnInstall", "DeleteDir", Path.GetDirectoryName(marked)));
            Assert.Equal(0, Run("ADXOLFM", "UnInstall", "DeleteDir", other));
            Assert.False(Directory.Exists(marked));
            Assert.True(Directory.Exists(other));
        }

        [Fact]
        public void MissingResourceIsNotExtracted()
        {
            string target = Path.Combine(Dir("res"), "out.bin");
            Assert.Equal(0, Run("ANY", "Install", "ExtractResourceFile", "NoSuch.Resource", target));
            Assert.False(File.Exists(target));
        }

        [Fact]
        public void ToolProcessesListedFilesAndWholeTreesUnlessMarked()
        {
            string tool = Tool(), dir = Dir("crypt");
            File.WriteAllText(Path.Combine(dir, "a.cs"), "abc");
            File.WriteAllText(Path.Combine(Dir(Path.Combine("crypt", "sub")), "b.cs"), "def");
            Assert.Equal(0, Run("ANY", "Install", "UncryptFiles", tool, dir, "a.cs;;missing.cs"));
            Assert.Equal("ABC", File.ReadAllText(Path.Combine(dir, "a.cs")).Trim());
            Assert.Equal("def", File.ReadAllText(Path.Combine(dir, "sub", "b.cs")).Trim());

            Assert.Equal(0, Run("ANY", "Install", "UncryptDirectory", tool, dir));
            Assert.Equal("DEF", File.ReadAllText(Path.Combine(dir, "sub", "b.cs")).Trim());

            File.WriteAllText(Path.Combine(dir, "c.cs"), "ObroVik source");
            Assert.Equal(0, Run("ANY", "Install", "UncryptDirectory", tool, dir));
            Assert.Equal("ObroVik source", File.ReadAllText(Path.Combine(dir, "c.cs")));
        }

        [Fact]
        public void VSTOWizardsAreWrittenForEachLanguageAndRemovedByUninstall()
        {
            string cs = Dir("vs10cs"), vb = Dir("vs10vb");
            VisualStudioItemsDirs("10.0", cs, vb);
            Assert.Equal(0, Run("ANY", "Install", "VSTOWizards", "2010"));
            string vsz = Path.Combine(cs, "ObroVikVSTOItems", "ADXXOLVSTONewFormRegion.vsz");
            Assert.Contains("Wizard=ADXXVSTOWizard2005.NewItem", File.ReadAllText(vsz));
            Assert.Equal(@"..\ADXXOLVSTONewFormRegion.vsz|0|OBDELIX Region for Outlook and VSTO|10|OBDELIX Region for Outlook and VSTO|{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}|0|0|SelveRenForm.vb",
                File.ReadAllText(Path.Combine(vb, "ObroVikVSTOItems", "Outlook", "ADXXOLVSTONewFormRegion.vsdir")).Trim());
            Assert.True(File.Exists(Path.Combine(vb, "ObroVikVSTOItems", "ADXXOLVSTOFormRegionItems.vsdir")));

            Assert.Equal(0, Run("Macros", "uninstallVSTO"));
            Assert.False(Directory.Exists(Path.Combine(cs, "ObroVikVSTOItems")));
            Assert.False(Directory.Exists(Path.Combine(vb, "ObroVikVSTOItems")));
        }

        [Fact]
        public void OLWizardsCarryTheGivenIconFieldsAndOnlyForTheOutlookProduct()
        {
            string cs = Dir("vs8cs"), vb = Dir("vs8vb");
            VisualStudioItemsDirs("8.0", cs, vb);
            string listing = Path.Combine(cs, "ObroVikVSTOItems", "ADXXOLVSTOFormRegionItems.vsdir");
            Assert.Equal(0, Run("ADXXLFM", "Install", "Wizards", "2005", "icons.dll", "101"));
            Assert.False(File.Exists(listing));
            Assert.Equal(0, Run("ADXOLFM", "Install", "Wizards", "2005", "icons.dll", "101"));
            Assert.EndsWith("|icons.dll|101|0|SelveRenForm.cs", File.ReadAllText(listing).Trim());
            Assert.Equal(0, Run("ADXOLFM", "UnInstall", "Wizards", "2005"));
            Assert.False(File.Exists(listing));
        }

        [Theory]
        [InlineData(8301, 1, 8801)]
        [InlineData(6102, 2, 6202)]
        public void ItemCodesPickWizardTexts(int item, int index, int sameLauncherOrOtherLanguage)
        {
            string text = SELVERENWizardGenerator.GetItemData(item, index);
            Assert.NotEqual("", text);
            Assert.Equal(index == 1, text == SELVERENWizardGenerator.GetItemData(sameLauncherOrOtherLanguage, index));
            Assert.Equal("", SELVERENWizardGenerator.GetItemData(63010, 2));
            Assert.Equal("", SELVERENWizardGenerator.GetItemData(6102, 3));
        }

        [Fact]
        public void PackageIsRegisteredAndRemovedUnderVisualStudio2010()
        {
            string packages = @"Software\Microsoft\VisualStudio\10.0\Packages";
            Registry.LocalMachine.CreateSubKey(packages).Close();
            string guid = "{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}";
            Assert.Equal(0, Run("ANY", "Install", "RegisterPackage", "2010", "/opt/pkg.dll", guid));
            Assert.Equal("/opt/pkg.dll", Value(Registry.LocalMachine, packages + "\\" + guid, "InprocServer32"));
            Assert.Equal(0, Run("ANY", "UnInstall", "RegisterPackage", "2010", "/opt/pkg.dll", guid));
            Assert.Null(Registry.LocalMachine.OpenSubKey(packages + "\\" + guid));
        }

        [Fact]
        public void AssemblyFolderIsRegisteredForAnyAndEachFrameworkVersion()
        {
            string net = @"Software\Microsoft\.NETFramework\";
            Registry.LocalMachine.CreateSubKey(net + "AssemblyFolders").Close();
            Registry.LocalMachine.CreateSubKey(net + @"v4.0.30319\AssemblyFoldersEx").Close();
            Assert.Equal(0, Run("ANY", "Install", "AssemblyFolder", "2005", "ObroVik Regions", "/opt/bin"));
            Assert.Equal("/opt/bin", Value(Registry.LocalMachine, net + @"AssemblyFolders\ObroVik Regions", ""));
            Assert.Equal("/opt/bin", Value(Registry.LocalMachine, net + @"v4.0.30319\AssemblyFoldersEx\ObroVik Regions", ""));
            Assert.Equal(0, Run("ANY", "UnInstall", "AssemblyFolder", "2005", "ObroVik Regions", "/opt/bin"));
            Assert.Null(Registry.LocalMachine.OpenSubKey(net + @"AssemblyFolders\ObroVik Regions"));
            Assert.Null(Registry.LocalMachine.OpenSubKey(net + @"v4.0.30319\AssemblyFoldersEx\ObroVik Regions"));
        }

        [Fact]
        public void UtilsClassesAndTypeLibraryAreRegisteredAndRemoved()
        {
            Registry.ClassesRoot.CreateSubKey("CLSID").Close();
            Registry.ClassesRoot.CreateSubKey("TypeLib").Close();
            UtilsParams p = new UtilsParams();
            Assert.Equal(0, Run("ADXOLFM", "Install", "ADXOLUTILS", "/opt/utils.dll"));
            Assert.Equal(p.UtilsWizardGenerator_CLSID, Value(Registry.ClassesRoot, p.UtilsWizardGenerator_FULLNAME + @"\CLSID", ""));
            Assert.Equal("/opt/utils.dll", Value(Registry.ClassesRoot, @"CLSID\" + p.UtilsTemplateGenerator_CLSID + @"\InprocServer32", ""));
            Assert.Equal("/opt/utils.dll", Value(Registry.ClassesRoot, @"TypeLib\" + p.TypeLibrary_ID + @"\1.0\0\win32", ""));
            Assert.Equal(0, Run("ADXOLFM", "UnInstall", "ADXOLUTILS", "/opt/utils.dll"));
            Assert.Null(Registry.ClassesRoot.OpenSubKey(p.UtilsWizardGenerator_FULLNAME));
            Assert.Null(Registry.ClassesRoot.OpenSubKey(@"CLSID\" + p.UtilsDTTools_CLSID));
            Assert.Null(Registry.ClassesRoot.OpenSubKey(@"TypeLib\" + p.TypeLibrary_ID));
        }

        [Fact]
        public void UninstallRemovesTheActivationKey()
        {
            string key = @"Software\ObroVik\" + "ObroVik Regions for Microsoft Outlook and VSTO 3 Standard";
            Registry.CurrentUser.CreateSubKey(key).Close();
            Assert.Equal(0, Run("ANY", "UnInstall", "Activation"));
            Assert.Null(Registry.CurrentUser.OpenSubKey(key));
        }

        [Fact]
        public void UpdateFindsNothingToUpdateWithoutTheProductKey()
        {
            Assert.False(Macroses.UpdateOL());
            Assert.False(Macroses.UpdatePP());
            Assert.Equal(string.Empty, Macroses.GetTARGETDIRFromRegistry());
        }
    }
}
