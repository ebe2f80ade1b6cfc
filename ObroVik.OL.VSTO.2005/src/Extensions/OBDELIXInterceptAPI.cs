/*
 * Routes calls to BitBlt into a managed handler through an OBDELIXInterceptImport, and holds
 * fields for PeekMessage, TranslateMessage and DispatchMessage imports that Dispose unhooks when
 * they are set. Each Int* method is a hook target and forwards to a virtual Call* method, which by
 * default calls the real API, so overriding Call* changes what happens to the intercepted call.
 * The delegate fields keep each hook delegate reachable from this object while it is installed.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.Extensions
{
	internal class OBDELIXInterceptAPI
	{
		private delegate bool BitBltHandler(IntPtr DestDC, int X, int Y, int Width, int Height, IntPtr SrcDC, int XSrc, int YSrc, int Rop);
		private Delegate ptrIntBitBlt = null;
		private OBDELIXInterceptImport objBitBlt = null;

		protected delegate bool PeekMessageHandler(out WindowsAPI.MSG lpMsg, HandleRef hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);
		protected Delegate ptrIntPeekMessageA = null;
		protected Delegate ptrIntPeekMessageW = null;
		protected OBDELIXInterceptImport objPeekMessageA = null;
		protected OBDELIXInterceptImport objPeekMessageW = null;

		protected delegate bool TranslateMessageHandler(ref WindowsAPI.MSG lpMsg);
		protected Delegate ptrIntTranslateMessage = null;
		protected OBDELIXInterceptImport objTranslateMessage = null;

		protected delegate IntPtr DispatchMessageHandler(ref WindowsAPI.MSG lpMsg);
		protected Delegate ptrIntDispatchMessage = null;
		protected OBDELIXInterceptImport objDispatchMessage = null;

		internal OBDELIXInterceptAPI()
		{
			ptrIntBitBlt = new BitBltHandler(IntBitBlt);

			objBitBlt = new OBDELIXInterceptImport("Gdi32", "BitBlt", ptrIntBitBlt);
		}

		/// <summary>
		/// The BitBlt import is disposed, while the message imports are only unhooked. All
		/// references are cleared afterward, so a second call does nothing.
		/// </summary>
		internal virtual void Dispose()
		{
			if (objBitBlt != null)
			{
				objBitBlt.Dispose();
				objBitBlt = null;
			}

			if (objDispatchMessage != null)
				objDispatchMessage.UnSetHook();
			if (objTranslateMessage != null)
				objTranslateMessage.UnSetHook();
			if (objPeekMessageA != null)
				objPeekMessageA.UnSetHook();
			if (objPeekMessageW != null)
				objPeekMessageW.UnSetHook();
			objDispatchMessage = null;
			objTranslateMessage = null;
			objPeekMessageA = null;
			objPeekMessageW = null;
		}

		/// <summary>
		/// Does nothing after Dispose has cleared the BitBlt import.
		/// </summary>
		internal void Update()
		{
			if (objBitBlt != null)
				objBitBlt.Update();
		}

		/// <summary>
		/// Removes the hook around the real call so that the BitBlt inside CallBitBlt reaches the
		/// original function instead of re-entering this handler, then reinstalls the hook.
		/// </summary>
		private bool IntBitBlt(IntPtr DestDC, int X, int Y, int Width, int Height, IntPtr SrcDC, int XSrc, int YSrc, int Rop)
		{
			bool retVal = false;
			objBitBlt.UnSetHook();
			retVal = CallBitBlt(DestDC, X, Y, Width, Height, SrcDC, XSrc, YSrc, Rop);
			objBitBlt.SetHook();
			return retVal;
		}

		internal virtual bool CallBitBlt(IntPtr DestDC, int X, int Y, int Width, int Height, IntPtr SrcDC, int XSrc, int YSrc, int Rop)
		{
			bool retVal = WindowsAPI.BitBlt(DestDC, X, Y, Width, Height, SrcDC, XSrc, YSrc, Rop);
			return retVal;
		}

		protected bool IntPeekMessageA(out WindowsAPI.MSG lpMsg, HandleRef hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg)
		{
			bool retVal = CallPeekMessage(out lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax, wRemoveMsg, false);
			return retVal;
		}

		protected bool IntPeekMessageW(out WindowsAPI.MSG lpMsg, HandleRef hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg)
		{
			bool retVal = CallPeekMessage(out lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax, wRemoveMsg, true);
			return retVal;
		}

		/// <summary>
		/// unicode selects the W or A entry point, matching the hook that received the call.
		/// </summary>
		protected virtual bool CallPeekMessage(out WindowsAPI.MSG lpMsg, HandleRef hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg, bool unicode)
		{
			if (unicode)
				return WindowsAPI.PeekMessageW(out lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax, wRemoveMsg);
			else
				return WindowsAPI.PeekMessageA(out lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax, wRemoveMsg);
		}

		protected bool IntTranslateMessage(ref WindowsAPI.MSG lpMsg)
		{
			bool retVal = CallTranslateMessage(ref lpMsg);
			return retVal;
		}

		internal virtual bool CallTranslateMessage(ref WindowsAPI.MSG lpMsg)
		{
			return WindowsAPI.TranslateMessage(ref lpMsg);
		}

		protected IntPtr IntDispatchMessage(ref WindowsAPI.MSG lpMsg)
		{
			IntPtr retVal = CallDispatchMessage(ref lpMsg);
			return retVal;
		}

		/// <summary>
		/// The default dispatches through the wide-character entry point whichever peek variant
		/// fetched the message.
		/// </summary>
		internal virtual IntPtr CallDispatchMessage(ref WindowsAPI.MSG lpMsg)
		{
			return WindowsAPI.DispatchMessageW(ref lpMsg);
		}
	}
}
