/*
 * Registers and unregisters the product's assemblies: in the global assembly cache, for COM
 * (with or without a code base), with an exported type library, and in the product's own
 * InstalledProducts key, whose subkeys are named by the assembly's full name and hold its
 * version and folder. InstallerUtils.OBDELIX_LastInstalledVersionFull reads those names back.
 * COM classes are written to HKEY_CLASSES_ROOT by this class itself, with the keys regasm writes
 * (as InstallerUtils.RegisterOBDELIXUtils does for the utilities), so Mono's registry carries them
 * too; the GAC and the type library need Windows' own tools and come last.
 */
using System;
using System.Collections.Generic;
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
        /// Runs the registrations the flags ask for, in this order: COM (regCOM or regMSCORE, both
        /// through mscoree; regCodeBase adds the code base), product key (regOBDELIXSet) and its
        /// InstallDir value (regOBDELIXInstallDir), GAC, type library. Returns false with the error
        /// text in message at the first failure.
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
                if (regCOM || regMSCORE)
                    RegisterClasses(asm, regCodeBase);
                if (regOBDELIXSet || regOBDELIXInstallDir)
                {
                    AssemblyName name = AssemblyName.GetAssemblyName(assembly);
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKeyPath(name.FullName)))
                    {
                        key.SetValue(Consts.VersionValue, name.Version.ToString());
                        if (regOBDELIXInstallDir)
                            key.SetValue(Consts.InstallDirValue, Path.GetDirectoryName(assembly) + "\\");
                    }
                }
                if (regGAC)
                    new System.EnterpriseServices.Internal.Publish().GacInstall(assembly);
                if (regTypeLib)
                    FileInstaller.ProcessFile(Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "RegAsm.exe"), "\"" + assembly + "\" /tlb", false);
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
            RegisterClasses(Assembly.LoadFrom(assembly), true);
        }

        internal static void UnRegisterAssembly(string index, string assembly)
        {
            if (File.Exists(assembly))
                UnregisterClasses(Assembly.LoadFrom(assembly));
        }

        /// <summary>
        /// Undoes RegisterComponent for whatever was registered: the product key by assembly name,
        /// then the company key if it is left empty, COM classes, and the GAC entry. A file that is
        /// already gone leaves nothing to undo.
        /// </summary>
        internal static void UnRegisterComponent(string index, string assembly)
        {
            if (!File.Exists(assembly))
                return;
            Assembly asm = Assembly.LoadFrom(assembly);
            Registry.LocalMachine.DeleteSubKey(ProductKeyPath(AssemblyName.GetAssemblyName(assembly).FullName), false);
            InstallerUtils.CleanCompanyKey(Consts.ObroVikKey);
            UnregisterClasses(asm);
            new System.EnterpriseServices.Internal.Publish().GacRemove(assembly);
        }

        /// <summary>
        /// For each class COM can create: HKCR\&lt;ProgID&gt; naming its CLSID, and
        /// HKCR\CLSID\{guid} with InprocServer32 (mscoree.dll, the class, the assembly, the runtime
        /// and, with codeBase, the file's URL) and ProgId.
        /// </summary>
        private static void RegisterClasses(Assembly asm, bool codeBase)
        {
            foreach (Type type in ComClasses(asm))
            {
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(ProgId(type)))
                using (RegistryKey id = key.CreateSubKey("CLSID"))
                {
                    key.SetValue("", type.FullName);
                    id.SetValue("", Clsid(type));
                }
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("CLSID\\" + Clsid(type)))
                using (RegistryKey server = key.CreateSubKey("InprocServer32"))
                using (RegistryKey id = key.CreateSubKey("ProgId"))
                {
                    key.SetValue("", type.FullName);
                    server.SetValue("", "mscoree.dll");
                    server.SetValue("ThreadingModel", "Both");
                    server.SetValue("Class", type.FullName);
                    server.SetValue("Assembly", asm.FullName);
                    server.SetValue("RuntimeVersion", asm.ImageRuntimeVersion);
                    if (codeBase)
                        server.SetValue("CodeBase", asm.CodeBase);
                    id.SetValue("", ProgId(type));
                }
            }
        }

        private static void UnregisterClasses(Assembly asm)
        {
            foreach (Type type in ComClasses(asm))
            {
                Registry.ClassesRoot.DeleteSubKeyTree(ProgId(type), false);
                Registry.ClassesRoot.DeleteSubKeyTree("CLSID\\" + Clsid(type), false);
            }
        }

        /// <summary>
        /// Public classes with a public parameterless constructor that are visible to COM: by their
        /// own ComVisible attribute, else the assembly's, else visible; and with a GUID (Mono gives
        /// classes without [Guid] Guid.Empty).
        /// </summary>
        private static IEnumerable<Type> ComClasses(Assembly asm)
        {
            ComVisibleAttribute asmVisible = (ComVisibleAttribute)Attribute.GetCustomAttribute(asm, typeof(ComVisibleAttribute));
            foreach (Type type in asm.GetExportedTypes())
            {
                ComVisibleAttribute visible = (ComVisibleAttribute)Attribute.GetCustomAttribute(type, typeof(ComVisibleAttribute), false) ?? asmVisible;
                if (type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && (visible == null || visible.Value) && type.GUID != Guid.Empty)
                    yield return type;
            }
        }

        private static string Clsid(Type type)
        {
            return type.GUID.ToString("B").ToUpper();
        }

        private static string ProgId(Type type)
        {
            ProgIdAttribute progId = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
            return progId != null ? progId.Value : type.FullName;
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
