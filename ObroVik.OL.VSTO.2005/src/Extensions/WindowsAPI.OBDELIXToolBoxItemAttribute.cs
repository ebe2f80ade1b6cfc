/*
 * Toolbox bitmap attribute whose resource name is decided while the attribute is being
 * constructed. SelectIconName uses GetDTE to find an object through the COM running object table
 * (off Windows, the one the host puts in the AppDomain under "IRunningObjectTable").
 * It then reads a version from that object's RegistryRoot path and picks the second icon for three
 * specific versions. The object that is found is cached in a static field shared by every use of
 * the attribute. Any failure along the way falls back to the first icon.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32;
using System.Globalization;


namespace ObroVik.Extensions
{
    [AttributeUsage(AttributeTargets.Class)]
    public class OBDELIXToolBoxItemAttribute : ToolboxBitmapAttribute    
    {
        /// <summary>
        /// Stays null until a lookup succeeds, so every construction before that repeats the full
        /// search of the running object table.
        /// </summary>
        private static object _DTE = null;

        public static CultureInfo OBDELIXCultureInfo = System.Globalization.CultureInfo.InvariantCulture;

        // compare two string to have support for locale problems
        public static bool CompareOBDELIXStrings(string str1, string str2) 
        {
            // Ignores case under the invariant culture, so the result does not depend on the
            // user's locale.
            if (string.Compare(str1, str2, true, OBDELIXCultureInfo) == 0) return true; else return false;        
        }

        [DllImport("ole32.dll")]
        private static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable prot);

        [DllImport("ole32.dll")]
        private static extern int CreateBindCtx(int reserved, out IBindCtx ppbc);

        /// <summary>
        /// The icon name must be decided before the base constructor receives it, which is why the
        /// choice is made in a static call inside the base-call argument.
        /// </summary>
        public OBDELIXToolBoxItemAttribute(Type T, string icon1, string icon2) : base(T, SelectIconName(icon1, icon2)) 
        {
        }

        private static object GetDTE()
        {
            IntPtr fetched = IntPtr.Zero;
            IRunningObjectTable pprot;
            IEnumMoniker pEnum;

            // Off Windows there is no ole32: the process that plays Visual Studio puts its running object table in the AppDomain.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) GetRunningObjectTable(0, out pprot); else pprot = (IRunningObjectTable)AppDomain.CurrentDomain.GetData("IRunningObjectTable");

            pprot.EnumRunning(out pEnum);
            pEnum.Reset();
            IMoniker[] monikers = new IMoniker[1];
            bool badCase = false;
            long mainWndHandle = 0;
            // The process id as text, which the loop matches against the end of moniker display
            // names.
            string sCurrentProcessId = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();

            try
            {
                int currentProcessId = Process.GetCurrentProcess().Id;
                // The main window of this process, used to match solution entries. If finding it
                // throws, badCase lets the first solution entry whose object can be read be
                // accepted regardless of its window.
                mainWndHandle = (long)WindowsAPI.MainWindowFinder.Find(currentProcessId);
            }
            catch
            {
                badCase = true;
            }
            // Next returns zero while it still fetches a moniker, so the loop stops once the table
            // is exhausted.
            while (pEnum.Next(1, monikers, fetched) == 0)
            {
                IBindCtx pbind = null;

                if (Environment.OSVersion.Platform == PlatformID.Win32NT) CreateBindCtx(0, out pbind);
                string name;

                monikers[0].GetDisplayName(pbind, null, out name);
                // First kind of match: the display name starts with one of the two prefixes and
                // ends with a colon and the current process id. For process 1234, a name ending in
                // ":1234" qualifies, and its object is returned directly.
                if (
                    (name.StartsWith("!VisualStudio.DTE") ||
                    name.StartsWith("!WDExpress.DTE"))
                    && name.EndsWith(":" + sCurrentProcessId))            
                {
                    object retVal;

                    pprot.GetObject(monikers[0], out retVal);
                    return retVal;
                }
                else if (Path.HasExtension(name) && (String.Compare(Path.GetExtension(name), ".sln", 
                                                    true, System.Globalization.CultureInfo.InvariantCulture) == 0))    
                {
                    object ret;
                    object dte2;
                    object wnd;
                    long hWnd;

                    // Second kind of match: an entry whose display name has a ".sln" extension in
                    // any case. The code takes its Parent object and reads MainWindow.HWnd from it
                    // through late binding, then compares that handle with this process's main
                    // window.
                    pprot.GetObject(monikers[0], out ret);
                    dte2 = ret.GetType().InvokeMember("Parent", BindingFlags.GetProperty, null, ret, null);

                    wnd = dte2.GetType().InvokeMember("MainWindow", BindingFlags.GetProperty, null, dte2, null);
                    hWnd = Convert.ToInt64(wnd.GetType().InvokeMember("HWnd", BindingFlags.GetProperty, null, wnd, null));

                    if (mainWndHandle == hWnd || badCase)
                    {
                        return dte2;
                    }
                }
            }
            return null;
        }

        private static string GetDTEVersion()
        {
            if (_DTE != null)
            {
                try
                {
                    //!!! _DTE is a COM Object !!!
                    string regRoot = (string)_DTE.GetType().InvokeMember("RegistryRoot", BindingFlags.GetProperty, null, _DTE, null);

                    if (!string.IsNullOrEmpty(regRoot))
                    {
                        // Keeps the last path segment up to its first dot. A root ending in
                        // "\12.0" gives "12".
                        string ideFile = Path.GetFileName(regRoot);

                        return ideFile.Split(new char[]{'.'})[0];
                    }               
                }
                catch
                {
                }
            }
            // Returned when there is no object, the root is empty, or reading the property fails.
            // It is not one of the versions that select the second icon, so the first icon is
            // kept.
            return "8";
        }

        private static string SelectIconName(string iconName, string iconName11)
        {
            string ret = iconName;
            try
            {
                // The catch below swallows every failure from the lookup, so building the
                // attribute never throws from here and keeps iconName in that case.
                if (_DTE == null) _DTE = GetDTE();
                string version = GetDTEVersion();

                // Only these three strings select iconName11; any other value, including the "8"
                // fallback, keeps iconName.
                if (version == "11" || version == "12" || version == "14")
                    ret = iconName11;
            }
            catch
            {
            }

            return ret;
        }
    }
}
