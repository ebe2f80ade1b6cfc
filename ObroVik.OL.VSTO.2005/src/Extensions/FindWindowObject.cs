/*
 * Finds one child window under a host window by walking the Win32 child chain with GetWindow and
 * testing each child's class name and caption, and in one variant its control ID and a caller
 * predicate. Find chooses one of the abstract per-version FindIn methods from the host version
 * passed to the constructor, with v2013 and v2016 sharing FindIn2013. Subclasses implement those
 * methods and can build them from the protected search helpers here. The host version is the only
 * state the class holds.
 */
using System;
using System.Collections.Generic;

namespace ObroVik.Extensions {
	internal abstract class FindWindowObject : IDisposable {
		public FindWindowObject(OBDELIXHostVersion hostVersion) {
			this.hostVersion = hostVersion;
		}
		/// <summary>
		/// Walks the direct children in z-order (GW_CHILD, then GW_HWNDNEXT). When detail is true
		/// it also recurses into children that did not match, so the first hit in depth-first order
		/// wins. A child that matches is never searched further down for another target.
		/// </summary>
		protected nint InternalFindChildWindow(nint HWNDParent,
			string WindowName, string WindowClass,
			string ExcludeChildWindowClass,
			bool detail,
			FindWindowCondition condition) {

			string ExcludeWindowClassValue = string.Empty;
			nint hWndFound = IntPtr.Zero;
			nint hWndBubble = IntPtr.Zero;
			string CurWindowClass = string.Empty;
			string CurText = string.Empty;

			for (nint hWndChild = WindowsAPI.GetWindow(HWNDParent, (uint)WindowsAPI.GWC.GW_CHILD); hWndChild != IntPtr.Zero; hWndChild = WindowsAPI.GetWindow(hWndChild, (uint)WindowsAPI.GWC.GW_HWNDNEXT)) {
				// A child that fails the visibility condition is skipped together with its whole
				// subtree. Only the three listed condition values let a child through; any other
				// value skips every child, and the method returns zero.
				if ((condition != FindWindowCondition.AnyVisibleState) &&
					((condition != FindWindowCondition.WindowMustVisible || !WindowsAPI.IsWindowVisible(hWndChild)) &&
					(condition != FindWindowCondition.WindowMustVisibleAndMorePixel || !IsWindowVisibleAndMorePixel(hWndChild)))) {
					continue;
				} ;

				// The caption is read only when a name filter is given; with WindowName empty,
				// cwName is true whatever CurText holds.
				if (WindowName != string.Empty) {
					CurText = WindowsAPI.GetWindowText(hWndChild);
				} ;
				CurWindowClass = WindowsAPI.GetClassName(hWndChild);

				// Both tests are culture-sensitive substring matches, and an empty filter matches
				// anything: WindowClass "Edit" accepts a child whose class is "RichEdit20W".
				bool cwClass = (CurWindowClass.IndexOf(WindowClass) >= 0) || (WindowClass == string.Empty);
				bool cwName = (CurText.IndexOf(WindowName) >= 0) || (WindowName == string.Empty);

				if (cwClass && cwName) {
					hWndFound = hWndChild;
					hWndBubble = hWndFound;

					// A candidate is filtered by its direct children, because the nested call
					// passes detail false and the same condition. "#Foo" accepts the candidate
					// only if some direct child's class contains "Foo"; "Foo" accepts it only if
					// none does.
					if (ExcludeChildWindowClass != string.Empty) {
						if (ExcludeChildWindowClass.IndexOf("#") == 0) {
							ExcludeWindowClassValue = ExcludeChildWindowClass;
							ExcludeWindowClassValue = ExcludeWindowClassValue.Remove(0, 1);
							if (InternalFindChildWindow(hWndChild, string.Empty, ExcludeWindowClassValue, string.Empty, false, condition) != IntPtr.Zero)
								break;
						} else {
							if (InternalFindChildWindow(hWndChild, string.Empty, ExcludeChildWindowClass, string.Empty, false, condition) == IntPtr.Zero)
								break;
						};
					} else {
						break;
					};
				} else {
					if (detail) {
						hWndFound = InternalFindChildWindow(hWndChild, WindowName, WindowClass, ExcludeChildWindowClass, true, condition);
						if (hWndFound != IntPtr.Zero) {
							hWndBubble = hWndFound;
							break;
						};
					};
				};
			};
			// hWndBubble keeps the last candidate that matched class and caption, even one the
			// exclusion test turned down, so that candidate is still returned when nothing is
			// accepted. A nonzero result from a subtree, accepted or not, also ends the loop.
			hWndFound = hWndBubble;
			return hWndFound;
		}
		/// <summary>
		/// Default predicate for the control-ID search; it accepts every handle.
		/// </summary>
		internal bool CheckWindowTrue(nint Handle) {
			return true;
		}
		protected nint InternalFindChildWindowWithControlID(nint HWNDParent,
			string WindowName, string WindowClass,
			string ExcludeChildWindowClass,
			bool detail,
			int ControlID) {

			return InternalFindChildWindowWithControlID(HWNDParent, WindowName, WindowClass, ExcludeChildWindowClass, detail, ControlID, new CustomCheckHandle(CheckWindowTrue));
		}
		/// <summary>
		/// Same walk as InternalFindChildWindow but with no visibility condition. It adds a
		/// control-ID test read through GWL_ID, where ControlID 0 matches any ID, and the caller's
		/// predicate. The nested calls, both the recursion and the exclusion test, use the default
		/// predicate and the same ControlID.
		/// </summary>
		protected nint InternalFindChildWindowWithControlID(nint HWNDParent,
			string WindowName, string WindowClass,
			string ExcludeChildWindowClass,
			bool detail,
			int ControlID,
			CustomCheckHandle CustomCheckHandleProc) {

			string ExcludeWindowClassValue = string.Empty;
			nint hWndFound = IntPtr.Zero;
			nint hWndBubble = IntPtr.Zero;
			string CurWindowClass = string.Empty;
			string CurText = string.Empty;

			for (nint hWndChild = WindowsAPI.GetWindow(HWNDParent, (uint)WindowsAPI.GWC.GW_CHILD); hWndChild != IntPtr.Zero; hWndChild = WindowsAPI.GetWindow(hWndChild, (uint)WindowsAPI.GWC.GW_HWNDNEXT)) {
				if (WindowName != string.Empty) {
					CurText = WindowsAPI.GetWindowText(hWndChild);
				};
				CurWindowClass = WindowsAPI.GetClassName(hWndChild);
				int CurControlID = (int)WindowsAPI.GetWindowLongCheckUnicode(hWndChild, WindowsAPI.GWL_ID);

				bool cwClass = (CurWindowClass.IndexOf(WindowClass) >= 0) || (WindowClass == string.Empty);
				bool cwName = (CurText.IndexOf(WindowName) >= 0) || (WindowName == string.Empty);
				bool cwID = (CurControlID == ControlID) || (ControlID == 0);

				if (cwClass && cwName && cwID && CustomCheckHandleProc(hWndChild)) {
					hWndFound = hWndChild;
					hWndBubble = hWndFound;

					if (ExcludeChildWindowClass != string.Empty) {
						if (ExcludeChildWindowClass.IndexOf("#") == 0) {
							ExcludeWindowClassValue = ExcludeChildWindowClass;
							ExcludeWindowClassValue = ExcludeWindowClassValue.Remove(0, 1);
							if (InternalFindChildWindowWithControlID(hWndChild, string.Empty, ExcludeWindowClassValue, string.Empty, false, ControlID) != IntPtr.Zero)
								break;
						} else {
							if (InternalFindChildWindowWithControlID(hWndChild, string.Empty, ExcludeChildWindowClass, string.Empty, false, ControlID) == IntPtr.Zero)
								break;
						};
					} else {
						// An invisible match is kept as a fallback while the loop goes on looking
						// for a visible one; if none turns up, the invisible match is returned.
						if (WindowsAPI.IsWindowVisible(hWndFound))
							break;
					};
				} else {
					if (detail) {
						hWndFound = InternalFindChildWindowWithControlID(hWndChild, WindowName, WindowClass, ExcludeChildWindowClass, true, ControlID);
						if (hWndFound != IntPtr.Zero) {
							// A nested result that fails the caller's predicate is dropped and the
							// earlier fallback stays. One that passes but is hidden becomes the
							// new fallback.
							if (CustomCheckHandleProc(hWndFound)) {
								hWndBubble = hWndFound;
								if (WindowsAPI.IsWindowVisible(hWndFound))
									break;
							};
						};
					};
				};
			};
			hWndFound = hWndBubble;
			return hWndFound;
		}

