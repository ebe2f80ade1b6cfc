/*
 * Coordinates one docked pane with an application window and the other panes sharing it, through a
 * chain of pane windows linked by previous and next handles and driven by a negotiation message
 * whose wParam selects a function. The pane with no previous handle is the head: it intercepts the
 * application window's position changes, collects the margins all panes reserve, shrinks the
 * window by them and has every pane place itself just outside the shrunken area. Requests from
 * other panes travel towards the head, while reserve and placement passes run from the head along
 * next handles, and a reserve pass must precede placement.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ObroVik.Extensions
{
	/// <summary>
	/// internal class ObdelixAppWindowController
	/// </summary>
	internal class ObdelixAppWindowController
	{
		private ObdelixAppWindow fAppWindow = null;
		private ObdelixContainerPane fContainerPane;
		private bool fConnected = false;

		/// <summary>
		/// Handles cached by Connect or SwapController; the head sends its reserve and placement
		/// requests to fPaneHandle.
		/// </summary>
		private IntPtr fAppHandle = IntPtr.Zero;
		private IntPtr fPaneHandle = IntPtr.Zero;
		/// <summary>
		/// Neighbours in the pane chain; a zero fPrevHandle marks this controller as the head, the
		/// only one that resizes the application window.
		/// </summary>
		private IntPtr fPrevHandle = IntPtr.Zero;
		private IntPtr fNextHandle = IntPtr.Zero;
		/// <summary>
		/// Pane size from the last DoGetReservedRect after clamping; DoPlaceWindowAdjacentToRect
		/// reuses it, so placement must follow a reserve pass.
		/// </summary>
		private Size fRequiredSize = Size.Empty;
		/// <summary>
		/// Unshrunk area of the application window in its parent's client coordinates, passed along
		/// the chain through GetFullClientArea.
		/// </summary>
		private WindowsAPI.RECT fFullClientAreaRect;
		/// <summary>
		/// Area last left to the application window once the reserved margins were taken off.
		/// </summary>
		private WindowsAPI.RECT fPreviewAreaRect;
		/// <summary>
		/// Set while the head itself moves the application window, so the WM_WINDOWPOSCHANGING and
		/// nested recalculations this causes are not processed again.
		/// </summary>
		private bool fSizing = false;

		// constructor/destructor
		internal ObdelixAppWindowController(ObdelixAppWindow AppWindow, ObdelixContainerPane ContainerPane)
		{
			this.fAppWindow = AppWindow; // don't create here!
			this.fContainerPane = ContainerPane;

			WindowsAPI.SetRectEmpty(out this.fFullClientAreaRect);
			WindowsAPI.SetRectEmpty(out this.fPreviewAreaRect);

			// Negotiation and WM_WINDOWPOSCHANGING messages reach this controller through this
			// event; Dispose removes the handler.
			if (this.fAppWindow != null)
				this.fAppWindow.OnNegotiateWindowMessage += new AppWindowMessageHandler(this.HandleMessage);
		}

		internal void Dispose()
		{
			if (this.fAppWindow != null)
				this.fAppWindow.OnNegotiateWindowMessage -= new AppWindowMessageHandler(this.HandleMessage);
		}

		internal bool Active
		{
			// True only for the connected head of the chain.
			get { return ((this.fPrevHandle == IntPtr.Zero) && (this.fConnected)); }
		}

		// handles the subclassing message
		internal IntPtr HandleMessage(int uMsg, IntPtr wParam, IntPtr lParam)
		{
			// Dispatches on the function code in wParam; unknown codes and unrelated messages
			// yield zero.
			if (uMsg == (int)SubclassMessages.msgNegotiateWindowPane)
			{
				switch ((AppNegotiateFunctionCode)wParam)
				{
					case AppNegotiateFunctionCode.AddCustomWindowToTop:
						return this.DoAddCustomWindowToTop(lParam);
					case AppNegotiateFunctionCode.ReplacePrevWindow:
						return this.DoReplacePrevWindow(lParam);
					case AppNegotiateFunctionCode.ReplaceNextWindow:
						return this.DoReplaceNextWindow(lParam);
					case AppNegotiateFunctionCode.GetReservedRect:
						return this.DoGetReservedRect(lParam);
					case AppNegotiateFunctionCode.PlaceWindowAdjacentToRect:
						return this.DoPlaceWindowAdjacentToRect(lParam);
					case AppNegotiateFunctionCode.RecalcPaneLayout:
						return this.DoRecalcPaneLayout();
					case AppNegotiateFunctionCode.GetFullClientArea:
						return this.DoGetFullClientArea(lParam);
				}
			}
			else if (uMsg == WindowsAPI.WM_WINDOWPOSCHANGING)
			{
				// The head shrinks the application window here before the move takes effect.
				return this.DoWindowPosChanging(lParam);
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Only the head accepts a newcomer: the caller becomes its previous pane and receives this
		/// pane's handle to store as its next link; any other pane returns zero, so Connect tries
		/// the next sibling.
		/// </summary>
		internal IntPtr DoAddCustomWindowToTop(IntPtr AHandle)
		{
			IntPtr result = IntPtr.Zero;

			if (this.fPrevHandle == IntPtr.Zero)
			{
				this.fPrevHandle = AHandle;
				result = this.fContainerPane.ObdelixHandle;
				this.fConnected = true;
			}
			return result;
		}

		/// <summary>
		/// Before a previous pane is replaced, the full client area is copied from it and the
		/// application window's main position reset to it; passing zero makes this pane the head.
		/// </summary>
		internal IntPtr DoReplacePrevWindow(IntPtr AHandle)
		{
			if (this.fPrevHandle != IntPtr.Zero)
			{
				IntPtr fcaRect = Marshal.AllocHGlobal(Marshal.SizeOf(this.fFullClientAreaRect));
				SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fPrevHandle,
					(IntPtr)AppNegotiateFunctionCode.GetFullClientArea, fcaRect);
				this.fFullClientAreaRect = (WindowsAPI.RECT)Marshal.PtrToStructure(fcaRect, typeof(WindowsAPI.RECT));
				Marshal.FreeHGlobal(fcaRect);
				if (this.fAppWindow != null)
					WindowsAPI.RectToWindowPos(this.fFullClientAreaRect, ref this.fAppWindow.MainPos);
			}
			this.fPrevHandle = AHandle;
			return IntPtr.Zero;
		}

		internal IntPtr DoReplaceNextWindow(IntPtr AHandle)
		{
			this.fNextHandle = AHandle;
			return IntPtr.Zero;
		}

		/// <summary>
		/// Margins accumulate in the RECT at lParam, each field holding the space taken from that
		/// side. The request goes down the next handles before this pane adds its own share, so the
		/// tail contributes first. Returns 1 on success; a non-1 answer from the next pane ends the
		/// pass with zero and this pane adds nothing.
		/// </summary>
		internal IntPtr DoGetReservedRect(IntPtr lParam)
		{
			if (this.fNextHandle != IntPtr.Zero)
				if ((IntPtr)1 !=
					SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fNextHandle, (IntPtr)AppNegotiateFunctionCode.GetReservedRect, lParam))
					return IntPtr.Zero;

			WindowsAPI.RECT rect = (WindowsAPI.RECT)
				Marshal.PtrToStructure(lParam, typeof(WindowsAPI.RECT));

			if (this.fContainerPane != null)
			{
				Size projectSize = new Size(0, 0);
				// The required size is clamped so the pane fits into what the application window
				// still has after the margins reserved so far.
				this.fContainerPane.GetRequiredSize(ref projectSize);
				this.fRequiredSize = projectSize;
				WindowsAPI.WINDOWPOS appWindowPos = new WindowsAPI.WINDOWPOS();
				Utils.GetRefreshPos(this.fAppWindow.Handle, ref appWindowPos);

				switch (this.fContainerPane.FormLayout)
				{
					case OBDELIXWindowLayout.Left:
						// Example: application window 800 wide, 100 already reserved on the right,
						// pane asks for 750: width becomes 700.
						if (projectSize.Width > (appWindowPos.cx - rect.Right))
							projectSize.Width = (appWindowPos.cx - rect.Right);
						break;
					case OBDELIXWindowLayout.Right:
						if (projectSize.Width > (appWindowPos.cx - rect.Left))
							projectSize.Width = (appWindowPos.cx - rect.Left);
						break;
					case OBDELIXWindowLayout.Top:
						if (projectSize.Height > (appWindowPos.cy - (rect.Top + rect.Bottom)))
							projectSize.Height = (appWindowPos.cy - (rect.Top + rect.Bottom));
						break;
					case OBDELIXWindowLayout.Bottom:
						if (projectSize.Height > (appWindowPos.cy - (rect.Top + rect.Bottom)))
							projectSize.Height = (appWindowPos.cy - (rect.Top + rect.Bottom));
						break;
					case OBDELIXWindowLayout.Client:
						// A client-layout pane stacks vertically and is clamped on height;
						// otherwise it sits side by side and is clamped on width against both
						// horizontal margins.
						if (this.fContainerPane.IsClientLayout())
						{
							if (projectSize.Height > (appWindowPos.cy - (rect.Top + rect.Bottom)))
								projectSize.Height = (appWindowPos.cy - (rect.Top + rect.Bottom));
						}
						else
						{
							if (projectSize.Width > (appWindowPos.cx - (rect.Left + rect.Right)))
								projectSize.Width = (appWindowPos.cx - (rect.Left + rect.Right));
						}
						break;
				}

				// Outside the hidden state any dimension under 10 pixels collapses to zero, e.g. a
				// clamped width of 7 reserves nothing.
				if (!this.fContainerPane.IsHiddenState())
				{
					if (projectSize.Width < 10) projectSize.Width = 0;
					if (projectSize.Height < 10) projectSize.Height = 0;
				}
				this.fRequiredSize = projectSize;

				// The clamped size grows the margin on the pane's side; a client-layout pane
				// counts as a top margin, otherwise as a left margin.
				switch (this.fContainerPane.FormLayout)
				{
					case OBDELIXWindowLayout.Left:
						rect.Left = rect.Left + projectSize.Width;
						break;
					case OBDELIXWindowLayout.Top:
						rect.Top = rect.Top + projectSize.Height;
						break;
					case OBDELIXWindowLayout.Right:
						rect.Right = rect.Right + projectSize.Width;
						break;
					case OBDELIXWindowLayout.Bottom:
						rect.Bottom = rect.Bottom + projectSize.Height;
						break;
					case OBDELIXWindowLayout.Client:
						if (this.fContainerPane.IsClientLayout())
							rect.Top = rect.Top + projectSize.Height;
						else
							rect.Left = rect.Left + projectSize.Width;
						break;
				}
				// Written back so the caller sees the grown margins.
				Marshal.StructureToPtr(rect, lParam, false);
			}
			return (IntPtr)1;
		}

		/// <summary>
		/// Receives the inner rect the panes placed so far surround, places this pane just outside
		/// it on its side using fRequiredSize, widens the rect by that size and passes it to the
		/// next pane, so panes nest outward from the application window.
		/// </summary>
		internal IntPtr DoPlaceWindowAdjacentToRect(IntPtr lParam)
		{
			WindowsAPI.RECT tempRect = (WindowsAPI.RECT)
				Marshal.PtrToStructure(lParam, typeof(WindowsAPI.RECT));

			if (this.fContainerPane != null)
			{
				Size projectSize = new Size(0, 0);
				// The shared full client area is refreshed from the previous pane before placing;
				// the unmanaged buffer is freed once the send returns.
				if (this.fPrevHandle != IntPtr.Zero)
				{
					IntPtr fcaRect = Marshal.AllocHGlobal(Marshal.SizeOf(this.fFullClientAreaRect));
					SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fPrevHandle,
						(IntPtr)AppNegotiateFunctionCode.GetFullClientArea, fcaRect);
					this.fFullClientAreaRect = (WindowsAPI.RECT)Marshal.PtrToStructure(fcaRect, typeof(WindowsAPI.RECT));
					Marshal.FreeHGlobal(fcaRect);
				}

				projectSize = this.fRequiredSize;
				WindowsAPI.WINDOWPOS pos = this.fContainerPane.ScreenPos;
				// The position goes into the pane's ScreenPos and is applied by DoResize(false),
				// without changing z-order or activation.
				pos.flags = (int)(WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE);

				switch (this.fContainerPane.FormLayout)
				{
					case OBDELIXWindowLayout.Left:
						// Example: inner left edge 300, pane width 200: the pane starts at 100
						// with the rect's height, and the left edge handed on becomes 100.
						pos.x = tempRect.Left - projectSize.Width;
						pos.y = tempRect.Top;
						pos.cx = projectSize.Width;
						pos.cy = (tempRect.Bottom - tempRect.Top);
						tempRect.Left = tempRect.Left - projectSize.Width;
						break;
					case OBDELIXWindowLayout.Top:
						pos.x = tempRect.Left;
						pos.y = tempRect.Top - projectSize.Height;
						pos.cx = tempRect.Right - tempRect.Left;
						pos.cy = projectSize.Height;
						tempRect.Top = tempRect.Top - projectSize.Height;
						break;
					case OBDELIXWindowLayout.Right:
						// The pane starts at the inner rect's right edge.
						pos.x = tempRect.Left + (tempRect.Right - tempRect.Left);
						pos.y = tempRect.Top;
						pos.cx = projectSize.Width;
						pos.cy = (tempRect.Bottom - tempRect.Top);
						tempRect.Right = tempRect.Right + projectSize.Width;
						break;
					case OBDELIXWindowLayout.Bottom:
						pos.x = tempRect.Left;
						pos.y = tempRect.Bottom;
						pos.cx = (tempRect.Right - tempRect.Left);
						pos.cy = projectSize.Height;
						tempRect.Bottom = tempRect.Bottom + projectSize.Height;
						break;
					case OBDELIXWindowLayout.Client:
						if (this.fContainerPane.IsClientLayout())
						{
							pos.x = tempRect.Left;
							// The origin moves back by the pane size only where it stays
							// non-negative: with Top 150 and height 100 the pane starts at 50,
							// with Top 50 it stays at 50.
							if (pos.x >= (projectSize.Width)) pos.x = pos.x - projectSize.Width;
							pos.y = tempRect.Top;
							if (pos.y >= (projectSize.Height)) pos.y = pos.y - projectSize.Height;
							pos.cx = (tempRect.Right - tempRect.Left);
							pos.cy = projectSize.Height;
							tempRect.Top = tempRect.Top - projectSize.Height;
						}
						else
						{
							pos.x = tempRect.Left;
							if (pos.x >= (projectSize.Width)) pos.x = pos.x - projectSize.Width;
							pos.y = tempRect.Top;
							if (pos.y >= (projectSize.Height)) pos.y = pos.y - projectSize.Height;
							pos.cx = projectSize.Width;
							pos.cy = (tempRect.Bottom - tempRect.Top);
							tempRect.Left = tempRect.Left - projectSize.Width;
						}
						break;
				}

				this.fContainerPane.ScreenPos = pos;
				this.fContainerPane.DoResize(false);
				Marshal.StructureToPtr(tempRect, lParam, false);
			}

			// Forwarded even when this controller has no pane, so the rest of the chain is still
			// placed.
			if (this.fNextHandle != IntPtr.Zero)
				SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fNextHandle,
					(IntPtr)AppNegotiateFunctionCode.PlaceWindowAdjacentToRect, lParam);

			return IntPtr.Zero;
		}

		/// <summary>
		/// Answers neighbours asking for the unshrunk application area; a null buffer is ignored.
		/// </summary>
		internal IntPtr DoGetFullClientArea(IntPtr lParam)
		{
			if (lParam != IntPtr.Zero)
				Marshal.StructureToPtr(this.fFullClientAreaRect, lParam, false);

			return IntPtr.Zero;
		}

		/// <summary>
		/// Only the head acts, and only when the change includes a size; the message always returns
		/// 1.
		/// </summary>
		internal IntPtr DoWindowPosChanging(IntPtr lParam)
		{
			WindowsAPI.WINDOWPOS appPos = (WindowsAPI.WINDOWPOS)Marshal.PtrToStructure(lParam, typeof(WindowsAPI.WINDOWPOS));

			if (this.fPrevHandle == IntPtr.Zero)
			{
				if ((appPos.flags & WindowsAPI.SWP_NOSIZE) == 0)
				{
					WindowsAPI.RECT tempRect = new WindowsAPI.RECT();
					// With SWP_NOMOVE the x and y fields carry no position, so the current window
					// rect, converted into the parent's client coordinates, supplies it.
					if ((appPos.flags & WindowsAPI.SWP_NOMOVE) > 0)
					{
						WindowsAPI.GetWindowRect(appPos.hwnd, out tempRect);
						WindowsAPI.WINDOWINFO wi;
						WindowsAPI.GetWindowInfo(WindowsAPI.GetParent(appPos.hwnd), out wi);
						WindowsAPI.RECT parentRect = wi.rcClient;

						WindowsAPI.OffsetRect(ref tempRect, -parentRect.Left, -parentRect.Top);

						appPos.x = tempRect.Left;
						appPos.y = tempRect.Top;
					}

					if (!this.fSizing)
					{
						if (this.fAppWindow != null)
							this.fAppWindow.MainPos = appPos;

						this.fSizing = true;

						// An empty rect starts the margin total at zero before the reserve pass
						// runs down the chain.
						WindowsAPI.RECT rect = new WindowsAPI.RECT();
						WindowsAPI.SetRectEmpty(out rect);
						IntPtr fcaRect = Marshal.AllocHGlobal(Marshal.SizeOf(rect));
						Marshal.StructureToPtr(rect, fcaRect, false);

						if ((IntPtr)1 == SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fPaneHandle,
							(IntPtr)AppNegotiateFunctionCode.GetReservedRect, fcaRect))
						{
							rect = (WindowsAPI.RECT)Marshal.PtrToStructure(fcaRect, typeof(WindowsAPI.RECT));

							WindowsAPI.RECT fullRect;
							WindowsAPI.SetRectEmpty(out fullRect);
							WindowsAPI.WindowPosToRect(appPos, ref fullRect);
							// A requested rect equal to the last preview area is the head's own
							// shrunk result and is not shrunk again; otherwise the margins come
							// off and the requested rect becomes the full client area. Example:
							// 1000x800 at 0,0 with a 200 left margin becomes 800x800 at 200,0.
							if (!WindowsAPI.EqualRect(ref this.fPreviewAreaRect, ref fullRect))
							{
								appPos.x = appPos.x + rect.Left;
								appPos.y = appPos.y + rect.Top;
								appPos.cx = appPos.cx - (rect.Left + rect.Right);
								appPos.cy = appPos.cy - (rect.Top + rect.Bottom);
								WindowsAPI.WindowPosToRect(appPos, ref this.fPreviewAreaRect);
								this.fFullClientAreaRect = fullRect;
							}
							// Panes are then placed around the preview area, outward from the
							// application window.
							tempRect = this.fPreviewAreaRect;
							IntPtr tempRectPtr = Marshal.AllocHGlobal(Marshal.SizeOf(tempRect));
							Marshal.StructureToPtr(tempRect, tempRectPtr, false);
							SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fPaneHandle,
								(IntPtr)AppNegotiateFunctionCode.PlaceWindowAdjacentToRect, tempRectPtr);
							Marshal.FreeHGlobal(tempRectPtr);
						}
						Marshal.FreeHGlobal(fcaRect);
						// Writing the altered WINDOWPOS back makes the window take the shrunken
						// bounds.
						Marshal.StructureToPtr(appPos, lParam, false);
						this.fSizing = false;
					}
				}
			}
			return (IntPtr)1;
		}


		/// <summary>
		/// A non-head forwards the request along previous handles and returns the head's answer, so
		/// only the head recomputes. The head returns 1 only when connected.
		/// </summary>
		internal IntPtr DoRecalcPaneLayout()
		{
			IntPtr result = IntPtr.Zero;

			if (this.fPrevHandle != IntPtr.Zero)
				result = SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fPrevHandle,
					(IntPtr)AppNegotiateFunctionCode.RecalcPaneLayout, IntPtr.Zero);
			else
			{
				WindowsAPI.RECT tempRect;
				// Ignored while the head is already resizing, which covers the nested call its own
				// SetWindowPos can trigger.
				if (this.fSizing)
					return IntPtr.Zero;

				if (this.fConnected)
				{
					result = (IntPtr)1;
					WindowsAPI.RECT paneRect;
					WindowsAPI.SetRectEmpty(out paneRect);
					IntPtr paneRectPtr = Marshal.AllocHGlobal(Marshal.SizeOf(paneRect));
					Marshal.StructureToPtr(paneRect, paneRectPtr, false);
					if (SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fPaneHandle,
						(IntPtr)AppNegotiateFunctionCode.GetReservedRect, paneRectPtr) == (IntPtr)1)
					{
						paneRect = (WindowsAPI.RECT)Marshal.PtrToStructure(paneRectPtr, typeof(WindowsAPI.RECT));
						WindowsAPI.RECT parentRect;
						// Without a full client area yet, the application window's current rect in
						// parent client coordinates is taken as the full area.
						if (WindowsAPI.IsRectEmpty(ref this.fFullClientAreaRect))
						{
							WindowsAPI.WINDOWINFO wi;
							WindowsAPI.GetWindowInfo(WindowsAPI.GetParent(this.fAppHandle), out wi);
							parentRect = wi.rcClient;
							WindowsAPI.GetWindowRect(this.fAppHandle, out this.fFullClientAreaRect);
							WindowsAPI.OffsetRect(ref this.fFullClientAreaRect, -parentRect.Left, -parentRect.Top);
						}
						// Example: full rect 0,0-1000,800 with margins left 200 and bottom 100
						// leaves 200,0-1000,700 for the application window.
						tempRect = this.fFullClientAreaRect;
						tempRect.Left = tempRect.Left + paneRect.Left;
						tempRect.Top = tempRect.Top + paneRect.Top;
						tempRect.Right = tempRect.Right - paneRect.Right;
						tempRect.Bottom = tempRect.Bottom - paneRect.Bottom;
						// Raised before SetWindowPos so DoWindowPosChanging lets this move through
						// unaltered.
						this.fSizing = true;
						WindowsAPI.SetWindowPosAndRestoreStyle(this.fAppHandle, IntPtr.Zero,
							tempRect.Left, tempRect.Top, tempRect.Right - tempRect.Left, tempRect.Bottom - tempRect.Top,
							(int)(WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE));
						IntPtr winParent = WindowsAPI.GetParent(fAppHandle);
						// The parent is repainted only when visible and not the desktop window.
						if (WindowsAPI.IsWindowVisible(winParent))
						{
							if (winParent != IntPtr.Zero && winParent != WindowsAPI.GetDesktopWindow())
								WindowsAPI.Invalidate(winParent);
						}
						this.fPreviewAreaRect = tempRect;
						IntPtr tempRectPtr = Marshal.AllocHGlobal(Marshal.SizeOf(tempRect));
						Marshal.StructureToPtr(tempRect, tempRectPtr, false);
						SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fPaneHandle,
							(IntPtr)AppNegotiateFunctionCode.PlaceWindowAdjacentToRect, tempRectPtr);
						Marshal.FreeHGlobal(tempRectPtr);
						this.fSizing = false;
					}
					Marshal.FreeHGlobal(paneRectPtr);
				}
				else
				{
					// A disconnected head gives the application window back its full client area,
					// with no margins.
					this.fSizing = true;
					tempRect = this.fFullClientAreaRect;
					WindowsAPI.SetWindowPosAndRestoreStyle(this.fAppHandle, IntPtr.Zero,
						tempRect.Left, tempRect.Top, tempRect.Right - tempRect.Left, tempRect.Bottom - tempRect.Top,
						(int)(WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE));
					this.fPreviewAreaRect = tempRect;
					this.fSizing = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Moves chain state to another controller or takes it from one. With a non-zero swapHandle
		/// the rects and both links are packed into an unmanaged block sent with msgSwapController
		/// to that window, freed after the send, and this controller detaches by clearing its next
		/// link and connection. With a zero swapHandle, a non-null lParam supplies that state and
		/// this controller becomes connected with fresh handles.
		/// </summary>
		internal void SwapController(IntPtr swapHandle, IntPtr wParam, IntPtr lParam)
		{
			AppWindowControllerParam temp = new AppWindowControllerParam();
			IntPtr ptrStructure;

			if (swapHandle != IntPtr.Zero)
			{
				temp.FullClientAreaRect = this.fFullClientAreaRect;
				temp.PreviewAreaRect = this.fPreviewAreaRect;
				temp.PrevHandle = this.fPrevHandle;
				temp.NextHandle = this.fNextHandle;

				this.fNextHandle = IntPtr.Zero;
				this.fConnected = false;
				ptrStructure = Marshal.AllocHGlobal(Marshal.SizeOf(temp));
				Marshal.StructureToPtr(temp, ptrStructure, false);
				SubclassMessages.msgSwapController.SendMessage(swapHandle, wParam, ptrStructure);
				Marshal.FreeHGlobal(ptrStructure);
			}
			else // swapHandle = 0
			{
				if (lParam != IntPtr.Zero)
				{
					temp = (AppWindowControllerParam)Marshal.PtrToStructure(lParam, typeof(AppWindowControllerParam));
					this.fFullClientAreaRect = temp.FullClientAreaRect;
					this.fPreviewAreaRect = temp.PreviewAreaRect;
					this.fPrevHandle = temp.PrevHandle;
					this.fNextHandle = temp.NextHandle;
					this.fConnected = true;
					if (this.fAppWindow != null)
						this.fAppHandle = this.fAppWindow.Handle;
					if (this.fContainerPane != null)
						this.fPaneHandle = this.fContainerPane.ObdelixHandle;
				}

				// Mode 0 takes the sender's place in the chain: both former neighbours are pointed
				// at this pane.
				if (wParam == IntPtr.Zero)
				{
					if (this.fPrevHandle != IntPtr.Zero)
						SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fPrevHandle,
							(IntPtr)AppNegotiateFunctionCode.ReplaceNextWindow, this.fPaneHandle);
					if (this.fNextHandle != IntPtr.Zero)
						SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fNextHandle,
							(IntPtr)AppNegotiateFunctionCode.ReplacePrevWindow, this.fPaneHandle);
				}
				else if (wParam == (IntPtr)1)
				{
					// Mode 1 links the received previous pane to the received next pane, points
					// that next pane at this one, and drops this pane's previous link so it
					// becomes the head.
					if (temp.PrevHandle != IntPtr.Zero)
						SubclassMessages.msgNegotiateWindowPane.SendMessage(temp.PrevHandle,
							(IntPtr)AppNegotiateFunctionCode.ReplaceNextWindow, temp.NextHandle);
					if (temp.NextHandle != IntPtr.Zero)
						SubclassMessages.msgNegotiateWindowPane.SendMessage(temp.NextHandle,
							(IntPtr)AppNegotiateFunctionCode.ReplacePrevWindow, this.fPaneHandle);
					this.fPrevHandle = IntPtr.Zero;
					// Without a next pane it tries to attach on top of the received previous pane;
					// if accepted, it copies that pane's full client area and main position.
					if (this.fNextHandle == IntPtr.Zero)
					{
						this.fNextHandle = SubclassMessages.msgNegotiateWindowPane.SendMessage(temp.PrevHandle,
							(IntPtr)AppNegotiateFunctionCode.AddCustomWindowToTop, this.fPaneHandle);
						if (this.fNextHandle != IntPtr.Zero)
						{
							IntPtr fcaRect = Marshal.AllocHGlobal(Marshal.SizeOf(this.fFullClientAreaRect));
							SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fNextHandle,
								(IntPtr)AppNegotiateFunctionCode.GetFullClientArea, fcaRect);
							this.fFullClientAreaRect = (WindowsAPI.RECT)Marshal.PtrToStructure(fcaRect, typeof(WindowsAPI.RECT));
							Marshal.FreeHGlobal(fcaRect);
							if (this.fAppWindow != null)
								WindowsAPI.RectToWindowPos(this.fFullClientAreaRect, ref this.fAppWindow.MainPos);
							this.fConnected = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Joins an existing chain as its new head: siblings of the application window, in
		/// GetWindow order, are offered AddCustomWindowToTop until one answers with its handle, and
		/// the loop ends when GetWindow returns zero. Returns true only if a chain was joined;
		/// fConnected is set whenever both pane and window exist, leaving a lone head otherwise.
		/// </summary>
		internal bool Connect()
		{
			bool result = false;
			this.fNextHandle = IntPtr.Zero;
			this.fPrevHandle = IntPtr.Zero;

			if ((this.fContainerPane != null) && (this.fAppWindow != null))
			{
				this.fAppHandle = this.fAppWindow.Handle;
				this.fPaneHandle = this.fContainerPane.ObdelixHandle;
				this.fConnected = true;
				if (this.fAppHandle != IntPtr.Zero)
				{
					for (IntPtr hWnd = WindowsAPI.GetWindow(WindowsAPI.GetParent(this.fAppHandle), (uint)WindowsAPI.GWC.GW_CHILD); hWnd.ToInt32() > 0; hWnd = WindowsAPI.GetWindow(hWnd, (uint)WindowsAPI.GWC.GW_HWNDNEXT))
					{
						if (hWnd != this.fPaneHandle)
						{
							this.fNextHandle = SubclassMessages.msgNegotiateWindowPane.SendMessage(hWnd,
								(IntPtr)AppNegotiateFunctionCode.AddCustomWindowToTop, this.fPaneHandle);
							if (this.fNextHandle != IntPtr.Zero)
							{
								break;
							}
						}
					}
				}

				// The full client area is taken over from the former head, and the application
				// window's main position is reset to it.
				if (this.fNextHandle != IntPtr.Zero)
				{
					IntPtr fcaRect = Marshal.AllocHGlobal(Marshal.SizeOf(this.fFullClientAreaRect));
					SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fNextHandle,
						(IntPtr)AppNegotiateFunctionCode.GetFullClientArea, fcaRect);
					this.fFullClientAreaRect =
						(WindowsAPI.RECT)Marshal.PtrToStructure(fcaRect, typeof(WindowsAPI.RECT));
					Marshal.FreeHGlobal(fcaRect);
					if (this.fAppWindow != null)
						WindowsAPI.RectToWindowPos(this.fFullClientAreaRect, ref this.fAppWindow.MainPos);
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Unlinks this pane by pointing its neighbours at each other, then relays out: with
		/// fConnected already false a head restores the application window's full area, while a
		/// non-head passes the request to the head. Handles and the full area are cleared only
		/// afterwards, because the relayout still reads them. Always returns true.
		/// </summary>
		internal bool Disconnect()
		{
			this.fConnected = false;
			if (this.fPrevHandle != IntPtr.Zero)
				SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fPrevHandle,
					(IntPtr)AppNegotiateFunctionCode.ReplaceNextWindow, this.fNextHandle);
			if (this.fNextHandle != IntPtr.Zero)
				SubclassMessages.msgNegotiateWindowPane.SendMessage(this.fNextHandle,
					(IntPtr)AppNegotiateFunctionCode.ReplacePrevWindow, this.fPrevHandle);

			this.DoRecalcPaneLayout();
			this.fAppHandle = IntPtr.Zero;
			this.fPrevHandle = IntPtr.Zero;
			this.fNextHandle = IntPtr.Zero;
			WindowsAPI.SetRectEmpty(out this.fFullClientAreaRect);
			return true;
		}

	}
}
