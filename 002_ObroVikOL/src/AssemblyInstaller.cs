/*
 * Registers and unregisters the product's assemblies: in the global assembly cache, for COM
 * (with or without a code base), with an exported type library, and in the product's own
 * InstalledProducts key, whose subkeys are named by the assembly's full name and hold its
 * version and folder. InstallerUtils.OBDELIX_LastInstalledVersionFull reads those names back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ObroVik.OL
{
    internal class AssemblyInstaller
    {
        /// <summary>
        /// Runs the registrations the flags ask for, in this order: GAC, COM (regCOM or regMSCORE,
        /// both through mscoree; regCodeBase adds the code base), type library, product key
        /// (regOBDELIXSet), and its InstallDir value (regOBDELIXInstallDir). Returns false with the
        /// error text in message at the first failure.
        /// </summary>
        internal static bool RegisterComponent(string index, string assembly, bool regGAC, bool regCOM, bool regMSCORE,
            bool regTypeLib, bool regCodeBase, bool regOBDELIXSet, bool regOBDELIXInstallDir, out string message)
        {
            message = "";
            try
            {
                if (!File.Exists(assembly))
                    throw new FileNotFoundException("File not found: " + assembly, assembly);
                Assembly asm = Assembly.LoadFrom(assembly);
                if (regGAC)
                    new System.EnterpriseServices.Internal.Publish().GacInstall(assembly);
                if (regCOM || regMSCORE)
                    new RegistrationServices().RegisterAssembly(asm, regCodeBase ? AssemblyRegistrationFlags.SetCodeBase : AssemblyRegistrationFlags.None);
                if (regTypeLib)
                    FileInstaller.ProcessFile(Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "RegAsm.exe"), "\"" + assembly + "\" /tlb", false);
                if (regOBDELIXSet || regOBDELIXInstallDir)
                {
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKeyPath(asm.FullName)))
                    {
                        key.SetValue(Consts.VersionValue, asm.GetName().Version.ToString());
                        if (regOBDELIXInstallDir)
                            key.SetValue(Consts.InstallDirValue, Path.GetDirectoryName(assembly) + "\\");
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "RegisterComponent");
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// COM registration with the code base, as regasm /codebase does.
        /// </summary>
        internal static void RegisterAssembly(string index, string assembly)
        {
            new RegistrationServices().RegisterAssembly(Assembly.LoadFrom(assembly), AssemblyRegistrationFlags.SetCodeBase);
        }

        internal static void UnRegisterAssembly(string index, string assembly)
        {
            if (File.Exists(assembly))
                new RegistrationServices().UnregisterAssembly(Assembly.LoadFrom(assembly));
        }

        /// <summary>
        /// Undoes RegisterComponent for whatever was registered: the product key by assembly name,
        /// COM classes, and the GAC entry. A file that is already gone leaves nothing to undo.
        /// </summary>
        internal static void UnRegisterComponent(string index, string assembly)
        {
            if (!File.Exists(assembly))
                return;
            Assembly asm = Assembly.LoadFrom(assembly);
            Registry.LocalMachine.DeleteSubKey(ProductKeyPath(asm.FullName), false);
            new RegistrationServices().UnregisterAssembly(asm);
            new System.EnterpriseServices.Internal.Publish().GacRemove(assembly);
        }

        /// <summary>
        /// HKLM-relative path Software\ObroVik\InstalledProducts\&lt;ObroVikKey&gt;\&lt;full name&gt;.
        /// </summary>
        internal static string ProductKeyPath(string fullName)
        {
            return string.Join("\\", new string[] { Consts.SWKey, Consts.CompanyName, Consts.InsProdKey, Consts.ObroVikKey, fullName });
        }
    }
}
