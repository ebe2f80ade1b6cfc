/*
 * Holds process-wide switches that are read from the current user's registry, under the Settings
 * subkey of a key the caller supplies. Load overwrites each flag whose value name appears there,
 * comparing names without regard to case or surrounding spaces. Flags whose names are absent keep
 * their current value, initially false. Callers read the flags through the static properties; only
 * StartIntResourceNET can also be set from code.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace ObroVik.Extensions 
{
    internal class RegistrySettings
    {
        private static bool disableKeyboardHook = false;
        private static bool disableWndProcHook = false;
        private static bool disableRetWndProcHook = false;
        private static bool disableGetMessageHook = false;
        private static bool startIntResourceNET = false;

        private static CultureInfo OBDELIXCultureInfo = System.Globalization.CultureInfo.InvariantCulture;

        internal static bool DisableKeyboardHook
        {
            get { return disableKeyboardHook; }
        }

        internal static bool DisableWndProcHook
        {
            get { return disableWndProcHook; }
        }

        internal static bool DisableRetWndProcHook
        {
            get { return disableRetWndProcHook; }
        }

        internal static bool DisableGetMessageHook
        {
            get { return disableGetMessageHook; }
        }

        internal static bool StartIntResourceNET
        {
            get { return startIntResourceNET; }
            set { startIntResourceNET = value; }
        }


        internal static void Load(string RegistryKey)
        {
            RegistryKey regKey = null;

            Log.AddMessage("RegistrySettings.LoadSettings");

            // If the subkey does not exist, the call returns null and every flag stays as it was.
            regKey = Registry.CurrentUser.OpenSubKey(RegistryKey + "\\Settings", true);
            if (regKey != null)
            try
            {
                string[] subValues = regKey.GetValueNames();
                foreach (string name in subValues)
                {
                    // Each value is converted to int, and only exactly 1 sets a flag to true: 1
                    // gives true, while 0 or 2 gives false. A value that cannot be converted makes
                    // Convert throw out of Load.
                    if (CompareStrings(name, "DisableKeyboardHook")) disableKeyboardHook = Convert.ToInt32(regKey.GetValue(name)) == 1;
                    else if (CompareStrings(name, "DisableWndProcHook")) disableWndProcHook = Convert.ToInt32(regKey.GetValue(name)) == 1;
                    else if (CompareStrings(name, "DisableRetWndProcHook")) disableRetWndProcHook = Convert.ToInt32(regKey.GetValue(name)) == 1;
                    else if (CompareStrings(name, "StartIntResourceNET")) startIntResourceNET = Convert.ToInt32(regKey.GetValue(name)) == 1;
                    else if (CompareStrings(name, "DisableGetMessageHook")) disableGetMessageHook = Convert.ToInt32(regKey.GetValue(name)) == 1;
                }
            }
            finally
            {
                regKey.Close();
            }
        }

        private static bool CompareStrings(string str1, string str2) 
        {
            // Both names are trimmed and compared without regard to case under the invariant
            // culture, so " disablekeyboardhook" matches "DisableKeyboardHook".
            if (string.Compare(str1.Trim(), str2.Trim(), true, OBDELIXCultureInfo) == 0) return true; else return false;        
        }
    }
}
