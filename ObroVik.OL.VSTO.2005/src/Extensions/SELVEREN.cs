/*
 * Hooks for a host whose type is set to Outlook: SELVERENHook creates keyboard, call-window and
 * get-message hooks, each unless the registry disables it, and no return hook. The message hook
 * hands every message first to registered watch objects, filtered by message and window, and drops
 * each one once it asks to stop. It then reports reading-pane show and hide to a receiver window
 * found by caption. Position changes and redraw toggles go back to SELVERENHook, which updates
 * explorer parameters or reattaches a scroll-window wrapper by host version and current view.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections;

namespace ObroVik.Extensions
{
	#region SELVERENHook
	internal class SELVERENHook: OBDELIXCustomHostHook
	{
		private const int ViewModePeople = 138;
		private const int SubclassExistsResult = 77;

		private ObdelixAppScrollWindow obdelixAppScrollWindow = null;
		/// <summary>
		/// Created on first use and disposed with the hook; in this code only UpdateOLScrollBar
		/// uses it.
		/// </summary>
		internal ObdelixAppScrollWindow AppScrollWindow 
		{ 
			get 
			{
				if (obdelixAppScrollWindow == null)
					obdelixAppScrollWindow = new ObdelixAppScrollWindow();
				return obdelixAppScrollWindow;
			}
		}

		private int currentView = 0;
		/// <summary>
		/// Compared against ViewModePeople (138) when deciding whether explorer parameters are
		/// updated on v2013 and later.
		/// </summary>
		internal int CurrentView 
		{ 
			get 
			{
				return currentView;
			}
			set 
			{
				currentView = value;
			}
		}
                
		public SELVERENHook(int AHostVersion): base()
		{
			hostVersion = (OBDELIXHostVersion) AHostVersion;
			hostType = OBDELIXHostType.Outlook;
			if (!RegistrySettings.DisableKeyboardHook)
				keyboardHook = new SELVERENKeyboardHook(this);
			if (!RegistrySettings.DisableWndProcHook)
				messageHook = new SELVERENMessageHook(IntPtr.Zero, this);
			if (!RegistrySettings.DisableGetMessageHook)
				getMessageHook = new SELVERENGetMessageHook(this);
		}

		/// <summary>
		/// The base hooks are disposed first; the wrapper is then dropped, so the getter would
		/// build a new one.
		/// </summary>
		public override void Dispose() 
		{
			base.Dispose();
			if (obdelixAppScrollWindow != null) 
			{
				obdelixAppScrollWindow.Dispose();
				obdelixAppScrollWindow = null;
			}
		}

		/// <summary>
		/// There is no retWndProc case: enabling that hook falls to default and creates nothing.
		/// </summary>
		internal override void EnableHooks(OBDELIXEnabledHooks hookID, bool enable) 
		{
			if (enable) 
			{
				switch (hookID) 
				{
					case OBDELIXEnabledHooks.keyboard:
						if (keyboardHook == null)
							keyboardHook = new SELVERENKeyboardHook(this);
						break;
					case OBDELIXEnabledHooks.callWndProc:
						if (messageHook == null)
							messageHook = new SELVERENMessageHook(IntPtr.Zero, this);
						break;
					case OBDELIXEnabledHooks.getMessage:
						if (getMessageHook == null)
							getMessageHook = new SELVERENGetMessageHook(this);
						break;
					default:
						break;
				}
			}
			else
				base.EnableHooks(hookID, enable);
		}

		/// <summary>
		/// The object is marked as hook-driven even when no message hook exists; it is then not
		/// registered and gets no events.
		/// </summary>
		public void AddHandleHookWatchObject(IProcessHookEvent watchObject) 
		{
			if (watchObject != null) 
			{
				watchObject.WatchEngineIsHook = true;
				if (messageHook != null) 
				{
					(messageHook as SELVERENMessageHook).AddWatchObjects(watchObject);
				}
			}
		}

		/// <summary>
		/// Acts on v2010 always, on v2013 and later only when currentView is 138, and never on
		/// other versions. intResource is created on demand and checked again, because
		/// initialization may leave it null.
		/// </summary>
		internal void UpdateOLExplorerParam(IntPtr ARegionHandle, IntPtr AWindowPosPtr) 
		{
			bool ok = HostVersion == OBDELIXHostVersion.v2010;
			if (HostVersion >= OBDELIXHostVersion.v2013)
				ok = currentView == ViewModePeople;
			if (ok) 
			{
				if (intResource == null)
					InitializeIntResource();
				if (intResource != null)
					intResource.DoUpdateOLExplorerParam(ARegionHandle, AWindowPosPtr);
			}
		}

		/// <summary>
		/// v2010 only. The parent's current window procedure is called directly with msgExists;
		/// only a reply of 77 repoints the scroll wrapper, whose Handle is set to zero before it is
		/// set to ScrollHandle.
		/// </summary>
		internal void UpdateOLScrollBar(IntPtr ScrollHandle) 
		{
			if (HostVersion == OBDELIXHostVersion.v2010) 
			{
				IntPtr parent = WindowsAPI.GetParent(ScrollHandle);
				IntPtr currentProc = WindowsAPI.GetWindowLongCheckUnicode(parent, WindowsAPI.GWL_WNDPROC);						
				int result = (int) WindowsAPI.CallWindowProc(currentProc, parent, (int) SubclassMessages.msgExists, IntPtr.Zero, IntPtr.Zero);
				if (result == SubclassExistsResult) 
				{
					AppScrollWindow.Handle = IntPtr.Zero;
					AppScrollWindow.Handle = ScrollHandle;
				}
			}
		}
	}
	#endregion

	#region SELVERENMessageHook
	internal class SELVERENMessageHook: OBDELIXMessageHook
	{
		private const int WM_DESTROY = 0x0002;
		private const int WM_SETREDRAW = 0x000B;
		private const int WM_CLOSE = 0x0010;
		private const int WM_SHOWWINDOW = 0x0018;
		private const int WM_NCDESTROY = 0x0082;
		private const int WM_EXITSIZEMOVE = 0x0232;
		private const int ViewModeMail = 10;

		private SELVERENHook fParent;
		
		/// <summary>
		/// Holds IProcessHookEvent objects; Dispose sets it to null.
		/// </summary>
		private ArrayList watchObjects = null;
		/// <summary>
		/// Null is ignored and duplicates are not checked.
		/// </summary>
		public void AddWatchObjects(IProcessHookEvent watchObject) 
		{
			if (watchObject != null) 
			{
				lock(watchObject)
					watchObjects.Add(watchObject);
			}
		}

		protected IntPtr HostHandle = IntPtr.Zero;
		public SELVERENMessageHook(IntPtr ObdelixHostHandle, SELVERENHook parent): base()
		{
			watchObjects = new ArrayList();
			HostHandle = ObdelixHostHandle;
			fParent = parent;
		}

		/// <summary>
		/// Each watch object that implements IDisposable is disposed before the list is dropped.
		/// </summary>
		public override void Dispose() 
		{
			for (int i = 0; i < watchObjects.Count; i++) 
			{
				if (watchObjects[i] is IDisposable)
					(watchObjects[i] as IDisposable).Dispose();
			}
			watchObjects = null;
			base.Dispose();
		}

		/// <summary>
		/// WM_SETREDRAW first goes to every watcher as START (wParam 0, redraw off) or END (redraw
		/// on). A redraw-off message returns there, so the filtered pass below only sees redraw-on.
		/// </summary>
		private void ProcessWatchObjects(IntPtr hWnd, int message, IntPtr wParam, IntPtr lParam) 
		{
			int i;
			IProcessHookEvent watchObject;
			if (message == WindowsAPI.WM_SETREDRAW) 
			{
				for (i = 0; i < watchObjects.Count; i++) 
				{
					watchObject = watchObjects[i] as IProcessHookEvent;
					if (wParam == (IntPtr) 0)
						watchObject.START_WM_SETREDRAW(hWnd);
					else
						watchObject.END_WM_SETREDRAW(hWnd);
				}
				if (wParam == (IntPtr) 0)
					return;
			}
			// Only these seven messages reach ProcessHookEvent; all others return here.
			switch (message) 
			{
				case WM_DESTROY:
				case WM_SETREDRAW:
				case WM_CLOSE:
				case WM_SHOWWINDOW:
				case WindowsAPI.WM_WINDOWPOSCHANGED:
				case WM_NCDESTROY:
				case WM_EXITSIZEMOVE:
					break;
				default:
					return;
			}
			for (i = 0; i < watchObjects.Count; i++) 
			{
				watchObject = watchObjects[i] as IProcessHookEvent;
				// A watcher with WindowHandle zero receives these messages for every window.
				if ((watchObject.WindowHandle == hWnd) || (watchObject.WindowHandle == IntPtr.Zero)) 
				{
					watchObject.ProcessHookEvent(hWnd, message, wParam, lParam);
					if (watchObject.StopWatch) 
					{
						IDisposable disp = watchObject as IDisposable;
						if (disp != null)
							disp.Dispose();
						// After removal the next watcher moves into slot i, so i steps back: with
						// [A, B, C] and A stopping at i = 0, the loop continues at 0 with B.
						watchObjects.Remove(watchObjects[i]);
						i--;
					}
				}
			}
		}

		/// <summary>
		/// Watch objects see each message before the handling below.
		/// </summary>
		protected override void DefaultHandler(WindowsAPI.CWPSTRUCT msg) 
		{
			IntPtr FormHandle = IntPtr.Zero;
			ProcessWatchObjects(msg.hWnd, msg.message, msg.wParam, msg.lParam);
			switch(msg.message) 
			{
				case WindowsAPI.WM_SETFOCUS:
					if(!Utils.IsObdelixFormHandle(msg.hWnd, out FormHandle))
						fParent.ActiveFormHandle = (IntPtr) 0;
					else
						fParent.ActiveFormHandle = FormHandle;
					break;
				case WindowsAPI.WM_KILLFOCUS:
					if(!Utils.IsObdelixFormHandle(msg.wParam, out FormHandle))
						fParent.ActiveFormHandle = (IntPtr) 0;
					else
						fParent.ActiveFormHandle = FormHandle;
					break;
				// From v2010 on, an AfxWndW window whose path from its visible main window is
				// rctrl_renwnd32\AfxWndW reports msgReadingPaneShow with the main handle and
				// ViewModeMail (10).
				case WM_SHOWWINDOW:
					if (fParent.HostVersion >= OBDELIXHostVersion.v2010) 
					{
						if (msg.hWnd != IntPtr.Zero) 
						{
							if (WindowsAPI.GetClassName(msg.hWnd) == "AfxWndW") 
							{
								IntPtr hWndMain = WindowsAPI.GetMainHandle(msg.hWnd);
								if (WindowsAPI.IsWindowVisible(hWndMain))
									if (Utils.GetWindowPath(hWndMain, msg.hWnd) == "rctrl_renwnd32\\AfxWndW")
										Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), IntPtr.Zero, Utils.SelveRenReceiverWindowCaption, 
											string.Empty, (int) SubclassMessages.msgReadingPaneShow, hWndMain, (IntPtr) ViewModeMail, true);
							}
						}
					}
					break;
				// From v2010 on, a rctrl_renwnd32 window being shown reports msgReadingPaneShow if
				// it is top-level with a rctrl_renwnd32 child, or sits directly in a
				// rctrl_renwnd32 parent. Being hidden reports msgReadingPaneHide only when its
				// parent is the main window and its text is empty.
				case WindowsAPI.WM_WINDOWPOSCHANGING:
					if (fParent.HostVersion >= OBDELIXHostVersion.v2010) 
					{
						if (msg.lParam != IntPtr.Zero) 
						{
							IntPtr hWndMain = IntPtr.Zero;
							WindowsAPI.WINDOWPOS pos = (WindowsAPI.WINDOWPOS) Marshal.PtrToStructure(msg.lParam, typeof(WindowsAPI.WINDOWPOS));
							bool bShow = ((pos.flags & WindowsAPI.SWP_SHOWWINDOW) > 0);
							bool bHide = ((pos.flags & WindowsAPI.SWP_HIDEWINDOW) > 0);
							if (bShow || bHide) 
							{
								string className = WindowsAPI.GetClassName(msg.hWnd);
								if (className == "rctrl_renwnd32") 
								{
									hWndMain = WindowsAPI.GetMainHandle(msg.hWnd);
									if (bShow) 
									{
										bool ok = false;
										if (WindowsAPI.GetParent(msg.hWnd) == IntPtr.Zero)
											ok = Utils.FindAnyChildWindow(msg.hWnd, string.Empty, "rctrl_renwnd32", false) != IntPtr.Zero;
										else
										{
											string parentClassName = WindowsAPI.GetClassName(WindowsAPI.GetParent(msg.hWnd));
											ok = parentClassName == "rctrl_renwnd32";
										}
										if (ok) 
										{
											Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), IntPtr.Zero, Utils.SelveRenReceiverWindowCaption, 
												string.Empty, (int) SubclassMessages.msgReadingPaneShow, hWndMain, (IntPtr) ViewModeMail, true);
										}
									}
									else if (bHide)
									{
										if (WindowsAPI.GetParent(msg.hWnd) == hWndMain) 
										{
											if (WindowsAPI.GetWindowText(msg.hWnd) == string.Empty)
											{
												Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), IntPtr.Zero, Utils.SelveRenReceiverWindowCaption, 
													string.Empty, (int) SubclassMessages.msgReadingPaneHide, hWndMain, (IntPtr) ViewModeMail, true);
											}
										}
									}
								}
							}
							// Runs for every position change with a WINDOWPOS, shown, hidden or
							// neither; UpdateOLExplorerParam applies its own version and view
							// checks.
							fParent.UpdateOLExplorerParam(msg.hWnd, msg.lParam);
						}
					}
					break;
				// NUIScrollbar redraw toggles go to UpdateOLScrollBar, which acts only on v2010.
				case WM_SETREDRAW:
					if (fParent.HostVersion >= OBDELIXHostVersion.v2010) 
					{
						if (Utils.GetWindowClassName(msg.hWnd) == "NUIScrollbar")
							fParent.UpdateOLScrollBar(msg.hWnd);
					}
					break;
				default:
					break;
			}
		}
	}
	#endregion

	#region SELVERENGetMessageHook
	internal class SELVERENGetMessageHook: OBDELIXGetMessageHook
	{
		/// <summary>
		/// Only stores the parent in the inherited fParent field.
		/// </summary>
		public SELVERENGetMessageHook(SELVERENHook parent): base()
		{
			fParent = parent;
		}
	}
	#endregion

	#region SELVERENKeyBoardHook
	internal class SELVERENKeyboardHook: OBDELIXKeyboardHook
	{
		public SELVERENKeyboardHook(SELVERENHook parent): base()
		{
			fParent = parent;
		}
	}
	#endregion
}
