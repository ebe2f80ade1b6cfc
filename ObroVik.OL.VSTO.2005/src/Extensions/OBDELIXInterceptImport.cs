/*
 * Redirects calls a process makes to one exported function by rewriting the import address table
 * of every loaded module that imports it: each slot holding the function's address gets the
 * handler's address instead. UnSetHook writes the original address back, SetHook the handler
 * again, and Update also patches modules loaded since the last call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ObroVik.Extensions
{
	internal class OBDELIXInterceptImport : IDisposable
	{
		private const uint PAGE_READWRITE = 0x04;

		private readonly string moduleName;
		private readonly Delegate handler;
		private readonly IntPtr original;
		private readonly IntPtr replacement;
		private readonly List<IntPtr> slots = new List<IntPtr>();

		internal OBDELIXInterceptImport(string ModuleName, string FunctionName, Delegate Handler)
		{
			moduleName = ModuleName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? ModuleName : ModuleName + ".dll";
			handler = Handler;
			original = WindowsAPI.GetProcAddress(WindowsAPI.LoadLibrary(moduleName), FunctionName);
			replacement = Marshal.GetFunctionPointerForDelegate(handler);
			Update();
		}

		/// <summary>Finds the slots of the function in all loaded modules and points them at the handler.</summary>
		internal void Update()
		{
			if (original == IntPtr.Zero) return;
			foreach (ProcessModule module in Process.GetCurrentProcess().Modules)
				FindSlots(module.BaseAddress);
			SetHook();
		}

		internal void SetHook()
		{
			foreach (IntPtr slot in slots)
				Write(slot, replacement);
		}

		internal void UnSetHook()
		{
			foreach (IntPtr slot in slots)
				Write(slot, original);
		}

		public void Dispose()
		{
			UnSetHook();
			slots.Clear();
		}

		private void FindSlots(IntPtr imageBase)
		{
			int nt = Marshal.ReadInt32(imageBase, 0x3C);
			bool pe32Plus = Marshal.ReadInt16(imageBase, nt + 24) == 0x20B;
			int importRva = Marshal.ReadInt32(imageBase, nt + (pe32Plus ? 144 : 128));
			if (importRva == 0) return;
			for (int descriptor = importRva; Marshal.ReadInt32(imageBase, descriptor + 12) != 0; descriptor += 20)
			{
				string name = Marshal.PtrToStringAnsi(new IntPtr(imageBase.ToInt64() + Marshal.ReadInt32(imageBase, descriptor + 12)));
				if (string.Compare(name, moduleName, StringComparison.OrdinalIgnoreCase) != 0) continue;
				for (long slot = imageBase.ToInt64() + Marshal.ReadInt32(imageBase, descriptor + 16); ; slot += IntPtr.Size)
				{
					IntPtr address = Marshal.ReadIntPtr(new IntPtr(slot));
					if (address == IntPtr.Zero) break;
					if ((address == original || address == replacement) && !slots.Contains(new IntPtr(slot)))
						slots.Add(new IntPtr(slot));
				}
			}
		}

		private static void Write(IntPtr slot, IntPtr value)
		{
			uint oldProtect;
			if (!WindowsAPI.VirtualProtect(slot, (UIntPtr)(uint)IntPtr.Size, PAGE_READWRITE, out oldProtect)) return;
			Marshal.WriteIntPtr(slot, value);
			WindowsAPI.VirtualProtect(slot, (UIntPtr)(uint)IntPtr.Size, oldProtect, out oldProtect);
		}
	}

	/// <summary>
	/// Intercepts the host's message loop (PeekMessageA/W) and offers each message it removes from
	/// the queue to the registered handlers, which may change it.
	/// </summary>
	internal class OBDELIXMainLoopIntercept : OBDELIXInterceptAPI
	{
		private readonly int hostVersion;
		private readonly List<ObdelixPeekMessageHandler> handlers = new List<ObdelixPeekMessageHandler>();

		internal OBDELIXMainLoopIntercept(int HostVersion)
		{
			hostVersion = HostVersion;
			ptrIntPeekMessageA = new PeekMessageHandler(IntPeekMessageA);
			ptrIntPeekMessageW = new PeekMessageHandler(IntPeekMessageW);
			objPeekMessageA = new OBDELIXInterceptImport("User32", "PeekMessageA", ptrIntPeekMessageA);
			objPeekMessageW = new OBDELIXInterceptImport("User32", "PeekMessageW", ptrIntPeekMessageW);
		}

		internal void RegisterMessageHandler(OBDELIXPeekMessageHandlerParam param)
		{
			if (param.handler != null && !handlers.Contains(param.handler))
				handlers.Add(param.handler);
		}

		internal void UnegisterMessageHandler(OBDELIXPeekMessageHandlerParam param)
		{
			handlers.Remove(param.handler);
		}

		protected override bool CallPeekMessage(out WindowsAPI.MSG lpMsg, System.Runtime.InteropServices.HandleRef hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg, bool unicode)
		{
			bool result = base.CallPeekMessage(out lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax, wRemoveMsg, unicode);
			if (result && (wRemoveMsg & WindowsAPI.PM_REMOVE) != 0)
				foreach (ObdelixPeekMessageHandler handler in handlers.ToArray())
					if (handler(ref lpMsg, hWnd.Handle, unicode))
						break;
			return result;
		}
	}

	/// <summary>
	/// Managed counterpart of the native explorer-region update: keeps the last position given
	/// for each region of an Outlook main window and moves the region window there.
	/// </summary>
	internal class OBDELIXIntOlIntercept : OBDELIXInterceptAPI
	{
		private readonly Dictionary<IntPtr, WindowsAPI.WINDOWPOS> regions = new Dictionary<IntPtr, WindowsAPI.WINDOWPOS>();

		internal void UpdateParam(IntPtr mainHandle, OBDELIXIntRegionType regionType, WindowsAPI.WINDOWPOS regionPos, IntPtr regionHandle)
		{
			regions[regionHandle] = regionPos;
			WindowsAPI.SetWindowPosAndRestoreStyle(regionHandle, IntPtr.Zero, regionPos.x, regionPos.y, regionPos.cx, regionPos.cy,
				WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE);
		}
	}

	/// <summary>
	/// Suppresses screen copies (BitBlt) between SetHook and UnSetHook, so creating a task pane
	/// does not flash it before it is placed.
	/// </summary>
	internal class ADXCTPIntercept : OBDELIXInterceptAPI
	{
		private bool active = false;

		internal void SetHook()
		{
			active = true;
			Update();
		}

		internal void UnSetHook()
		{
			active = false;
		}

		internal override bool CallBitBlt(IntPtr DestDC, int X, int Y, int Width, int Height, IntPtr SrcDC, int XSrc, int YSrc, int Rop)
		{
			return active || base.CallBitBlt(DestDC, X, Y, Width, Height, SrcDC, XSrc, YSrc, Rop);
		}
	}
}
