/*
 * Hooks for a host whose type is set to Word. ADXWDHook builds up to four hook objects, skipping
 * each one its registry setting disables, and passes itself to each as parent. The call-window
 * hook keeps the parent's MenuActive flag up to date, with rules that depend on host version. It
 * also keeps ActiveFormHandle pointing at the form that owns focus. The return hook replays clicks
 * swallowed by mouse activation, and EnableHooks can create disabled hooks later.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;

namespace ObroVik.Extensions
{
	#region ADXWDKeyboardHook
	internal class ADXWDKeyboardHook: OBDELIXKeyboardHook
	{
		/// <summary>
		/// Only stores the parent in the inherited fParent field; all behaviour comes from the base
		/// keyboard hook.
		/// </summary>
		public ADXWDKeyboardHook(ADXWDHook parent): base()
		{
			fParent = parent;
		}
	}
	#endregion	
	
	#region ADXWDMessageRetHook
	internal class ADXWDMessageRetHook: OBDELIXMessageRetHook
	{
		private const int WM_MOUSEACTIVATE = 0x0021;
		private const int MA_ACTIVATEANDEAT = 2;
		private const int MK_LBUTTON = 0x0001;

		private ADXWDHook fParent = null;

		public ADXWDMessageRetHook(ADXWDHook parent): base()
		{
			fParent = parent;
		}

		/// <summary>
		/// Runs after the window has processed a message. When WM_MOUSEACTIVATE returned
		/// MA_ACTIVATEANDEAT, the click that activated the window is discarded, so a WM_LBUTTONDOWN
		/// is posted back to the same window to replay it.
		/// </summary>
		protected override void DefaultHandler(WindowsAPI.CWPRETSTRUCT msg) 
		{
			switch (msg.message) 
			{
				case WM_MOUSEACTIVATE:
					if (msg.result == MA_ACTIVATEANDEAT) 
					{
						Point ptMouse = Control.MousePosition;
						WindowsAPI.RECT rcForm;
						WindowsAPI.GetWindowRect(msg.hWnd, out rcForm);
						// Coordinates are made relative to the window rectangle's top-left corner
						// and packed with X in the low word and Y in the high word: a point at
						// (30, 12) gives 30 + (12 << 16) = 786462.
						ptMouse.Offset(-rcForm.Left, -rcForm.Top);
						WindowsAPI.PostMessage(msg.hWnd, WindowsAPI.WM_LBUTTONDOWN, (IntPtr) MK_LBUTTON, (IntPtr) (ptMouse.X + (ptMouse.Y << 16)));
					}
					break;
				default:
					break;
			}
		}
	}
	#endregion

	#region ADXWDMessageHook
	internal class ADXWDMessageHook: OBDELIXMessageHook
	{
		private const int WM_CAPTURECHANGED = 0x0215;

		private ADXWDHook fParent;
		protected IntPtr HostHandle = IntPtr.Zero;
		protected IntPtr ActiveControl = IntPtr.Zero;
		protected IntPtr ActiveFocus = IntPtr.Zero;
		protected IntPtr FormHandle = IntPtr.Zero;
		protected IntPtr LastFocus = IntPtr.Zero;

		public ADXWDMessageHook(ADXWDHook parent): base()
		{
			fParent = parent;
		}

		/// <summary>
		/// Runs before the target window gets the message. The local FormHandle hides the field of
		/// the same name, so the out arguments below fill the local only.
		/// </summary>
		protected override void DefaultHandler(WindowsAPI.CWPSTRUCT msg) 
		{
			IntPtr FormHandle = IntPtr.Zero;
			switch (msg.message) 
			{
				// For v2000, v2002 and v2003 the menu counts as active after SC_KEYMENU or after
				// idle in menu mode on the OpusApp window. It counts as inactive again when a
				// MsoCommandBar loses capture with no new capture window (lParam zero).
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
							if (WindowsAPI.GetClassName(msg.hWnd) == "OpusApp") 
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
							if (WindowsAPI.GetClassName(msg.hWnd) == "MsoCommandBar")
								if (msg.lParam == IntPtr.Zero)
								{
									fParent.MenuActive = false;
								}
					}
					break;
				// hWnd is the window gaining focus; ActiveFormHandle becomes its owning form, or
				// zero when no form owns it.
				case WindowsAPI.WM_SETFOCUS:
					ActiveFocus = msg.hWnd;
					if(!Utils.IsObdelixFormHandle(ActiveFocus, out FormHandle))
						fParent.ActiveFormHandle = (IntPtr) 0;
					else
						fParent.ActiveFormHandle = FormHandle;
					break;
				// Here hWnd loses focus and wParam gains it. For v2007 and v2010, focus entering a
				// NetUIHWND under NUIPane marks the menu active and remembers the window it left
				// in LastFocus. Focus leaving such a window clears the flag and gives focus back
				// to LastFocus if a form owns it.
				case WindowsAPI.WM_KILLFOCUS:
					if ((fParent.HostVersion == OBDELIXHostVersion.v2007) ||
						(fParent.HostVersion == OBDELIXHostVersion.v2010)) 
					{
						if (WindowsAPI.GetClassName(msg.hWnd) == "NetUIHWND") 
						{
							string className = WindowsAPI.GetClassName(WindowsAPI.GetParent(msg.hWnd));
							if (className == "NUIPane") 
							{
								fParent.MenuActive = false;
								if (Utils.IsObdelixFormHandle(LastFocus, out FormHandle))
									WindowsAPI.SetFocus(LastFocus);
							}
						}
						else 
						{
							if (WindowsAPI.GetClassName(msg.wParam) == "NetUIHWND") 
							{
								string className = WindowsAPI.GetClassName(WindowsAPI.GetParent(msg.wParam));
								if (className == "NUIPane") 
								{
									fParent.MenuActive = true;
									LastFocus = msg.hWnd;
								}
							}
						}
					}
					// Runs for every version: ActiveFormHandle follows the window receiving focus,
					// not the one losing it.
					if (!Utils.IsObdelixFormHandle(msg.wParam, out FormHandle))
						fParent.ActiveFormHandle = (IntPtr) 0;
					else
						fParent.ActiveFormHandle = FormHandle;
					break;
				default:
					break;
			}
		}
	}
	#endregion

	#region ADXWDGetMessageHook
	internal class ADXWDGetMessageHook: OBDELIXGetMessageHook
	{
		public ADXWDGetMessageHook(ADXWDHook parent): base()
		{
			fParent = parent;
		}
	}
	#endregion

	#region ADXWDHook
	internal class ADXWDHook: OBDELIXCustomHostHook
	{
		/// <summary>
		/// AHostVersion is cast straight to the version enum, so it must match one of its values.
		/// </summary>
		public ADXWDHook(int AHostVersion): base()
		{
			hostVersion = (OBDELIXHostVersion) AHostVersion;
			hostType = OBDELIXHostType.Word;
			if (!RegistrySettings.DisableWndProcHook)
				messageHook = new ADXWDMessageHook(this);
			if (!RegistrySettings.DisableRetWndProcHook)
				messageRetHook = new ADXWDMessageRetHook(this);
			if (!RegistrySettings.DisableGetMessageHook)
				getMessageHook = new ADXWDGetMessageHook(this);
			if (!RegistrySettings.DisableKeyboardHook)
				keyboardHook = new ADXWDKeyboardHook(this);
		}

		/// <summary>
		/// Enabling only creates a hook that is still null, so repeated calls keep the existing
		/// instance; disabling is passed to the base class.
		/// </summary>
		internal override void EnableHooks(OBDELIXEnabledHooks hookID, bool enable) 
		{
			if (enable) 
			{
				switch (hookID) 
				{
					case OBDELIXEnabledHooks.keyboard:
						if (keyboardHook == null)
							keyboardHook = new ADXWDKeyboardHook(this);
						break;
					case OBDELIXEnabledHooks.callWndProc:
						if (messageHook == null)
							messageHook = new ADXWDMessageHook(this);
						break;
					case OBDELIXEnabledHooks.getMessage:
						if (getMessageHook == null)
							getMessageHook = new ADXWDGetMessageHook(this);
						break;
					case OBDELIXEnabledHooks.retWndProc:
						if (messageRetHook == null)
							messageRetHook = new ADXWDMessageRetHook(this);
						break;
					default:
						break;
				}
			}
			else
				base.EnableHooks(hookID, enable);
		}
	}
	#endregion	
}
