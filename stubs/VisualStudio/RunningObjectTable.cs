// Stand-in for the Windows running object table (ole32's GetRunningObjectTable and item monikers), which Mono lacks.
// Visual Studio registers its DTE there under "!VisualStudio.DTE.<version>:<process id>" and the ObroVik designers
// look it up by that name; off Windows they take the table from the AppDomain data "IRunningObjectTable", where
// RegisterDte puts this one. Members that nothing calls throw NotImplementedException (NotUsed.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

namespace VisualStudio
{
    public sealed partial class RunningObjectTable : IRunningObjectTable
    {
        private readonly Dictionary<int, KeyValuePair<string, object>> entries = new Dictionary<int, KeyValuePair<string, object>>();
        private int lastCookie;

        /// <summary>The process's table, put in the AppDomain the first time.</summary>
        public static RunningObjectTable Current
        {
            get
            {
                RunningObjectTable table = AppDomain.CurrentDomain.GetData("IRunningObjectTable") as RunningObjectTable;
                if (table == null)
                    AppDomain.CurrentDomain.SetData("IRunningObjectTable", table = new RunningObjectTable());
                return table;
            }
        }

        /// <summary>Registers the DTE as a running Visual Studio of this process does; returns the cookie for Revoke.</summary>
        public static int RegisterDte(Dte dte)
        {
            return Current.Register(0, dte, new ItemMoniker("!VisualStudio.DTE." + dte.Version + ":" + System.Diagnostics.Process.GetCurrentProcess().Id));
        }

        public int Register(int grfFlags, object punkObject, IMoniker pmkObjectName)
        {
            string name;
            pmkObjectName.GetDisplayName(null, null, out name);
            entries.Add(++lastCookie, new KeyValuePair<string, object>(name, punkObject));
            return lastCookie;
        }

        public void Revoke(int dwRegister)
        {
            entries.Remove(dwRegister);
        }

        public int IsRunning(IMoniker pmkObjectName)
        {
            object o;
            return GetObject(pmkObjectName, out o);
        }

        /// <summary>S_OK with the object registered under the moniker's name, else MK_E_UNAVAILABLE.</summary>
        public int GetObject(IMoniker pmkObjectName, out object ppunkObject)
        {
            string name;
            pmkObjectName.GetDisplayName(null, null, out name);
            KeyValuePair<string, object> entry = entries.Values.FirstOrDefault(e => e.Key == name);
            ppunkObject = entry.Value;
            return entry.Key == null ? unchecked((int)0x800401E3) : 0;
        }

        public void EnumRunning(out IEnumMoniker ppenumMoniker)
        {
            ppenumMoniker = new EnumMoniker(entries.Values.Select(e => (IMoniker)new ItemMoniker(e.Key)).ToArray(), 0);
        }
    }

    /// <summary>A moniker known by its display name.</summary>
    public sealed partial class ItemMoniker : IMoniker
    {
        private readonly string name;

        public ItemMoniker(string name) { this.name = name; }

        public void GetDisplayName(IBindCtx pbc, IMoniker pmkToLeft, out string ppszDisplayName)
        {
            ppszDisplayName = name;
        }
    }

    internal sealed partial class EnumMoniker : IEnumMoniker
    {
        private readonly IMoniker[] monikers;
        private int next;

        internal EnumMoniker(IMoniker[] monikers, int next) { this.monikers = monikers; this.next = next; }

        /// <summary>S_OK when all celt monikers were fetched, else S_FALSE.</summary>
        public int Next(int celt, IMoniker[] rgelt, IntPtr pceltFetched)
        {
            int fetched = 0;
            for (; fetched < celt && next < monikers.Length; fetched++)
                rgelt[fetched] = monikers[next++];
            if (pceltFetched != IntPtr.Zero)
                System.Runtime.InteropServices.Marshal.WriteInt32(pceltFetched, fetched);
            return fetched == celt ? 0 : 1;
        }

        public void Reset() { next = 0; }

        public int Skip(int celt)
        {
            next = Math.Min(next + celt, monikers.Length);
            return next < monikers.Length ? 0 : 1;
        }

        public void Clone(out IEnumMoniker ppenum) { ppenum = new EnumMoniker(monikers, next); }
    }
}
