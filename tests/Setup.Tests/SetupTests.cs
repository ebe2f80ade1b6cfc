using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml.Linq;
using ObroVik.OL;
using Xunit;

namespace Setup.Tests
{
    /// <summary>
    /// Runs the setup program as a user does: ObroVik.OL.Setup.exe, copied with its assemblies to
    /// &lt;temp&gt;\kit\Bin, is started with mono, MONO_IOMAP=all, and with MONO_REGISTRY_PATH and HOME
    /// pointing into the test's temp folder, so the machine hive (HKLM, HKCR) and the user hive
    /// (HKCU, ~/.mono/registry) are Mono's file registry there. Mono keeps each key as a folder
    /// (its name lower-cased) with a values.xml; the tests lay down the keys Visual Studio or an
    /// earlier install would have left, and check the exit code, the files and those folders.
    /// MONO_TRACE_LISTENER=Console.Error makes the program's trace (its error reports) readable.
    /// </summary>
    public class SetupTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "setup-tests-" + Guid.NewGuid().ToString("N"));
        string output = "";

        string Kit { get { return Path.Combine(root, "kit"); } }
        string Bin { get { return Path.Combine(root, "kit", "Bin"); } }
        /// <summary>003's assembly with the NewItem wizard, the COM class the .vsz files name.</summary>
        string WizardsDll { get { return Path.Combine(Bin, "ObroVik.Outlook.Regions.Wizards.2005.dll"); } }
        const string NewItemClsid = @"CLSID\{ADE6F0D5-5555-406D-B0BF-F9879F000002}";
        const string NewItemProgId = "ADXXVSTOWizard2005.NewItem";
        const string VS = @"Software\Microsoft\VisualStudio\";
        const string CSharpProjects = @"\Projects\{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        const string VBProjects = @"\Projects\{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";

        public SetupTests()
        {
            string program = Path.GetDirectoryName(typeof(EntryPoint).Assembly.Location);
            Directory.CreateDirectory(Bin);
            foreach (string file in Directory.GetFiles(program).Where(f => !Path.GetFileName(f).StartsWith("xunit") && !Path.GetFileName(f).StartsWith("Setup.Tests")))
                File.Copy(file, Path.Combine(Bin, Path.GetFileName(file)));
        }

        public void Dispose() { Directory.Delete(root, true); }

        int Run(params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "ObroVik.OL.Setup.exe") + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(root, "reg");
            start.EnvironmentVariables["HOME"] = Path.Combine(root, "home");
            start.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Error";
            using (Process p = Process.Start(start))
            {
                var stdout = p.StandardOutput.ReadToEndAsync();
                var stderr = p.StandardError.ReadToEndAsync();
                if (!p.WaitForExit(60000))
                {
                    p.Kill();
                    throw new TimeoutException("ObroVik.OL.Setup.exe " + string.Join(" ", args) + " did not end");
                }
                output = stdout.Result + stderr.Result;
                return p.ExitCode;
            }
        }

        /// <summary>The folder Mono keeps a key in: hive LocalMachine, ClassesRoot or CurrentUser.</summary>
        string Key(string hive, string key)
        {
            string store = hive == "CurrentUser" ? Path.Combine(root, "home", ".mono", "registry") : Path.Combine(root, "reg");
            return Path.Combine(store, hive, key.ToLowerInvariant().Replace('\\', '/'));
        }

        bool Exists(string hive, string key) { return Directory.Exists(Key(hive, key)); }

        string Values(string hive, string key)
        {
            string file = Path.Combine(Key(hive, key), "values.xml");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        void SetValue(string hive, string key, string name, string value)
        {
            Directory.CreateDirectory(Key(hive, key));
            string values = Values(hive, key);
            string entry = "<value name=\"" + name + "\" type=\"string\">" + value + "</value>";
            File.WriteAllText(Path.Combine(Key(hive, key), "values.xml"), values == "" ? "<values>" + entry + "</values>" : values.Replace("</values>", entry + "</values>"));
        }

        string Dir(string name)
        {
            string d = Path.Combine(root, name);
            Directory.CreateDirectory(d);
            return d;
        }

        /// <summary>
        /// What a Visual Studio install leaves for one version: the C# and VB item folders, the user
        /// item-template folder with its language folders, the locale, and the project keys.
        /// </summary>
        string VisualStudio(string vsVersion)
        {
            string vs = Dir("vs" + vsVersion);
            SetValue("LocalMachine", VS + vsVersion + CSharpProjects, "ItemTemplatesDir", Dir(Path.Combine(vs, "cs")));
            SetValue("LocalMachine", VS + vsVersion + VBProjects, "ItemTemplatesDir", Dir(Path.Combine(vs, "vb")));
            SetValue("LocalMachine", VS + vsVersion + @"\VSTemplate\Item", "UserFolder", Path.Combine(vs, "user"));
            Dir(Path.Combine(vs, "user", "Visual C#"));
            Dir(Path.Combine(vs, "user", "Visual Basic"));
            SetValue("LocalMachine", VS + vsVersion + @"\Setup\VS\BuildNumber", "1033", "1");
            return vs;
        }

        /// <summary>The machine hive as text: each key folder, then its values as name=value.</summary>
        string MachineRegistry()
        {
            return string.Join("\n", Directory.GetDirectories(Path.Combine(root, "reg"), "*", SearchOption.AllDirectories).OrderBy(d => d).Select(d => d + ":" + (File.Exists(Path.Combine(d, "values.xml"))
                ? string.Join(";", XDocument.Load(Path.Combine(d, "values.xml")).Root.Elements().Select(v => v.Attribute("name").Value + "=" + v.Value)) : "")));
        }

        /// <summary>Saves an assembly of the given name and version, with public classes of the given names, in a folder of its own.</summary>
        string BuildAssembly(string name, string version, params string[] classes)
        {
            string dir = Dir("built");
            AssemblyBuilder asm = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name) { Version = new Version(version) }, AssemblyBuilderAccess.Save, dir);
            ModuleBuilder module = asm.DefineDynamicModule(name, name + ".dll");
            foreach (string c in classes)
                module.DefineType(c, TypeAttributes.Public).CreateType();
            asm.Save(name + ".dll");
            return Path.Combine(dir, name + ".dll");
        }

        [Fact]
        public void NoArgumentsAndUnknownCommandsDoNothing()
        {
            Assert.Equal(0, Run());
            Assert.Equal(0, Run("Unknown", "Install", "DeleteFile", "x"));
            Assert.Equal(0, Run("VSTO", "UnInstall"));
            Assert.False(Exists("LocalMachine", "Software"));
        }

        [Fact]
        public void InstallVSTOAddsTheTemplateGroupAndUninstallRemovesIt()
        {
            string vs = VisualStudio("10.0");
            string officeProject = VS + @"10.0\Projects\{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}";
            SetValue("LocalMachine", officeProject, "TemplateGroupIDs(VsTemplate)", "Office,VSTO");
            foreach (string v in new[] { "11.0", "12.0", "14.0" })
                Directory.CreateDirectory(Key("LocalMachine", VS + v + @"\Projects"));

            Assert.Equal(0, Run("Macros", "InstallVSTO", "1", "1", "1", "1"));
            Assert.Contains(">Office,VSTO,ADXVSTOOLItems<", Values("LocalMachine", officeProject));
            Assert.True(Exists("ClassesRoot", NewItemClsid));
            Assert.True(File.Exists(Path.Combine(vs, "cs", "ObroVikVSTOItems", "ADXXOLVSTONewFormRegion.vsz")));
            Assert.True(File.Exists(Path.Combine(vs, "user", "Visual C#", "ObroVik", "1033", "ADXXOLVSTONewFormRegion.vstemplate")));
            // The payloads (Encrypt.exe, the encrypted runtime, the demo installers) are not there.
            Assert.Contains("ObroVik.OL.SELVERENEncrypt.resources", output);

            Assert.Equal(0, Run("Macros", "uninstallVSTO"));
            Assert.Contains(">Office,VSTO<", Values("LocalMachine", officeProject));
            Assert.False(Exists("ClassesRoot", NewItemClsid));
            Assert.False(Directory.Exists(Path.Combine(vs, "cs", "ObroVikVSTOItems")));
            Assert.False(Directory.Exists(Path.Combine(vs, "user", "Visual C#", "ObroVik")));
        }

        [Fact]
        public void UninstallSkipsMissingVisualStudioVersionsAndRunsToItsEnd()
        {
            VisualStudio("12.0");
            SetValue("LocalMachine", VS + @"12.0\Projects\{A58A78EB-1C92-4DDD-80CF-E8BD872ABFC4}", "TemplateGroupIDs(VsTemplate)", "Office,VSTO");
            Directory.CreateDirectory(Key("ClassesRoot", "CLSID"));
            string activation = @"Software\ObroVik\ObroVik Regions for Microsoft Outlook and VSTO 3 Standard";
            Directory.CreateDirectory(Key("CurrentUser", activation));
            string before = MachineRegistry();

            Assert.Equal(0, Run("Macros", "InstallVSTO", "0", "0", "1", "0"));
            Assert.Equal(0, Run("Macros", "uninstallVSTO"));
            Assert.Equal(before, MachineRegistry());
            Assert.False(Exists("CurrentUser", activation));
        }

        [Fact]
        public void OLWizardsCarryTheGivenIconFieldsAndOnlyForTheOutlookProduct()
        {
            string vs = VisualStudio("8.0");
            string listing = Path.Combine(vs, "cs", "ObroVikVSTOItems", "ADXXOLVSTOFormRegionItems.vsdir");
            Assert.Equal(0, Run("ADXXLFM", "Install", "Wizards", "2005", "icons.dll", "101"));
            Assert.False(File.Exists(listing));
            Assert.Equal(0, Run("ADXOLFM", "Install", "Wizards", "2005", "icons.dll", "101"));
            Assert.EndsWith("|icons.dll|101|0|SelveRenForm.cs", File.ReadAllText(listing).Trim());
            Assert.Equal(0, Run("ADXOLFM", "UnInstall", "Wizards", "2005"));
            Assert.False(Directory.Exists(Path.Combine(vs, "cs", "ObroVikVSTOItems")));
        }

        [Fact]
        public void VSTOWizardsAndItemTemplatesAreWrittenForEachLanguageAndRemoved()
        {
            string vs = VisualStudio("10.0");
            Assert.Equal(0, Run("ANY", "Install", "VSTOWizards", "2010"));
            Assert.Contains("Wizard=ADXXVSTOWizard2005.NewItem", File.ReadAllText(Path.Combine(vs, "cs", "ObroVikVSTOItems", "ADXXOLVSTONewFormRegion.vsz")));
            Assert.Equal(@"..\ADXXOLVSTONewFormRegion.vsz|0|OBDELIX Region for Outlook and VSTO|10|OBDELIX Region for Outlook and VSTO|{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}|0|0|SelveRenForm.vb",
                File.ReadAllText(Path.Combine(vs, "vb", "ObroVikVSTOItems", "Outlook", "ADXXOLVSTONewFormRegion.vsdir")).Trim());
            string template = File.ReadAllText(Path.Combine(vs, "user", "Visual Basic", "ObroVik", "1033", "ADXXOLVSTONewFormRegion.vstemplate"));
            Assert.Contains("<TemplateGroupID>ADXVSTOOLItems</TemplateGroupID>", template);
            Assert.Contains("<FullClassName>ObroVik.SelveRenFormVSTOVBWizard</FullClassName>", template);
            Assert.Contains("$formtemplate$", File.ReadAllText(Path.Combine(vs, "user", "Visual Basic", "ObroVik", "1033", "SelveRenForm.vb")));

            Assert.Equal(0, Run("ANY", "UnInstall", "VSTOWizards", "2010"));
            Assert.False(Directory.Exists(Path.Combine(vs, "vb", "ObroVikVSTOItems")));
            Assert.False(Directory.Exists(Path.Combine(vs, "user", "Visual Basic", "ObroVik")));
            Assert.True(Directory.Exists(Path.Combine(vs, "user", "Visual Basic")));
        }

        [Fact]
        public void RegisterAssemblyWritesTheComClassesWithTheirCodeBase()
        {
            Assert.Equal(0, Run("ANY", "Install", "RegisterAssembly", "2005", WizardsDll));
            Assert.Contains(">{ADE6F0D5-5555-406D-B0BF-F9879F000002}<", Values("ClassesRoot", NewItemProgId + @"\CLSID"));
            string server = Values("ClassesRoot", NewItemClsid + @"\InprocServer32");
            Assert.Contains(">mscoree.dll<", server);
            Assert.Contains(">ObroVik.NewItem<", server);
            Assert.Contains("ObroVik.Outlook.Regions.Wizards.2005.dll<", server);
            Assert.Equal(0, Run("ANY", "UnInstall", "UnRegisterAssembly", "2005", WizardsDll));
            Assert.False(Exists("ClassesRoot", NewItemProgId));
            Assert.False(Exists("ClassesRoot", NewItemClsid));
        }

        [Fact]
        public void RegisterAssemblyWritesNoClassWithoutAGuid()
        {
            Assert.Equal(0, Run("ANY", "Install", "RegisterAssembly", "2005", BuildAssembly("NoGuids", "1.0.0.0", "A")));
            Assert.False(Exists("ClassesRoot", @"CLSID\{00000000-0000-0000-0000-000000000000}"));
        }

        [Fact]
        public void RegisterComponentWritesItsKeysAndReportsTheGlobalAssemblyCache()
        {
            string product = AssemblyInstaller.ProductKeyPath(System.Reflection.AssemblyName.GetAssemblyName(WizardsDll).FullName);
            // Every option but the type library; Mono has no global assembly cache to install into.
            Assert.Equal(1, Run("ANY", "Install", "RegisterComponent", "2005", WizardsDll, Bin));
            Assert.Contains("not implemented", output);
            Assert.Contains(">" + Bin + "\\<", Values("LocalMachine", product));
            Assert.True(Exists("ClassesRoot", NewItemClsid));
            Assert.Equal(0, Run("ANY", "UnInstall", "UnRegisterComponent", "2005", WizardsDll));
            Assert.False(Exists("LocalMachine", product));
            Assert.False(Exists("ClassesRoot", NewItemClsid));
        }

        [Fact]
        public void RegisterWritesOnlyTheChosenRegistrations()
        {
            string product = AssemblyInstaller.ProductKeyPath(System.Reflection.AssemblyName.GetAssemblyName(WizardsDll).FullName);
            Assert.Equal(0, Run("ANY", "Install", "Register", "2005", WizardsDll, "OBDELIX;"));
            Assert.DoesNotContain("InstallDir", Values("LocalMachine", product));
            Assert.False(Exists("ClassesRoot", NewItemClsid));
            Assert.Equal(0, Run("ANY", "Install", "Register", "2005", WizardsDll, "COM;CODEBASE;ADXINSTALLDIR;"));
            Assert.Contains("InstallDir", Values("LocalMachine", product));
            Assert.Contains("CodeBase", Values("ClassesRoot", NewItemClsid + @"\InprocServer32"));
            Assert.Equal(0, Run("ANY", "UnInstall", "UnRegisterComponent", "2005", WizardsDll));
            Assert.False(Exists("LocalMachine", product));
            Assert.False(Exists("ClassesRoot", NewItemProgId));
        }

        [Fact]
        public void CompatibilityCheckFailsUntilTheSharedAssemblyIsRegistered()
        {
            string mso = Path.Combine(Bin, "ObroVik.MSO.2005.dll");
            Assert.Equal(1, Run("ADXOLFM", "Install", "CheckADXMSOVersion", "2010", "1.0.0.0"));
            Assert.Contains("OBDELIX Extensions requires ObroVik .NET version 1.0.0.0 or higher installed.", output);
            Assert.Equal(0, Run("ANY", "Install", "Register", "2005", mso, "OBDELIX;ADXINSTALLDIR;"));
            Assert.Equal(0, Run("ADXOLFM", "Install", "CheckADXMSOVersion", "2010", "1.0.0.0"));
            Assert.Equal(1, Run("ADXOLFM", "Install", "CheckADXMSOVersion", "2010", "1.0.1.0"));
            // Only index 2010 is checked; any other fails with an empty message.
            Assert.Equal(1, Run("ADXOLFM", "Install", "CheckADXMSOVersion", "2005", "1.0.0.0"));
        }

        [Fact]
        public void RegisterRecordsTheVersionOfTheGivenFile()
        {
            Assert.Equal(0, Run("ANY", "Install", "Register", "2005", BuildAssembly("ObroVik.MSO.2005", "4.2.7.0"), "OBDELIX;ADXINSTALLDIR;"));
            Assert.Equal(0, Run("ADXOLFM", "Install", "CheckADXMSOVersion", "2010", "4.2.7.0"));
        }

        [Fact]
        public void UnRegisterComponentRemovesTheEmptyCompanyKey()
        {
            Assert.Equal(0, Run("ANY", "Install", "Register", "2005", WizardsDll, "OBDELIX;"));
            Assert.Equal(0, Run("ANY", "UnInstall", "UnRegisterComponent", "2005", WizardsDll));
            Assert.False(Exists("LocalMachine", @"Software\ObroVik"));
        }

        [Fact]
        public void PackageIsRegisteredAndRemovedUnderVisualStudio2010()
        {
            string packages = VS + @"10.0\Packages";
            Directory.CreateDirectory(Key("LocalMachine", packages));
            string guid = "{ade6f0d5-10cd-4e05-87a4-efa7addcdce5}";
            Assert.Equal(0, Run("ANY", "Install", "RegisterPackage", "2010", "/opt/pkg.dll", guid));
            Assert.Contains(">/opt/pkg.dll<", Values("LocalMachine", packages + "\\" + guid));
            Assert.Equal(0, Run("ANY", "UnInstall", "RegisterPackage", "2010", "/opt/pkg.dll", guid));
            Assert.False(Exists("LocalMachine", packages + "\\" + guid));
        }

        [Fact]
        public void AssemblyFolderIsRegisteredForAnyAndEachFrameworkVersion()
        {
            string net = @"Software\Microsoft\.NETFramework\";
            Directory.CreateDirectory(Key("LocalMachine", net + "AssemblyFolders"));
            Directory.CreateDirectory(Key("LocalMachine", net + @"v4.0.30319\AssemblyFoldersEx"));
            Assert.Equal(0, Run("ANY", "Install", "AssemblyFolder", "2005", "ObroVik Regions", "/opt/bin"));
            Assert.Contains(">/opt/bin<", Values("LocalMachine", net + @"AssemblyFolders\ObroVik Regions"));
            Assert.Contains(">/opt/bin<", Values("LocalMachine", net + @"v4.0.30319\AssemblyFoldersEx\ObroVik Regions"));
            Assert.False(Exists("LocalMachine", net + "v2.0.50727"));
            Assert.Equal(0, Run("ANY", "UnInstall", "AssemblyFolder", "2005", "ObroVik Regions", "/opt/bin"));
            Assert.False(Exists("LocalMachine", net + @"AssemblyFolders\ObroVik Regions"));
            Assert.False(Exists("LocalMachine", net + @"v4.0.30319\AssemblyFoldersEx\ObroVik Regions"));
        }

        [Fact]
        public void UtilsClassesAndTypeLibraryAreRegisteredAndRemoved()
        {
            Directory.CreateDirectory(Key("ClassesRoot", "CLSID"));
            Directory.CreateDirectory(Key("ClassesRoot", "TypeLib"));
            UtilsParams p = new UtilsParams();
            Assert.Equal(0, Run("ADXOLFM", "Install", "ADXOLUTILS", "/opt/utils.dll"));
            Assert.Contains(">" + p.UtilsWizardGenerator_CLSID + "<", Values("ClassesRoot", p.UtilsWizardGenerator_FULLNAME + @"\CLSID"));
            Assert.Contains(">/opt/utils.dll<", Values("ClassesRoot", @"CLSID\" + p.UtilsTemplateGenerator_CLSID + @"\InprocServer32"));
            Assert.Contains(">" + p.UtilsWizardGenerator_NAME + " Object<", Values("ClassesRoot", @"CLSID\" + p.UtilsWizardGenerator_CLSID));
            Assert.Contains(">/opt/utils.dll<", Values("ClassesRoot", @"TypeLib\" + p.TypeLibrary_ID + @"\1.0\0\win32"));
            Assert.Equal(0, Run("ADXOLFM", "UnInstall", "ADXOLUTILS", "/opt/utils.dll"));
            Assert.False(Exists("ClassesRoot", p.UtilsWizardGenerator_FULLNAME));
            Assert.False(Exists("ClassesRoot", @"CLSID\" + p.UtilsDTTools_CLSID));
            Assert.False(Exists("ClassesRoot", @"TypeLib\" + p.TypeLibrary_ID));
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
        public void MissingResourceIsReportedAndNotExtracted()
        {
            string target = Path.Combine(Dir("res"), "out.bin");
            Assert.Equal(0, Run("ANY", "Install", "ExtractResourceFile", "NoSuch.Resource", target));
            Assert.Contains("file not found -NoSuch.Resource", output);
            Assert.False(File.Exists(target));
        }

        [Fact]
        public void UpdateOLReplacesTheRegisteredCoreAssembly()
        {
            string plugin = @"Software\ObroVik\InstalledProducts\ObroVik 2010 for VSTO\Plugins\OBDELIX Extensions .NET for Microsoft Outlook";
            Assert.Equal(0, Run("Update", "OL"));
            Directory.CreateDirectory(Key("LocalMachine", plugin + @"\VS2005 Commands"));
            SetValue("LocalMachine", plugin, "InstallDir", Kit + "\\");
            string core = Path.Combine(Kit, "ObroVik.OL.VSTO.2005.dll");
            File.Copy(WizardsDll, core);
            Assert.Equal(0, Run("ANY", "Install", "Register", "2005", core, "COM;OBDELIX;"));
            Assert.True(Exists("ClassesRoot", NewItemClsid));

            Assert.Equal(0, Run("Update", "OL"));
            // The old assembly is unregistered and deleted; the new one would come from payloads
            // (Encrypt.exe and the encrypted assembly) that are not there, so none is registered.
            Assert.False(File.Exists(core));
            Assert.False(Exists("ClassesRoot", NewItemClsid));
            Assert.Contains("ObroVik.OL.SELVERENEncrypt.resources", output);
            Assert.Contains("File not found: " + Kit + "\\ObroVik.OL.VSTO.2005.dll", output);
        }

        [Fact]
        public void UninstallRemovesTheActivationKey()
        {
            string key = @"Software\ObroVik\" + "ObroVik Regions for Microsoft Outlook and VSTO 3 Standard";
            Directory.CreateDirectory(Key("CurrentUser", key));
            Assert.Equal(0, Run("ANY", "UnInstall", "Activation"));
            Assert.False(Exists("CurrentUser", key));
        }

        static string Tool(string dir)
        {
            string tool = Path.Combine(dir, "upper.sh");
            File.WriteAllText(tool, "#!/bin/sh\ntr a-z A-Z < \"$1\" > \"$2.tmp\" && mv \"$2.tmp\" \"$2\"\n");
            Process.Start("chmod", "+x " + tool).WaitForExit();
            return tool;
        }

        [Fact]
        public void ToolProcessesListedFilesAndWholeTreesUnlessMarked()
        {
            string tool = Tool(Dir("tool")), dir = Dir("crypt");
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
        public void InstallFlagsAddOneVersionPerArgumentEqualToOne()
        {
            EntryPoint.VisualStudioVersion = VisualStudioVersion.vUnknown;
            EntryPoint.SetInstallVisualStudioVersion(new[] { "Macros", "InstallVSTO", "1", "0", "1", "message" });
            Assert.Equal(VisualStudioVersion.v2010 | VisualStudioVersion.v12, EntryPoint.VisualStudioVersion);
            Assert.True(Macroses.CheckVSVersion(VisualStudioVersion.v12));
            Assert.False(Macroses.CheckVSVersion(VisualStudioVersion.v11));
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
    }
}
