/*
 * Manages custom task panes docked in host windows and lets the user resize them by dragging a
 * thin strip along the pane's inner edge. ADXCTPItems creates panes through a factory object,
 * finds them by host window and dock position, and runs a mouse hook and a window-procedure hook.
 * The hooks hit-test each pane's splitter strip and pass cursor, button-down, move and button-up
 * events to the matching ADXCTPItem. That item lazily creates an ADXCTPSplitterRuler, which draws
 * an inverted drag line, asks the pane's window to approve each offset, and on release applies the
 * last approved offset to the pane's width or height. Hiding a pane reports the change by message
 * and removes its item from the list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ObroVik.Extensions
{
	#region ADXCTPItem

	/// <summary>
	/// Wraps one CustomTaskPane docked at one position in one host window, and keeps a reference to
	/// its owner so it can remove itself from owner.Panes.
	/// </summary>
	internal class ADXCTPItem
	{
		#region Fields

		ADXCTPItems owner = null;
		ObdelixDockPosition position;
		CustomTaskPane Intf = null;
		ADXCTPSplitterRuler splitterRuller = null;
		ADXCTPSplitterSubclass spltSubclass = null;
		IntPtr hostHandle = IntPtr.Zero;
		/// <summary>
		/// Filled in by AppHandle. It stays zero until the window lookup succeeds, so the search
		/// repeats on every read until then.
		/// </summary>
		IntPtr appHandle = IntPtr.Zero;
		int defaultSize = 0;
		bool enableSplitter = false;
		/// <summary>
		/// Last value computed by SplitterRect. SplitterRuller builds the ruler from this cached
		/// value, not from a fresh computation.
		/// </summary>
		Rectangle splitterRect = new Rectangle(0, 0, 0, 0);

		#endregion

		#region Create/Destroy

		internal ADXCTPItem(ADXCTPItems AOwner, CustomTaskPane AIntf, IntPtr AHostHandle, ADXCTPParams ctpParam) 
		{
			Intf = AIntf;
			owner = AOwner;
			this.hostHandle = AHostHandle;

			position = ctpParam.position;
			enableSplitter = ctpParam.splitter != 0;
			defaultSize = ctpParam.size;

			if (Intf != null) 
			{
				// The cast from ObdelixDockPosition to CTPDockPosition is by numeric value.
				Intf.DockPosition = (CTPDockPosition)ctpParam.position;
				Intf.DockPositionRestrict = CTPDockPositionRestrict.ctpDockPositionRestrictNone;

				// Left and right panes get the initial size as their width, top and bottom panes
				// as their height. Any other position keeps the pane's own size.
				switch (position) 
				{
					case ObdelixDockPosition.dockLeft: case ObdelixDockPosition.dockRight:
						Intf.Width = defaultSize;
						break;
					case ObdelixDockPosition.dockTop: case ObdelixDockPosition.dockBottom:
						Intf.Height = defaultSize;
						break;
				};
				
				// Events are hooked before the pane is shown, so a visibility change raised by
				// showing it reaches DoVisibleStateChange.
				ConnectEvents();
				Intf.Visible = true;
			}
		}

		/// <summary>
		/// Deletes the pane, ignoring COM errors, then unhooks its events. DisconnectEvents still
		/// sees the pane because Intf is cleared only afterwards. The host is then invalidated so
		/// the area is redrawn.
		/// </summary>
		internal void Dispose() 
		{
			try
			{
				if (Intf != null)
					Intf.Delete();
			}
			catch{}
			DisconnectEvents();
			Intf = null;
			WindowsAPI.Invalidate(HostHandle);
			if (splitterRuller != null) 
			{
				splitterRuller.Dispose();
				splitterRuller = null;
			}
		}

		#endregion

		#region Properties

		internal bool EnableSplitter 
		{
			get { return enableSplitter; }
			set { enableSplitter = value; }
		}
		internal IntPtr HostHandle 
		{
			get { return hostHandle; }
		}
		internal IntPtr AppHandle 
		{
			get 
			{
				// Two-step search: under the host, find the dock child whose name is "MsoDock"
				// followed by the position name. Inside that child, find the window carrying the
				// service pane caption.
				if (appHandle == IntPtr.Zero)
				{
					IntPtr hostPositionHandle = Utils.FindAnyChildWindow(hostHandle, "MsoDock" + Utils.DockPositionToString(position), "", false);
					if (hostPositionHandle != IntPtr.Zero)
						appHandle = Utils.FindAnyChildWindow(hostPositionHandle, Utils.ServiceCTPCaption, "", false);
				}
				return appHandle;
			}
		}
		internal ObdelixDockPosition Position { get { return position; }	}
		internal bool Visible 
		{
			// Returns false when there is no pane or the COM call fails.
			get 
			{
				bool result = false;
				try
				{
					if (Intf != null)
						result = Intf.Visible;
				}
				catch {}
				return result;
			}
			set 
			{
				try 
				{
					if (Intf != null && Intf.Visible != value) 
					{
						// On hide, the pane's window is asked with msgExists. A reply of 77
						// cancels the hide, so the pane stays visible.
						if (!value && AppHandle != IntPtr.Zero) 
						{
							int msgParam = (int)SubclassMessages.msgExists.SendMessage(AppHandle, IntPtr.Zero, IntPtr.Zero);
							if (msgParam == 77) 
								return;
						}
						Intf.Visible = value;
					}
					else
						Intf.Visible = value;
				} 
				catch {}
			}
		}
		/// <summary>
		/// Width and Height return 0 and ignore writes when there is no pane or the COM call fails.
		/// </summary>
		internal int Width 
		{
			get 
			{
				int result = 0;
				try 
				{
					if (Intf != null)
						result = Intf.Width;
				}
				catch{}
				return result;
			}
			set 
			{
				try 
				{
					if (Intf != null)
						Intf.Width = value;
				}
				catch{}
			}
		}

		internal int Height 
		{
			get 
			{
				int result = 0;
				try 
				{
					if (Intf != null)
						result = Intf.Height;
				}
				catch{}
				return result;
			}
			set 
			{
				try 
				{
					if (Intf != null)
						Intf.Height = value;
				}
				catch{}
			}
		}

		/// <summary>
		/// Gives the 4-pixel strip just outside the pane window's edge that faces the document, in
		/// screen coordinates, and caches it. Example: a left pane at screen (0,100)-(200,600)
		/// gives x=200, y=100, 4 wide and 500 high. A right pane puts the strip at Left - 4.
		/// </summary>
		internal Rectangle SplitterRect 
		{
			get 
			{
				WindowsAPI.RECT clipRect;
				WindowsAPI.GetWindowRect(AppHandle, out clipRect);
				switch (position) 
				{
					case ObdelixDockPosition.dockLeft:
						splitterRect = new Rectangle(clipRect.Right, clipRect.Top, 4, clipRect.Bottom - clipRect.Top);
						break;
					case ObdelixDockPosition.dockTop:
						splitterRect = new Rectangle(clipRect.Left, clipRect.Bottom, clipRect.Right - clipRect.Left, 4);
						break;
					case ObdelixDockPosition.dockRight:
						splitterRect = new Rectangle(clipRect.Left - 4, clipRect.Top, 4, clipRect.Bottom - clipRect.Top);
						break;
					case ObdelixDockPosition.dockBottom:
						splitterRect = new Rectangle(clipRect.Left, clipRect.Top - 4, clipRect.Right - clipRect.Left, 4);
						break;
					default:
						splitterRect = new Rectangle(0, 0, 0, 0);
						break;
				}
				return splitterRect;
			}
		}
		/// <summary>
		/// Created on first use from the cached splitterRect. GetItem(Point, ...) reads
		/// SplitterRect just before a drag starts, so the cache is current when the ruler is
		/// created.
		/// </summary>
		internal ADXCTPSplitterRuler SplitterRuller 
		{
			get 
			{
				if (splitterRuller == null) 
					splitterRuller = new ADXCTPSplitterRuler(this, splitterRect);
				return splitterRuller;
			}
		}

		#endregion

		#region Pane size
	
		/// <summary>
		/// Applies a drag offset. Positive X widens a left pane but narrows a right one, because
		/// the strip sits on the opposite side. Example: a 200-pixel-wide pane dragged +30 becomes
		/// 230 if docked left and 170 if docked right. Window updates on the host are locked during
		/// the change and unlocked in finally.
		/// </summary>
		internal void UpdateSize(Point ASplitterPos) 
		{
			WindowsAPI.APILockWindowUpdate(hostHandle);
			try 
			{
				switch (position) 
				{
					case ObdelixDockPosition.dockLeft:
						Width = Width + ASplitterPos.X;
						break;
					case ObdelixDockPosition.dockRight:
						Width = Width - ASplitterPos.X;
						break;
					case ObdelixDockPosition.dockTop:
						Height = Height + ASplitterPos.Y;
						break;
					case ObdelixDockPosition.dockBottom:
						Height = Height - ASplitterPos.Y;
						break;
				}
			}
			finally 
			{
				WindowsAPI.APILockWindowUpdate(IntPtr.Zero);
			}
		}

		/// <summary>
		/// The delta is added whichever side the pane is on. Example: -20 shrinks any pane by 20
		/// along its dock axis.
		/// </summary>
		internal void UpdateSize(int Delta) 
		{
			WindowsAPI.APILockWindowUpdate(hostHandle);
			try 
			{
				switch (position) 
				{
					case ObdelixDockPosition.dockLeft: case ObdelixDockPosition.dockRight:
						Width = Width + Delta;
						break;
					case ObdelixDockPosition.dockTop: case ObdelixDockPosition.dockBottom:
						Height = Height + Delta;
						break;
				}
			}
			finally 
			{
				WindowsAPI.APILockWindowUpdate(IntPtr.Zero);
			}
		}

		/// <summary>
		/// Sets an absolute size on the dimension that matches the dock axis.
		/// </summary>
		internal void SetSize(int ASize) 
		{
			WindowsAPI.APILockWindowUpdate(hostHandle);
			try 
			{
				switch (position) 
				{
					case ObdelixDockPosition.dockLeft: case ObdelixDockPosition.dockRight:
						Width = ASize;
						break;
					case ObdelixDockPosition.dockTop: case ObdelixDockPosition.dockBottom:
						Height = ASize;
						break;
				}
			}
			finally 
			{
				WindowsAPI.APILockWindowUpdate(IntPtr.Zero);
			}
		}

		#endregion

		#region CTP visible state change

		/// <summary>
		/// Copies the position, the app window handle and the flag into unmanaged memory. It then
		/// sends msgCTPVisibleChanged to windows under the desktop that carry the receiver caption.
		/// The buffer is not freed here: it is queued in owner.lostPointers and freed only in
		/// ADXCTPItems.Dispose.
		/// </summary>
		internal void SendVisibleState(bool AVisible)
		{
			ADXCTPVisibleParams OutMsgParam = new ADXCTPVisibleParams();
			OutMsgParam.position = (int)position;
			OutMsgParam.appHandle = (int)this.AppHandle;
			OutMsgParam.visible = AVisible;
			IntPtr OutMsgParamHandle = IntPtr.Zero;
			OutMsgParamHandle = Marshal.AllocHGlobal(Marshal.SizeOf(OutMsgParam));
			Marshal.StructureToPtr(OutMsgParam, OutMsgParamHandle, false);
			Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), IntPtr.Zero, Utils.SelveRenReceiverWindowCaption, 
				"", (int)SubclassMessages.msgCTPVisibleChanged, 
				IntPtr.Zero, OutMsgParamHandle, true);
			owner.lostPointers.Add(OutMsgParamHandle);
		}

		#endregion

		#region Item methods

		/// <summary>
		/// Removes the item from the owner's list before disposing it, so GetItem no longer returns
		/// it.
		/// </summary>
		internal void Release() 
		{
			owner.Panes.Remove(this);
			Dispose();
		}

		internal void ConnectEvents() 
		{
			try
			{
				if (Intf != null) 
				{
					Intf.VisibleStateChange += new VisibleStateChangeEventHandler(DoVisibleStateChange);
					Intf.DockPositionStateChange += new DockPositionStateChangeEventHandler(DockPositionStateChange);
				}
			}
			catch {}
		}

		private void DockPositionStateChange(CustomTaskPane pane)
		{
		}

		/// <summary>
		/// Showing only sends a notification. Hiding sends one and then releases the item, so a
		/// later AddCTP for the same host and position creates a new pane.
		/// </summary>
		private void DoVisibleStateChange(CustomTaskPane pane)
		{
			if (pane != null)
			{
                try
                {
                    if (pane.Visible)
                        DoShow();
                    else
                        DoHide();
                }
                catch { }
            }
            }
		
		/// <summary>
		/// Removal works with new delegate instances because delegates compare equal when their
		/// target and method match.
		/// </summary>
		internal void DisconnectEvents() 
		{
			try
			{
				if (Intf != null) 
				{
                        Intf.VisibleStateChange -= new VisibleStateChangeEventHandler(DoVisibleStateChange);
                        Intf.DockPositionStateChange -= new DockPositionStateChangeEventHandler(DockPositionStateChange);
				}
			}
			catch {}
		}

		internal void DoShow() 
		{
			SendVisibleState(true);
		}

		internal void DoHide() 
		{
			SendVisibleState(false);
			Release();
		}

		internal void DoSplitterDown(int param, Point mousePt) 
		{
			// Called from the mouse hook, and ignored while EnableSplitter is false.
			if (enableSplitter) 
				SplitterRuller.DoMouseDown(param, mousePt);
		}
		
		internal void DoSplitterMove(int param, Point mousePt) 
		{
			if (enableSplitter) 
				SplitterRuller.DoMouseMove(param, mousePt);
		}
		
		internal void DoSplitterUp(int param, Point mousePt) 
		{
			if (enableSplitter) 
			{
				// The ruler is thrown away after each drag, so the next drag builds a new one from
				// the current strip.
				SplitterRuller.DoMouseUp(param, mousePt);
				splitterRuller.Dispose();
				splitterRuller = null;
			}
		}

		/// <summary>
		/// Subclasses the window that is receiving WM_SETCURSOR, so its cursor can be replaced. The
		/// subclass object is created once and retargeted on each call.
		/// </summary>
		internal void DoSplitterSetCursor(IntPtr MsgHandle) 
		{
			if (enableSplitter) 
			{
				if (spltSubclass == null) 
				{
					spltSubclass = new ADXCTPSplitterSubclass();
					spltSubclass.OnCallWndProc += new WindowsAPI.CustomWindowProc(OnMessageHandler);
				}
				spltSubclass.Handle = MsgHandle;
			}
		}

		/// <summary>
		/// Lets the window's own procedure run first, then sets a vertical-split cursor for left
		/// and right panes or a horizontal-split cursor for top and bottom panes. Setting Handle
		/// back to zero ends the subclassing, so each override lasts for one message. Other
		/// messages return 0 with handled unchanged.
		/// </summary>
		private IntPtr OnMessageHandler(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			IntPtr result = new IntPtr(0);
			if (uMsg == WindowsAPI.WM_SETCURSOR) 
			{ // ...WM_SETCURSOR
				result = spltSubclass.DefaultWndProc(hwnd, uMsg, wParam, lParam);
				handled = true;
				switch (position) 
				{
					case ObdelixDockPosition.dockLeft: case ObdelixDockPosition.dockRight:
						WindowsAPI.SetCursor(Cursors.VSplit.Handle);
						break;
					case ObdelixDockPosition.dockTop: case ObdelixDockPosition.dockBottom:
						WindowsAPI.SetCursor(Cursors.HSplit.Handle);
						break;
				}
				if (spltSubclass != null) 
					spltSubclass.Handle = IntPtr.Zero;
			}
			return result;
		}
		#endregion
	}

	#endregion

	#region ADXCTPItems

	/// <summary>
	/// Holds every pane plus the hooks that drive splitter dragging. fItem is the pane being
	/// dragged between button-down and button-up. updatingPosition marks the position of an AddCTP
	/// in progress; 255 means none.
	/// </summary>
	internal class ADXCTPItems
  {
		#region Fields

		const int S_OK = 0;
		/// <summary>
		/// COM HRESULT codes returned by AddCTP, DeleteCTP and UpdateCTP.
		/// </summary>
		const int E_NOINTERFACE = unchecked((int)0x80004002);
		const int E_POINTER = unchecked((int)0x80004003);
		const int E_HANDLE = unchecked((int)0x80070006);

		System.Collections.ArrayList panes = null;
		WindowsAPI.CustomHook mouseHook = null;
		WindowsAPI.CustomHook messageHook = null;
		ADXCTPItem fItem = null;
		int updatingPosition = 255;
		ADXCTPIntercept ctpIntercept = null;
		/// <summary>
		/// Unmanaged buffers from SendVisibleState, all freed together in Dispose.
		/// </summary>
		internal System.Collections.ArrayList lostPointers = null;

		#endregion

		#region Create/Destroy

		internal ADXCTPItems() 
		{
			panes = new System.Collections.ArrayList();
			lostPointers = new System.Collections.ArrayList();
			mouseHook = new WindowsAPI.CustomHook(WindowsAPI.HookType.WH_MOUSE);
			mouseHook.OnCallHook += new WindowsAPI.CustomHookProc(OnCallMouseHook);
			messageHook = new WindowsAPI.CustomHook(WindowsAPI.HookType.WH_CALLWNDPROC);
			messageHook.OnCallHook += new WindowsAPI.CustomHookProc(OnCallWndProcHook);
			ctpIntercept = new ADXCTPIntercept();
			updatingPosition = 255;
		}

		internal void Dispose() 
		{
			if (ctpIntercept != null)
			{
				ctpIntercept.Dispose();
				ctpIntercept = null;
			}

			if (messageHook != null) 
			{
				messageHook.OnCallHook -= new WindowsAPI.CustomHookProc(OnCallWndProcHook);
				messageHook.Dispose();
				messageHook = null;
			}
			if (mouseHook != null) 
			{
				mouseHook.OnCallHook -= new WindowsAPI.CustomHookProc(OnCallMouseHook);
				mouseHook.Dispose();
				mouseHook = null;
			}
			if (panes != null) 
			{
				// Items are disposed directly rather than through Release, so the list is not
				// changed while the foreach runs.
				foreach(ADXCTPItem item in panes) 
				{
					if (item != null)
						item.Dispose();
				}
				panes.Clear();
				panes = null;
			}
			if (lostPointers != null) 
			{
				foreach(IntPtr ptr in lostPointers) 
				{
					if (ptr != IntPtr.Zero) 
						Marshal.FreeHGlobal(ptr);
				}
				lostPointers.Clear();
				lostPointers = null;
			}
		}

		#endregion

		#region Properties

		internal System.Collections.ArrayList Panes { get { return panes; } }

		#endregion

		#region Methods

		/// <summary>
		/// Returns the first item matching both the host and the position, or null.
		/// </summary>
		internal ADXCTPItem GetItem(ObdelixDockPosition position, IntPtr hostHandle) 
		{
			ADXCTPItem result = null;
			foreach(ADXCTPItem item in panes) 
			{
				if (item != null && item.HostHandle == hostHandle && position == item.Position) 
				{
					result = item;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Hit-tests each pane's splitter strip for that host in screen coordinates. Reading
		/// SplitterRect also refreshes each checked item's cache.
		/// </summary>
		internal ADXCTPItem GetItem(Point mousePt, IntPtr hostHandle) 
		{
			ADXCTPItem result = null;
			foreach(ADXCTPItem item in panes) 
			{
				if (item != null && item.HostHandle == hostHandle) 
				{
					Rectangle rect = item.SplitterRect;
					if (rect.Contains(mousePt)) 
					{
						result = item;
						break;
					}

				}
			}
			return result;
		}

		/// <summary>
		/// A button-down or double-click on a strip in the active window starts a drag, and that
		/// window captures the mouse so move and release messages keep arriving. Moves are
		/// forwarded with the hit-test code. Button-up ends the drag and releases capture. The hook
		/// always returns 0 and never sets handled.
		/// </summary>
		internal int OnCallMouseHook(IntPtr wParam, IntPtr lParam, ref bool handled) 
		{
			if (lParam == IntPtr.Zero)
				return 0;

			WindowsAPI.MOUSEHOOKSTRUCT mHSTRUCT = (WindowsAPI.MOUSEHOOKSTRUCT)(Marshal.PtrToStructure(lParam, typeof(WindowsAPI.MOUSEHOOKSTRUCT)));
			Point mousePt = new Point(0, 0);
			
			switch((int)wParam) 
			{
				case WindowsAPI.WM_LBUTTONDOWN:
				case WindowsAPI.WM_LBUTTONDBLCLK:
					mousePt = Control.MousePosition;
					fItem = GetItem(mousePt, WindowsAPI.GetActiveWindow());
					if (fItem != null) 
					{
						WindowsAPI.SetCapture(mHSTRUCT.hwnd);
						fItem.DoSplitterDown(0, mousePt);
					}
					
					break;
				case WindowsAPI.WM_MOUSEMOVE:
					mousePt = Control.MousePosition;
					if (fItem != null)
						fItem.DoSplitterMove((int)mHSTRUCT.wHitTestCode, mousePt);
					
					break;
				case WindowsAPI.WM_LBUTTONUP:
					if (fItem != null)
					{
						// mousePt is still (0,0) here. DoMouseUp applies the last drawn offset,
						// not this point.
						fItem.DoSplitterUp(0, mousePt);
						fItem = null;
						WindowsAPI.ReleaseCapture();
					}
					break;
			}
			
			return 0;
		}

		/// <summary>
		/// Reacts to WM_SETCURSOR only. When the cursor is over a splitter strip of the active
		/// window, the target window is handed to the item for a cursor override.
		/// </summary>
		internal int OnCallWndProcHook(IntPtr wParam, IntPtr lParam, ref bool handled) 
		{
			int lParamLo;
			Point mousePt;

			if (lParam == IntPtr.Zero)
				return 0;

			WindowsAPI.CWPSTRUCT cwpSTRUCT = (WindowsAPI.CWPSTRUCT)(Marshal.PtrToStructure(lParam, typeof(WindowsAPI.CWPSTRUCT)));
			
			if (cwpSTRUCT.message == WindowsAPI.WM_SETCURSOR) 
			{ // ...WM_SETCURSOR
				lParamLo = (int)cwpSTRUCT.lParam & 0xFFFF;
				if (lParamLo == 1) 
				{ // ...HTCLIENT
					mousePt = Control.MousePosition;
					ADXCTPItem item = GetItem(mousePt, WindowsAPI.GetActiveWindow());
					if (item != null) 
						item.DoSplitterSetCursor(cwpSTRUCT.hWnd);
				}
			}
			return 0;
		}

		/// <summary>
		/// Creates a pane for a host window and position unless one already exists. The host comes
		/// from the parent window object, falling back to the active window. Returns S_OK on
		/// creation and E_POINTER if no pane came back. It returns E_NOINTERFACE for a null
		/// factory, an existing pane, or a nested call for the same position.
		/// </summary>
		internal int AddCTP(object CTPFactory, object CTPParentWindow, ADXCTPParams CTPParam) 
		{
			int addResult = E_NOINTERFACE;
			// updatingPosition is reset in finally, so an exception does not block later adds.
			if (updatingPosition != (int)CTPParam.position) 
			{
				try 
				{
					updatingPosition = (int)CTPParam.position;
					if (CTPFactory != null) 
					{
						IntPtr wndHandle = WindowsAPI.GetOLEWindow(CTPParentWindow);
						if (wndHandle == IntPtr.Zero) 
							wndHandle = WindowsAPI.GetActiveWindow();
						ADXCTPItem ctpItem = GetItem(CTPParam.position, wndHandle);
						if (ctpItem == null) 
						{
							CustomTaskPane pane = null;
							object pObject = null;
							IntPtr iUnknown = IntPtr.Zero;
							// The intercept hook is active only around the CreateCTP call.
							ctpIntercept.SetHook();
							try
							{
								pObject = ((ICTPFactory)CTPFactory).CreateCTP(Utils.ServiceCTPProgID, Utils.ServiceCTPCaption, CTPParentWindow);
								// Getting the IUnknown yields a runtime callable wrapper unique to
								// this pane. The extra reference taken by GetIUnknownForObject is
								// released in finally.
								iUnknown = Marshal.GetIUnknownForObject(pObject);
								pane = (CustomTaskPane)Marshal.GetUniqueObjectForIUnknown(iUnknown);
							}
							finally
							{
								if (iUnknown != IntPtr.Zero)
									Marshal.Release(iUnknown);
								ctpIntercept.UnSetHook();
							}
							if (pane != null) 
							{
								panes.Add(new ADXCTPItem(this, pane, wndHandle, CTPParam));
								addResult = S_OK;
							}
							else 
								addResult = E_POINTER;
							
						}
					}
				}
				finally 
				{
					updatingPosition = 255;
				}
			}
			return (int)addResult;
		}

		/// <summary>
		/// Hides the pane rather than deleting it. The visibility handler then releases the item,
		/// unless the pane's window answers msgExists with 77. Returns S_OK even when nothing
		/// matched.
		/// </summary>
		internal int DeleteCTP(ObdelixDockPosition position, object CTPParentWindow)
		{
			IntPtr wndHandle = WindowsAPI.GetOLEWindow(CTPParentWindow);
			if (wndHandle == IntPtr.Zero) 
				wndHandle = WindowsAPI.GetActiveWindow();
			ADXCTPItem item = GetItem(position, wndHandle);
			if (item != null) 
				item.Visible = false;
			return S_OK;
		}

		internal int UpdateCTP(object CTPParentWindow, ADXCTPParams CTPParam)
		{
			int result = E_NOINTERFACE;
			// There is no fallback to the active window here: an unresolved handle returns
			// E_HANDLE.
			IntPtr wndHandle = WindowsAPI.GetOLEWindow(CTPParentWindow);
			if (wndHandle == IntPtr.Zero)
				return E_HANDLE;
			ADXCTPItem item = GetItem(CTPParam.position, wndHandle);
			if (item != null) 
			{
				// An unrecognized pType still returns S_OK when the pane exists.
				switch ((ADXCTPUpdateParamType)CTPParam.pType) 
				{
					case ADXCTPUpdateParamType.UpdateSize:
						item.UpdateSize(CTPParam.size);
						break;
					case ADXCTPUpdateParamType.SetSize:
						item.SetSize(CTPParam.size);
						break;
					case ADXCTPUpdateParamType.SetSplitter:
						item.EnableSplitter = CTPParam.splitter != 0;
						break;
				}
				result = S_OK;
			}
			return result;
		}
		#endregion
	}

	#endregion

	#region ADXCTPSplitterRuler

	/// <summary>
	/// Draws and tracks one splitter drag. The line is drawn with PATINVERT, so drawing the same
	/// rectangle twice restores the screen. oldPos is the offset currently shown.
	/// </summary>
	internal class ADXCTPSplitterRuler 
	{
		#region Fields

		Rectangle splitterBounds;
		ADXCTPItem owner = null;
		Point splitterPos = new Point(0 ,0);
		Point oldPos = new Point(0, 0);
		Point downPos = new Point(0, 0);
		bool mouseDown = false;
		bool splitMove = false;
		Rectangle moveRect = new Rectangle(0, 0, 0, 0);

		#endregion

		#region Create/Destroy

		internal ADXCTPSplitterRuler(ADXCTPItem AOwner, Rectangle ASplitterBounds) 
		{
			owner = AOwner;
			splitterBounds = ASplitterBounds;
		}

		internal void Dispose() 
		{
		}

		#endregion

		#region Draw

		/// <summary>
		/// Inverts the strip, shifted by aPos along the dock axis, on the host's window DC in
		/// coordinates relative to the host window. With MoveSplitter set, the offset is stored in
		/// splitterPos for UpdateSize.
		/// </summary>
		internal virtual void DrawMoveSplitter(Point aPos, Rectangle ARect, bool MoveSplitter) 
		{
			IntPtr dc = WindowsAPI.GetWindowDC(owner.HostHandle);
			Size sz = new Size(ARect.Width, ARect.Height);
			switch (owner.Position) 
			{
				case ObdelixDockPosition.dockLeft: case ObdelixDockPosition.dockRight:
					WindowsAPI.PatBlt(dc, ARect.Left + aPos.X, ARect.Top, sz.Width + 1, sz.Height, 
						(int)WindowsAPI.TernaryRasterOperations.PATINVERT);
					if (MoveSplitter)
						splitterPos = new Point(aPos.X, 0);
					break;
				case ObdelixDockPosition.dockTop: case ObdelixDockPosition.dockBottom:
					WindowsAPI.PatBlt(dc, ARect.Left, ARect.Top + aPos.Y, sz.Width, sz.Height + 1, 
						(int)WindowsAPI.TernaryRasterOperations.PATINVERT);
					if (MoveSplitter)
						splitterPos = new Point(0, aPos.Y);
					break;
			}
			WindowsAPI.ReleaseDC(owner.HostHandle, dc);
		}

		#endregion

		#region Mouse

		/// <summary>
		/// Sends the proposed offset as a POINT in unmanaged memory with obdelixSetSplitterSize to
		/// the pane's window. Only a reply of 77 accepts it, and with no owner every offset is
		/// accepted.
		/// </summary>
		internal bool VerifyConstrains(Point pt) 
		{
			bool result = true;
			if (owner != null) 
			{
				WindowsAPI.POINT p = WindowsAPI.GetApiPoint(pt);
				IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(p));
				Marshal.StructureToPtr(p, ptr, false);
				int ret = (int)SubclassMessages.msgObdelixCommand.SendMessage(owner.AppHandle, new IntPtr((int)ObdelixCommand.obdelixSetSplitterSize), ptr);
				if (ret != 77) 
					result = false;
				Marshal.FreeHGlobal(ptr);
			}
			return result;
		}

		/// <summary>
		/// Converts the screen-space strip to host-window coordinates and draws it at offset zero.
		/// Example: a strip at screen x=200 with the host at screen x=50 is drawn at x=150.
		/// </summary>
		internal void DoMouseDown(int AParam, Point AMousePt) 
		{
			oldPos = new Point(0, 0);
			splitterPos = new Point(0 ,0);
			mouseDown = true;
			downPos = AMousePt;
			moveRect = splitterBounds;
			WindowsAPI.RECT rect;
			WindowsAPI.GetWindowRect(owner.HostHandle, out rect);
			moveRect.Offset(-rect.Left, -rect.Top);
			splitMove = true;
			DrawMoveSplitter(oldPos, moveRect, false);
		}

		/// <summary>
		/// Only hit-test code 1 counts. Each accepted move erases the line at oldPos and redraws it
		/// at the new offset. Example: down at x=300 and move to x=320 gives an offset of 20. A
		/// rejected offset leaves the last accepted line on screen.
		/// </summary>
		internal void DoMouseMove(int AParam, Point AMousePt) 
		{
			if (AParam == 1 && mouseDown && splitMove) 
			{
				Point p = new Point(AMousePt.X - downPos.X, AMousePt.Y - downPos.Y);
				if (VerifyConstrains(p)) 
				{
					DrawMoveSplitter(oldPos, moveRect, false);
					DrawMoveSplitter(p, moveRect, false);
					oldPos = p;
				}
			}
		}

		/// <summary>
		/// Drawing at oldPos again erases the line and, with MoveSplitter true, records that
		/// offset. UpdateSize then applies it, so the pane ends at the last accepted position.
		/// </summary>
		internal void DoMouseUp(int AParam, Point AMousePt)  
		{
			if (splitMove) 
			{
				mouseDown = false; 
				DrawMoveSplitter(oldPos, moveRect, true);
				owner.UpdateSize(splitterPos);
				splitterPos = new Point(0 ,0);
			}
		}



		#endregion
	}


	#endregion

	#region OBDELIXPanePartsCollection
	// PaneParts
	internal sealed class OBDELIXPanePartsCollection : System.Collections.ICollection	
	{
		#region Fields

		/// <summary>
		/// Read-only typed view: each member forwards to sourceList, and the indexer casts elements
		/// to ObdelixPanePart.
		/// </summary>
		System.Collections.IList sourceList = null;

		#endregion
		#region Create/Destroy

		public OBDELIXPanePartsCollection(System.Collections.IList sourceList)
		{
			this.sourceList = sourceList;
		}

		#endregion

		#region Methods & Properties

		public ObdelixPanePart this[int index]
		{
			get
			{
				return (ObdelixPanePart)(sourceList[index]);
			}
		}

		public int IndexOf(ObdelixPanePart panePart)
		{
			return sourceList.IndexOf(panePart);
		}

		public bool Contains(ObdelixPanePart panePart)
		{
			return sourceList.Contains(panePart);
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return sourceList.GetEnumerator();
		}

		internal void Dispose() 
		{
			sourceList = null;
		}

		#region ICollection interface members

		public void CopyTo(Array array, int index)
		{
			sourceList.CopyTo(array, index);
		}

		public Int32 Count
		{
			get 
			{
				return sourceList.Count;
			}
		}

		public bool IsSynchronized
		{
			get 
			{
				return sourceList.IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get 
			{
				return sourceList.SyncRoot;
			}
		}

		#endregion
	
		#endregion
	}

	#endregion
}
