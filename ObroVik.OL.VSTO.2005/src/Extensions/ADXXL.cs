/*
 * Hooks for a host whose type is set to Excel, built like the other host hooks: ADXXLHook creates
 * each hook unless a registry setting disables it, and passes itself as parent. The call-window
 * hook tracks menu state and the active form, and raises BeforeCellEdit and AfterCellEdit from
 * focus moves between EXCEL-class windows. It also notifies a receiver window, found by caption,
 * when the main window shows, hides or activates. fEditMode keeps the two cell events alternating,
 * and ActiveControl carries a form handle from deactivation to the next activation.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;

namespace ObroVik.Extensions
{
	#region ADXXLMessageRetHook
	internal class ADXXLMessageRetHook: OBDELIXMessageRetHook
	{
		private const int WM_IME_CHAR = 0x0286;

		private ADXXLHook fParent = null;

		public ADXXLMessageRetHook(ADXXLHook parent): base()
		{
			fParent = parent;
		}

		/// <summary>
		/// After an IME character reaches a window that IsObdelixFormControl accepts,
		/// PreProcessMessages is called for that window with WM_CHAR and WM_DEADCHAR.
		/// </summary>
		protected override void DefaultHandler(WindowsAPI.CWPRETSTRUCT msg) 
		{
			Control f = null;
			switch (msg.message) 
			{
				case WM_IME_CHAR:
					if (Utils.IsObdelixFormControl(msg.hWnd, out f))
						WindowsAPI.PreProcessMessages(msg.hWnd, WindowsAPI.WM_CHAR, WindowsAPI.WM_DEADCHAR);
					break;
				default:
					break;
			}
		}
	}
	#endregion

	#region ADXXLMessageHook
	internal class ADXXLMessageHook: OBDELIXMessageHook
	{
		private const int WM_CAPTURECHANGED = 0x0215;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_MBUTTONDOWN = 0x0207;
		private const int SWP_FRAMECHANGED = 0x0020;
		private const int ObdelixCommandActivateControl = 44;
		private const int ObdelixCommandSetFocusKeyboardHookActive = 355;

		private ADXXLHook fParent;
		protected IntPtr HostHandle = IntPtr.Zero;
		protected IntPtr ActiveControl = IntPtr.Zero;
		protected IntPtr ActiveFocus = IntPtr.Zero;
		protected IntPtr FormHandle = IntPtr.Zero;
		protected IntPtr LastFocus = IntPtr.Zero;
		private bool fEditMode = false;
		private WindowsAPI.CustomSubclass subclass = null;

		/// <summary>
		/// The subclass is created and its handler wired here, but this constructor gives it no
		/// window; its Handle decides which window it serves.
		/// </summary>
		public ADXXLMessageHook(IntPtr ObdelixHostHandle, ADXXLHook parent): base()
		{
			HostHandle = ObdelixHostHandle;
			fParent = parent;
			subclass = new WindowsAPI.CustomSubclass();
			subclass.OnCallWndProc += new WindowsAPI.CustomWindowProc(subclass_OnCallWndProc);
		}

		/// <summary>
		/// Reads the WINDOWPOS behind lParam, replaces its width and height with the parent
		/// window's size and writes it back, leaving position untouched. Handle is reset to zero
		/// after this one rewrite, and zero is returned.
		/// </summary>
		private IntPtr subclass_OnCallWndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam, ref bool handled) 
		{
			WindowsAPI.WINDOWPOS pos = (WindowsAPI.WINDOWPOS) Marshal.PtrToStructure(lParam, typeof(WindowsAPI.WINDOWPOS));
			IntPtr parent = WindowsAPI.GetParent(hwnd);
			Rectangle r = WindowsAPI.GetWindowRect(parent);
			pos.cx = r.Width;
			pos.cy = r.Height;
			Marshal.StructureToPtr(pos, lParam, false);
			subclass.Handle = IntPtr.Zero;
			return IntPtr.Zero;
		}

		protected override void DefaultHandler(WindowsAPI.CWPSTRUCT msg) 
		{
			string cn = String.Empty;
			IntPtr FormHandle = IntPtr.Zero;
			switch (msg.message) 
			{
				// From v2007 on, for XLMAIN a show that does not also change the frame sends
				// msgHostVisibleChanging with 1, and a hide sends it with 0. For example, flags
				// SWP_SHOWWINDOW | SWP_FRAMECHANGED (0x0060) send nothing.
				case WindowsAPI.WM_WINDOWPOSCHANGING: 
					if (fParent.HostVersion >= OBDELIXHostVersion.v2007) 
					{
						WindowsAPI.WINDOWPOS pos = (WindowsAPI.WINDOWPOS) Marshal.PtrToStructure(msg.lParam, typeof(WindowsAPI.WINDOWPOS));
						cn = WindowsAPI.GetClassName(msg.hWnd);
						if (cn == "XLMAIN") 
						{
							bool bVisible = ((pos.flags & WindowsAPI.SWP_SHOWWINDOW) > 0)
								&& ((pos.flags & SWP_FRAMECHANGED) == 0);
							if (bVisible)
								Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), IntPtr.Zero, Utils.OBDELIXXlReceiverWindowCaption, 
									String.Empty, (int) SubclassMessages.msgHostVisibleChanging, (IntPtr) 1, msg.hWnd, true);
							if ((pos.flags & WindowsAPI.SWP_HIDEWINDOW) > 0)
								Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), IntPtr.Zero, Utils.OBDELIXXlReceiverWindowCaption, 
									String.Empty, (int) SubclassMessages.msgHostVisibleChanging, IntPtr.Zero, msg.hWnd, false);
						}
						else if ((fParent.RefreshingWindow == IntPtr.Zero) && (cn == "MsoCommandBar")) 
						{
							// A MsoCommandBar resized inside an EXCEL2 parent to a size different
							// from that parent's window rectangle makes the receiver window get
							// command 377, with the bar's handle. The check is skipped while the
							// parent's RefreshingWindow is set.
							if ((pos.flags & WindowsAPI.SWP_NOSIZE) == 0) 
							{
								IntPtr parent = WindowsAPI.GetParent(msg.hWnd);
								if (WindowsAPI.GetClassName(parent) == "EXCEL2") 
								{
									Rectangle r = WindowsAPI.GetWindowRect(parent);
									if ((r.Width != pos.cx) || (r.Height != pos.cy))
									{
										IntPtr hwnd = Utils.FindAnyChildWindow(WindowsAPI.GetDesktopWindow(), Utils.OBDELIXXlReceiverWindowCaption, string.Empty, false);
										if (hwnd != IntPtr.Zero)
											WindowsAPI.PostMessage(hwnd, (int) SubclassMessages.msgObdelixCommand, (IntPtr) 377, msg.hWnd);
									}
								}
							}
						}
					}
					break;
				// Menu tracking for v2000, v2002 and v2003 follows ADXWDMessageHook, with XLMAIN
				// as the idle window and MsoCommandBarPopup also ending menu mode on capture loss.
				case WindowsAPI.WM_SYSCOMMAND:
					if ((fParent.HostVersion == OBDELIXHostVersion.v2000) ||
						(fParent.HostVersion == OBDELIXHostVersion.v2002) ||
						(fParent.HostVersion == OBDELIXHostVersion.v2003)) 
					{
						if ((int) msg.wParam == (int) WindowsAPI.SystemCommand.SC_KEYMENU)
							fParent.MenuActive = true;
					}
					break;
				case WindowsAPI.WM_ENTERIDLE:
					if ((fParent.HostVersion == OBDELIXHostVersion.v2000) ||
						(fParent.HostVersion == OBDELIXHostVersion.v2002) ||
						(fParent.HostVersion == OBDELIXHostVersion.v2003)) 
					{
						if (!fParent.MenuActive)
							if (WindowsAPI.GetClassName(msg.hWnd) == "XLMAIN") 
							{
								if ((int) msg.wParam == (int) WindowsAPI.IdleMessageFilter.MSGF_MENU)
									fParent.MenuActive = true;
							}
					}
					break;
				case WM_CAPTURECHANGED:
					if ((fParent.HostVersion == OBDELIXHostVersion.v2000) ||
						(fParent.HostVersion == OBDELIXHostVersion.v2002) ||
						(fParent.HostVersion == OBDELIXHostVersion.v2003)) 
					{
						if (fParent.MenuActive)
							if (msg.lParam == IntPtr.Zero) 
							{
								cn = WindowsAPI.GetClassName(msg.hWnd);
								if ((cn == "MsoCommandBar") || (cn == "MsoCommandBarPopup"))
									fParent.MenuActive = false;
							}
					}
					break;
				// hWnd gains focus and wParam loses it. Edit mode starts when focus goes from
				// EXCEL7 to EXCEL6, or to any EXCEL< window whatever it came from. fEditMode stops
				// BeforeCellEdit firing twice before the matching AfterCellEdit.
				case WindowsAPI.WM_SETFOCUS:
					ActiveFocus = msg.hWnd;
					if(!Utils.IsObdelixFormHandle(ActiveFocus, out FormHandle))
						fParent.ActiveFormHandle = (IntPtr) 0;
					else
						fParent.ActiveFormHandle = FormHandle;
					cn = WindowsAPI.GetClassName(msg.hWnd);
					if (!fEditMode) 
					{
						if (((WindowsAPI.GetClassName(msg.wParam) == "EXCEL7") && (cn == "EXCEL6")) || (cn == "EXCEL<")) 
						{
							fParent.DoBeforeCellEdit();
							fEditMode = true;
						}
					}
					break;
				// The NUIPane branch follows ADXWDMessageHook, except that focus returns to
				// LastFocus by posting ActivateControl (44) to its form, and only while LastFocus
				// is visible.
				case WindowsAPI.WM_KILLFOCUS:
					if ((fParent.HostVersion == OBDELIXHostVersion.v2007) ||
						(fParent.HostVersion == OBDELIXHostVersion.v2010)) 
					{
						if (WindowsAPI.GetClassName(msg.hWnd) == "NetUIHWND") 
						{
							cn = WindowsAPI.GetClassName(WindowsAPI.GetParent(msg.hWnd));
							if (cn == "NUIPane") 
							{
								fParent.MenuActive = false;
								if (Utils.IsObdelixFormHandle(LastFocus, out FormHandle))
									if (WindowsAPI.IsWindowVisible(LastFocus))
										WindowsAPI.PostMessage(FormHandle, (int) SubclassMessages.msgObdelixCommand, (IntPtr) ObdelixCommandActivateControl, LastFocus);
							}
						}
						else 
						{
							if (WindowsAPI.GetClassName(msg.wParam) == "NetUIHWND") 
							{
								cn = WindowsAPI.GetClassName(WindowsAPI.GetParent(msg.wParam));
								if (cn == "NUIPane") 
								{
									fParent.MenuActive = true;
									LastFocus = msg.hWnd;
								}
							}
						}
					}
					if (!Utils.IsObdelixFormHandle(msg.wParam, out FormHandle))
						fParent.ActiveFormHandle = (IntPtr) 0;
					else
						fParent.ActiveFormHandle = FormHandle;
					string c1 = WindowsAPI.GetClassName(msg.wParam);
					cn = WindowsAPI.GetClassName(msg.hWnd);
					// Edit mode ends when focus returns to EXCEL7 from EXCEL6, EXCEL< or XLMAIN,
					// raising AfterCellEdit once; other focus moves leave the flag set.
					if (fEditMode)
					{
						if ((c1 == "EXCEL7") && ((cn == "EXCEL6") || (cn == "EXCEL<") || (cn == "XLMAIN"))) 
						{
							fParent.DoAfterCellEdit();
							fEditMode = false;
						}
					}
					break;
				// On XLMAIN, any nonzero wParam first sends command 355 to the receiver window.
				// The low word is the activation state and the high word the minimized flag:
				// wParam 0x00010001 gives active 1 and minimized 1, so it takes the else branch.
				case WindowsAPI.WM_ACTIVATE:
					if (WindowsAPI.GetClassName(msg.hWnd) == "XLMAIN") 
					{
						if (msg.wParam != IntPtr.Zero)
							Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), IntPtr.Zero, Utils.OBDELIXXlReceiverWindowCaption, string.Empty, (int) SubclassMessages.msgObdelixCommand, 
								(IntPtr) ObdelixCommandSetFocusKeyboardHookActive, msg.hWnd, true);
						int nfActive = (int) msg.wParam & 0xFFFF;
						int nfMinimized = (int) msg.wParam >> 16;
						if ((nfActive != 0) && (nfMinimized == 0)) 
						{
							// A control saved at deactivation is asked to activate itself. From
							// v2013 on, this happens only if walking its parents reaches this
							// XLMAIN before a zero handle. ActiveControl is cleared either way, so
							// it is used once.
							if (ActiveControl != IntPtr.Zero) 
							{
								IntPtr parent = msg.hWnd;
								if (fParent.HostVersion >= OBDELIXHostVersion.v2013) 
								{
									parent = WindowsAPI.GetParent(ActiveControl);
									while ((parent != msg.hWnd) && (parent.ToInt32() > 0))
										parent = WindowsAPI.GetParent(parent);
								}
								if (parent == msg.hWnd)
									WindowsAPI.PostMessage(ActiveControl, (int) SubclassMessages.msgObdelixCommand, (IntPtr) ObdelixCommandActivateControl, IntPtr.Zero);
								ActiveControl = IntPtr.Zero;
							}
						}
						else 
						{
							// On deactivation or minimizing, the form owning the last focused
							// window goes into the field FormHandle (through this, not the local)
							// and into ActiveControl. If no form owns it, ActiveControl keeps its
							// previous value.
							if (Utils.IsObdelixFormHandle(ActiveFocus, out this.FormHandle))
								ActiveControl = this.FormHandle;
						}
					}
					break;
				case WindowsAPI.WM_PARENTNOTIFY:
					// The low word of wParam names the child event. A mouse button pressed in a
					// child of an XLDESK window while a form is active moves focus to XLDESK's
					// parent, if that parent is visible.
					int eventCode =  ((int) msg.wParam) & 0xFFFF;
					switch (eventCode) 
					{
						case WindowsAPI.WM_LBUTTONDOWN:
						case WM_RBUTTONDOWN:
						case WM_MBUTTONDOWN:	
							if (fParent.ActiveFormHandle != IntPtr.Zero)
								if (WindowsAPI.GetClassName(msg.hWnd) == "XLDESK") 
								{
									IntPtr parent = WindowsAPI.GetParent(msg.hWnd);
									if (WindowsAPI.IsWindowVisible(parent))
										WindowsAPI.SetFocus(parent);
								}
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Disposes the subclass before the base hook.
		/// </summary>
		public override void Dispose() 
		{
			if (subclass != null)
				subclass.Dispose();
			base.Dispose ();
		}
	}
	#endregion

	#region ADXXLHook
	internal class ADXXLHook: OBDELIXCustomHostHook
	{
		/// <summary>
		/// Each public event wraps a private backing event, and its accessors lock on the hook
		/// instance, so adding and removing handlers from different threads is serialized.
		/// </summary>
		private event ObdelixXLCellEventHandler 
			BeforeCellEditEvent;
		public event ObdelixXLCellEventHandler BeforeCellEdit 
		{
			add 
			{
				lock(this)
					BeforeCellEditEvent += value;
			}
			remove 
			{
				lock(this)
					BeforeCellEditEvent -= value;
			}
		}

		private event ObdelixXLCellEventHandler 
			AfterCellEditEvent;
		public event ObdelixXLCellEventHandler AfterCellEdit 
		{
			add 
			{
				lock(this) 
					AfterCellEditEvent += value;
			}
			remove 
			{
				lock(this)
					AfterCellEditEvent -= value;
			}
		}
		private IntPtr hostHandle = IntPtr.Zero;
		private IntPtr refreshingWindow = IntPtr.Zero;

		/// <summary>
		/// AHostHandle goes to the message and keyboard hooks built here.
		/// </summary>
		public ADXXLHook(int AHostVersion, IntPtr AHostHandle): base() 
		{
			hostHandle = AHostHandle;
			hostVersion = (OBDELIXHostVersion) AHostVersion;
			hostType = OBDELIXHostType.Excel;
			if (!RegistrySettings.DisableWndProcHook)
				messageHook = new ADXXLMessageHook(AHostHandle, this);
			if (!RegistrySettings.DisableRetWndProcHook)
				messageRetHook = new ADXXLMessageRetHook(this);
			if (!RegistrySettings.DisableGetMessageHook)
				getMessageHook = new ADXXLGetMessageHook(this);
			if (!RegistrySettings.DisableKeyboardHook)
				keyboardHook = new ADXXLKeyboardHook(AHostHandle, this);
		}

		/// <summary>
		/// Called by the message hook when edit mode begins; does nothing without subscribers.
		/// </summary>
		internal void DoBeforeCellEdit() 
		{
			if (BeforeCellEditEvent != null)
				BeforeCellEditEvent();
		}

		internal void DoAfterCellEdit() 
		{
			if (AfterCellEditEvent != null)
				AfterCellEditEvent();
		}

		/// <summary>
		/// Same lazy creation as the constructor, except that a recreated message hook receives
		/// IntPtr.Zero as host handle rather than the stored hostHandle.
		/// </summary>
		internal override void EnableHooks(OBDELIXEnabledHooks hookID, bool enable) 
		{
			if (enable) 
			{
				switch (hookID) 
				{
					case OBDELIXEnabledHooks.keyboard:
						if (keyboardHook == null)
							keyboardHook = new ADXXLKeyboardHook(hostHandle, this);
						break;
					case OBDELIXEnabledHooks.callWndProc:
						if (messageHook == null)
							messageHook = new ADXXLMessageHook(IntPtr.Zero, this);
						break;
					case OBDELIXEnabledHooks.retWndProc:
						if (messageRetHook == null)
							messageRetHook = new ADXXLMessageRetHook(this);
						break;
					case OBDELIXEnabledHooks.getMessage:
						if (getMessageHook == null)
							getMessageHook = new ADXXLGetMessageHook(this);
						break;
					default:
						break;
				}
			}
			else
				base.EnableHooks(hookID, enable);
		}

		/// <summary>
		/// While nonzero, the message hook skips its command-bar size check.
		/// </summary>
		internal IntPtr RefreshingWindow 
		{ 
			get 
			{
				return refreshingWindow;
			}
			set 
			{
				refreshingWindow = value;
			}
		}
	}
	#endregion	
}
