/*
 * Loads a native helper library and exposes its entry points, falling back to managed code when
 * the library is absent. The constructor locates or extracts the library and binds five exports to
 * delegates. Each Do* method calls the native export when it is bound and otherwise takes the
 * managed ADXCTPItems, OBDELIXMainLoopIntercept or OBDELIXIntOlIntercept path. An instance can be
 * published in the COM running object table so GetInstance can find it, created in a separate
 * AppDomain by LoadAssembly, and kept alive through ISponsor renewal; Dispose undoes what the
 * constructor and Register set up.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Runtime.Remoting;

namespace ObroVik.Extensions
{
	[ToolboxItem(false)]
	[ComVisible(true)]
	public class OBDELIXIntResource: Component, System.Runtime.Remoting.Lifetime.ISponsor
	{
		/// <summary>
		/// GetInstance matches running-table entries whose display name ends with this text,
		/// ignoring case.
		/// </summary>
		private const string monikerName = "ipc://OBDELIXIterceptRemoteClass";

		/// <summary>
		/// Passed to the running object table's Register so the table holds a strong reference to
		/// the object.
		/// </summary>
		private const int ROTFLAGS_REGISTRATIONKEEPSALIVE = 0x1;

		/// <summary>
		/// Set once LoadLibrary has been attempted, so Dispose frees only a module this instance
		/// loaded.
		/// </summary>
		private bool needFree = false;
		/// <summary>
		/// Number of Register calls not yet matched by an Unregister call.
		/// </summary>
		private int counter = 0;
		/// <summary>
		/// Running-object-table cookie from Register; 0 means not registered, and Dispose checks
		/// for 0 before revoking.
		/// </summary>
		private int objectId = 0;

		private string moduleName = string.Empty;
		private IntPtr IntModule = System.IntPtr.Zero;

		/// <summary>
		/// Bound in the constructor from the helper library's exports; each delegate stays null
		/// when the library is not loaded, which sends the Do* methods down their managed fallback.
		/// </summary>
		internal IntUpdateOLExplorerParamProc IntUpdateExplorerParam = null;

		internal IntAddCTPProc IntAddCTP = null;
		internal IntUpdateCTPProc IntUpdateCTP = null;
		internal IntDeleteCTPProc IntDeleteCTP = null;
		internal IntAdvancedCommandProc IntAdvancedCommand = null;

		/// <summary>
		/// The same kernel32 GetProcAddress import is declared five times, each marshalling the
		/// returned function pointer as a different delegate type.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
		[return : MarshalAs(UnmanagedType.FunctionPtr)]
		internal static extern IntUpdateOLExplorerParamProc GetUpdateProcAddress(IntPtr hModule, string procName);

		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
		[return : MarshalAs(UnmanagedType.FunctionPtr)]
		internal static extern IntAddCTPProc GetAddCTPAddress(IntPtr hModule, string procName);

		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
		[return : MarshalAs(UnmanagedType.FunctionPtr)]
		internal static extern IntDeleteCTPProc GetDeleteCTPAddress(IntPtr hModule, string procName);

		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
		[return : MarshalAs(UnmanagedType.FunctionPtr)]
		internal static extern IntAdvancedCommandProc GetAdvancedCommandAddress(IntPtr hModule, string procName);

		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
		[return : MarshalAs(UnmanagedType.FunctionPtr)]
		internal static extern IntUpdateCTPProc GetUpdateCTPAddress(IntPtr hModule, string procName);

		/// <summary>
		/// Lease renewal length, in seconds, that Renewal returns while the object is not disposed.
		/// </summary>
		internal const int LifeTimeSecound = 300;

		/// <summary>
		/// An atom named by Utils.StartIntResourceNETAtomName is consumed here: if present, it sets
		/// the registry flag and is then deleted, so only the first instance after the atom was
		/// added sees it. When the flag is set, nothing is loaded and all native delegates stay
		/// null.
		/// </summary>
		public OBDELIXIntResource() : base()
		{
			ushort startIntResourceNET = WindowsAPI.FindAtom(Utils.StartIntResourceNETAtomName);
			if (startIntResourceNET > 0)
			{
				RegistrySettings.StartIntResourceNET = true;
				WindowsAPI.DeleteAtom(startIntResourceNET);
			}

			if (!RegistrySettings.StartIntResourceNET)
			{
				needFree = false;

				Assembly mAssembly = Assembly.GetExecutingAssembly();
				// Search order: a module of that name already loaded in the process, then the
				// assembly's directory, then a copy extracted to the temp folder.
				IntPtr handle = WindowsAPI.GetModuleHandle(Utils.ObdelixResourceLib);
				if (handle != IntPtr.Zero)
					moduleName = WindowsAPI.GetModuleFileName(handle);
				else
				{
					Uri u = new Uri(mAssembly.CodeBase);
					moduleName = Path.GetDirectoryName(u.LocalPath) + Path.DirectorySeparatorChar + Utils.ObdelixResourceLib;
				}

				if (!File.Exists(moduleName))
				{
					// A leftover temp copy is deleted first so the extraction below writes the
					// embedded resource again; if the delete fails, the existing file is kept and
					// loaded.
					moduleName = WindowsAPI.GetTempPath() + Utils.ObdelixResourceLib;
					if (File.Exists(moduleName))
					{
						try
						{
							File.Delete(moduleName);
						}
						catch { }
					}

					if (!File.Exists(moduleName))
					{
						// The resource name is the resource path and the library name joined by a
						// dot; if the resource is missing, no file is written and the LoadLibrary
						// call below returns zero.
						Stream stream = mAssembly.GetManifestResourceStream(Utils.GetResourcePath() + "." + Utils.ObdelixResourceLib);
						if (stream != null)
						{
							FileStream fileStr = File.Open(moduleName, FileMode.Create);
							byte[] buffer = new byte[1024];
							int bytes = 0;

							stream.Seek(0, SeekOrigin.Begin);
							while (stream.Position < stream.Length)
							{
								// Copies until the stream position reaches its length, writing
								// exactly as many bytes as each Read returned.
								bytes = stream.Read(buffer, 0, 10);
								fileStr.Write(buffer, 0, bytes);
							}
							fileStr.Close();
							stream.Close();
						}
					}
				}

				IntModule = WindowsAPI.LoadLibrary(moduleName);
				// Set even when LoadLibrary returns zero; Dispose also checks IntModule before
				// freeing.
				needFree = true;

				if (IntModule != IntPtr.Zero)
				{
					// GetProcAddress looks up these export names in ANSI, and they must match the
					// helper library's exports exactly.
					IntUpdateExplorerParam = GetUpdateProcAddress(IntModule, "UpdateOLExplorerParam");
					IntAddCTP = GetAddCTPAddress(IntModule, "AddCTP");
					IntDeleteCTP = GetDeleteCTPAddress(IntModule, "DeleteCTP");
					IntUpdateCTP = GetUpdateCTPAddress(IntModule, "UpdateCTP");
					IntAdvancedCommand = GetAdvancedCommandAddress(IntModule, "AdvancedCommand");
				}
			}
		}

		private void RegisterCTPControl()
		{
		}

		private void UnRegisterCTPControl()
		{
			Registry.CurrentUser.DeleteSubKeyTree(Utils.ServiceCTPPath);
		}

		private bool disposed = false;

		private OBDELIXIntOlIntercept olIntercept = null;
		private OBDELIXMainLoopIntercept mainLoopIntercept = null;
		private ADXCTPItems obdelixCTPItems = null;

		/// <summary>
		/// The disposed flag makes the cleanup run only once, while base.Dispose runs on every
		/// call. The order is: revoke the running-table entry, free the native library, delete its
		/// temp copy, then dispose the intercept objects. The file is deleted only after
		/// FreeLibrary, so it is no longer mapped by the process.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				disposed = true;

				if (objectId != 0)
				{
					IRunningObjectTable rot = null;
					int hResult = WindowsAPI.GetRunningObjectTable(0, out rot);
					if (hResult == 0)
						rot.Revoke(objectId);
				}

				if (needFree && IntModule != IntPtr.Zero)
				{
					WindowsAPI.FreeLibrary(IntModule);
					IntModule = IntPtr.Zero;

					// A failed delete is ignored.
					string fileDelete = WindowsAPI.GetTempPath() + Utils.ObdelixResourceLib;
					if (File.Exists(fileDelete))
					{
						try
						{
							File.Delete(fileDelete);
						}
						catch { }
					}
				}

				if (olIntercept != null)
				{
					olIntercept.Dispose();
					olIntercept = null;
				}

				if (mainLoopIntercept != null)
				{
					mainLoopIntercept.Dispose();
					mainLoopIntercept = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Keeps remoting leases renewed in 300-second steps until disposal, then returns zero so
		/// the lease is not extended.
		/// </summary>
		public TimeSpan Renewal(System.Runtime.Remoting.Lifetime.ILease lease)
		{
			if (!disposed)
				return TimeSpan.FromSeconds(LifeTimeSecound);
			else
				return TimeSpan.Zero;
		}

		/// <summary>
		/// Walks every running-table entry, creating a fresh bind context for each display-name
		/// lookup and skipping entries whose name cannot be read. Returns the first match cast to
		/// this type, or null when nothing matches or the matching object is of another type.
		/// </summary>
		public static OBDELIXIntResource GetInstance()
		{
			object obj;
			string name;
			OBDELIXIntResource retVal = null;
			IntPtr pceltFetched = IntPtr.Zero;
			// Get the Bind Context.
			IBindCtx pBindCtx = null;
			IEnumMoniker enumMonker = null;
			IRunningObjectTable rot = null;
			IMoniker[] monikers = new IMoniker[1];

			WindowsAPI.GetRunningObjectTable(0, out rot);
			rot.EnumRunning(out enumMonker);
			enumMonker.Reset();
			// Next returns 0 (S_OK) only while it fetched the one moniker requested.
			while (enumMonker.Next(1, monikers, pceltFetched) == 0)
			{
				WindowsAPI.CreateBindCtx(0, out pBindCtx);
				try
				{
					monikers[0].GetDisplayName(pBindCtx, null, out name);
				}
				catch (Exception)
				{
					continue;
				}
				if (name.EndsWith(monikerName, true, CultureInfo.InvariantCulture))
				{
					rot.GetObject(monikers[0], out obj);
					retVal = obj as OBDELIXIntResource;
					break;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Each call increments the use count, but only a call made while no cookie is held
		/// registers in the running table. Errors are returned wrapped rather than thrown, and null
		/// means success.
		/// </summary>
		public Exception Register()
		{
			try
			{
				counter++;

				if (objectId == 0)
				{
					IMoniker comMoniker = null;
					int hResult = WindowsAPI.CreateItemMoniker("!", monikerName, out comMoniker);
					if (hResult == 0)
					{
						IRunningObjectTable rot = null;
						hResult = WindowsAPI.GetRunningObjectTable(0, out rot);
						if (hResult == 0)
						{
							// The cookie is kept so Dispose can revoke this entry.
							int res = rot.Register(ROTFLAGS_REGISTRATIONKEEPSALIVE, this, comMoniker);
							this.objectId = res;
						}
					}
				}
			}
			catch (Exception ex)
			{
				return new Exception(ex.Message, ex);
			}

			return null;
		}

		/// <summary>
		/// Disposes when the count falls to 0; for example, two Register calls need two Unregister
		/// calls before disposal.
		/// </summary>
		public void Unregister()
		{
			if (--this.counter == 0)
				base.Dispose();
		}

		/// <summary>
		/// Creates a new AppDomain with unrestricted permissions, based in this assembly's
		/// directory, and creates an instance of this class inside it, returning the proxy. The
		/// current domain's AssemblyResolve handler is attached only during creation so that failed
		/// lookups resolve to this assembly. The finally block detaches it even when creation
		/// throws.
		/// </summary>
		public static OBDELIXIntResource LoadAssembly(out AppDomain newDomain)
		{
			OBDELIXIntResource retVal = null;
			AppDomain domain = null;

			string friendlyName = "OBDELIXExtentions";

			try
			{
				Assembly assembly = Assembly.GetAssembly(typeof(OBDELIXIntResource));
				AppDomainSetup setup = new AppDomainSetup();
				setup.ApplicationBase = Path.GetDirectoryName(assembly.Location);

				domain = AppDomain.CurrentDomain;
				domain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveEventHandler);

				System.Security.PermissionSet permissions = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.Unrestricted);

				newDomain = AppDomain.CreateDomain(friendlyName, null, setup, permissions, null);
				if (newDomain == null)
					throw new ApplicationException("Unable to create AppDomain for the RemoteClass Output.");

				retVal = newDomain.CreateInstanceFromAndUnwrap(assembly.Location, typeof(OBDELIXIntResource).FullName) as OBDELIXIntResource;
				if (retVal == null)
					throw new ApplicationException("Unable to create proxy for the RemoteClass class.");
			}
			finally
			{
				if (domain != null)
					domain.AssemblyResolve -= new ResolveEventHandler(AssemblyResolveEventHandler);
			}
			return retVal;
		}

		/// <summary>
		/// Returns this class's assembly for every request, whatever name is asked for.
		/// </summary>
		public static System.Reflection.Assembly AssemblyResolveEventHandler(object sender, ResolveEventArgs args)
		{
			System.Reflection.Assembly currentAssembly = typeof(OBDELIXIntResource).Assembly;
			return currentAssembly;
		}

		/// <summary>
		/// The managed fallback creates the item list lazily and casts position to
		/// ObdelixDockPosition.
		/// </summary>
		internal int DoDeleteCTP(int position, object CTPParentWindow)
		{
			if (IntDeleteCTP != null)
				return IntDeleteCTP(position, CTPParentWindow);
			else
			{
				if (obdelixCTPItems == null)
					obdelixCTPItems = new ADXCTPItems();
				return obdelixCTPItems.DeleteCTP((ObdelixDockPosition)position, CTPParentWindow);
			}
		}

		/// <summary>
		/// pCTPParam points to an unmanaged ADXCTPParams. The native export receives the pointer
		/// itself, while the fallback first copies it into a managed structure.
		/// </summary>
		internal int DoAddCTP(object CTPFactory, object CTPParentWindow, IntPtr pCTPParam)
		{
			if (IntAddCTP != null)
			{
				int retVal = IntAddCTP(CTPFactory, CTPParentWindow, pCTPParam);
				return retVal;
			}
			else
			{
				if (obdelixCTPItems == null)
					obdelixCTPItems = new ADXCTPItems();

				ADXCTPParams aCTPParams = (ADXCTPParams)Marshal.PtrToStructure(pCTPParam, typeof(ADXCTPParams));
				return obdelixCTPItems.AddCTP(CTPFactory, CTPParentWindow, aCTPParams);
			}
		}

		/// <summary>
		/// Without the native export, and before any add has created the list, returns 1 without
		/// reading pCTPParam.
		/// </summary>
		internal int DoUpdateCTP(object CTPParentWindow, IntPtr pCTPParam)
		{
			if (IntUpdateCTP != null)
			{
				return IntUpdateCTP(CTPParentWindow, pCTPParam);
			}
			else
			{
				if (obdelixCTPItems != null)
				{
					ADXCTPParams aCTPParams = (ADXCTPParams)Marshal.PtrToStructure(pCTPParam, typeof(ADXCTPParams));
					return obdelixCTPItems.UpdateCTP(CTPParentWindow, aCTPParams);
				}
				else
					return 1;
			}
		}

		/// <summary>
		/// The fallback reads pcParam as OBDELIXPeekMessageHandlerParam for both commands.
		/// Registering creates the main-loop intercept only once and only for
		/// OBDELIXHostType.Excel; for other host types nothing is created. The fallback path always
		/// returns 0.
		/// </summary>
		internal int DoAdvancedCommand(OBDELIXAdvCommand cfunc, IntPtr pcParam)
		{
			if (IntAdvancedCommand != null)
				return IntAdvancedCommand((uint)cfunc, pcParam);
			else
			{
				OBDELIXPeekMessageHandlerParam param = (OBDELIXPeekMessageHandlerParam)Marshal.PtrToStructure(pcParam, typeof(OBDELIXPeekMessageHandlerParam));
				switch (cfunc)
				{
					case OBDELIXAdvCommand.RegisterMainLoopHandler:
						if (mainLoopIntercept == null)
						{
							switch ((OBDELIXHostType)param.hostType)
							{
								case OBDELIXHostType.Excel:
									mainLoopIntercept = new OBDELIXMainLoopIntercept(param.hostVersion);
									break;
								case OBDELIXHostType.Outlook:
									break;
							}

							if (mainLoopIntercept != null)
								mainLoopIntercept.RegisterMessageHandler(param);
						}
						break;

					case OBDELIXAdvCommand.UnregisterMainLoopHandler:
						if (mainLoopIntercept != null)
							mainLoopIntercept.UnegisterMessageHandler(param);
						break;
				}
			}
			return 0;
		}

		internal void DoUpdateOLExplorerParam(IntPtr ARegionHandle, IntPtr ARegionPosPtr)
		{
			WindowsAPI.WINDOWPOS ARegionPos = (WindowsAPI.WINDOWPOS)Marshal.PtrToStructure(ARegionPosPtr, typeof(WindowsAPI.WINDOWPOS));
			IntPtr checkHandle = ARegionHandle;
			int style = 0;

			if (IntUpdateExplorerParam != null)
			{
				IntUpdateExplorerParam(checkHandle, ARegionPos);
				return;
			}

			OBDELIXIntRegionType regionType = OBDELIXIntRegionType.Unknown;
			string RegionPath = Utils.GetWindowPath(IntPtr.Zero, checkHandle);
			if (RegionPath == "rctrl_renwnd32\\SUPERGRID")
			{
				style = (int)WindowsAPI.GetWindowLongCheckUnicode(checkHandle, WindowsAPI.GWL_ID);
				if (style == 4704)
					regionType = OBDELIXIntRegionType.Supergrid;
				else
				if (style == 4709)
					regionType = OBDELIXIntRegionType.TodoBar;
			}
			else
			if (RegionPath == "rctrl_renwnd32\\NetUINativeHWNDHost")
			{
				if ((int)WindowsAPI.GetWindowLongCheckUnicode(checkHandle, WindowsAPI.GWL_ID) == 103)
					regionType = OBDELIXIntRegionType.NavigationPane;
			}
			else
			if (RegionPath == "rctrl_renwnd32\\rctrl_renwnd32")
			{
				if ((int)WindowsAPI.GetWindowLongCheckUnicode(checkHandle, WindowsAPI.GWL_ID) == 109)
					regionType = OBDELIXIntRegionType.TaskView;
			}
			else
			if (RegionPath == "rctrl_renwnd32\\rctrl_renwnd32\\AfxWndW")
			{
				regionType = OBDELIXIntRegionType.ReadingPane;
			}
			else
			if (RegionPath == "rctrl_renwnd32\\AfxWndW")
			{
				if ((int)WindowsAPI.GetWindowLongCheckUnicode(checkHandle, WindowsAPI.GWL_ID) == 109)
				{
					if (Utils.FindAnyChildWindow(checkHandle, "", "AfxWndW", false) != IntPtr.Zero)
						regionType = OBDELIXIntRegionType.TodoBar;
					else
					if (Utils.FindAnyChildWindow(checkHandle, "", "SysListView32", false) != IntPtr.Zero)
						regionType = OBDELIXIntRegionType.Notes;
					else
					if (Utils.FindAnyChildWindow(checkHandle, "", "NUIScrollbar", false) != IntPtr.Zero)
						regionType = OBDELIXIntRegionType.Journal;
				}
			}
			else
			if (RegionPath == "rctrl_renwnd32\\Shell Embedding")
			{
				regionType = OBDELIXIntRegionType.WebView;
			}

			// Created on the first fallback call even when the window is not classified.
			if (olIntercept == null)
				olIntercept = new OBDELIXIntOlIntercept();

			if (regionType != OBDELIXIntRegionType.Unknown)
			{
				// Climbs parents until it reaches the desktop or a null parent, so handle ends as
				// the top-level window; a window with no parent leaves handle zero and the update
				// is dropped.
				IntPtr handle = IntPtr.Zero;
				IntPtr hwnd = WindowsAPI.GetParent(checkHandle);
				while (hwnd != WindowsAPI.GetDesktopWindow() && hwnd != IntPtr.Zero)
				{
					handle = hwnd;
					hwnd = WindowsAPI.GetParent(handle);
				}
				if (handle != IntPtr.Zero)
					olIntercept.UpdateParam(handle, regionType, ARegionPos, checkHandle);
			}
			return;
		}
	}
}