		protected bool IsWindowVisibleAndMorePixel(nint WindowHandle) {
			WindowsAPI.RECT Rect = new WindowsAPI.RECT();
			WindowsAPI.GetWindowRect(WindowHandle, out Rect);
			// Width and height must each exceed one pixel, so a visible 1 by 200 window counts as
			// not shown.
			bool isMoreOne = ((Rect.Right - Rect.Left) > 1 && (Rect.Bottom - Rect.Top) > 1) ? true : false;
			bool retVal = WindowsAPI.IsWindowVisible(WindowHandle) ? (isMoreOne ? true : false) : false;
			return retVal;
		}
		protected bool MustVisible(FindWindowCondition condition) {
			return ((condition & FindWindowCondition.WindowMustVisible) == FindWindowCondition.WindowMustVisible);
		}
		/// <summary>
		/// Maps the flag to WindowMustVisible or AnyVisibleState; the size test of
		/// WindowMustVisibleAndMorePixel is never selected here.
		/// </summary>
		protected nint FindChildWindowV(nint HWNDParent,
			string WindowName, string WindowClass,
			string ExcludeChildWindowClass,
			bool detail,
			bool findVisibleWindow) {
			if (findVisibleWindow) {
				return InternalFindChildWindow(HWNDParent, WindowName, WindowClass, ExcludeChildWindowClass, detail, FindWindowCondition.WindowMustVisible);
			}
			else {
				return InternalFindChildWindow(HWNDParent, WindowName, WindowClass, ExcludeChildWindowClass, detail, FindWindowCondition.AnyVisibleState);
			}
		}
		public virtual nint Find(nint HostHandle) {
			return Find(HostHandle, FindWindowCondition.AnyVisibleState);
		}
		protected abstract nint FindIn2000(nint HostHandle, FindWindowCondition condition);
		protected abstract nint FindIn2002(nint HostHandle, FindWindowCondition condition);
		protected abstract nint FindIn2003(nint HostHandle, FindWindowCondition condition);
		protected abstract nint FindIn2007(nint HostHandle, FindWindowCondition condition);
		protected abstract nint FindIn2010(nint HostHandle, FindWindowCondition condition);
		protected abstract nint FindIn2013(nint HostHandle, FindWindowCondition condition);
		
		/// <summary>
		/// Any version outside the listed cases, vUnknown included, throws.
		/// </summary>
		public virtual nint Find(nint HostHandle, FindWindowCondition condition) {
			switch (hostVersion) {
				case OBDELIXHostVersion.v2000:
					return FindIn2000(HostHandle, condition);
				case OBDELIXHostVersion.v2002:
					return FindIn2002(HostHandle, condition);
				case OBDELIXHostVersion.v2003:
					return FindIn2003(HostHandle, condition);
				case OBDELIXHostVersion.v2007:
					return FindIn2007(HostHandle, condition);
				case OBDELIXHostVersion.v2010:
					return FindIn2010(HostHandle, condition);
				case OBDELIXHostVersion.v2013:
				case OBDELIXHostVersion.v2016:
					return FindIn2013(HostHandle, condition);
				default:
					throw new Exception("FindWindowObject.Find Unknown Host Version.");
			};
		}
		private OBDELIXHostVersion hostVersion = OBDELIXHostVersion.vUnknown;
		public virtual void Dispose() {
		}
	}
}
