/*
 * Subclasses a host window: WndProc sees each message of the window whose handle is assigned,
 * forwards most of them to the procedure saved in OldWindowProc, and answers a set of
 * SubclassMessages that let several subclassers of one window unlink from the chain, exchange form
 * and region parameters and keep position data in step. MainPos, ScreenPos, OldWindowProc and
 * NewWindowProc are shared between WndProc, ObdelixRefresh and the procedure-swapping helpers.
 * NewWindowProc must be set, by SetAddress or SetNewWindowProc, before the comparisons against it
 * mean anything. SetClippingStyle saves window styles that RestoreClippingStyle writes back.
 * ObdelixAppWindowBehaviour is a process-wide hook that WndProc calls on destroy, show and hide
 * events when one has been set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Security;
using System.Security.Permissions;

namespace ObroVik.Extensions
{
	#region ObdelixAppWindow
	/// <summary>
	/// Represents a regions surface.
	/// </summary>
	/// <exclude/>
	internal class ObdelixAppWindow : ObdelixAppWindowCustom
    {
		#region help types
		/// <summary>
		/// Pairs a window handle with the style value returned by SetClipStyles, so
		/// RestoreClippingStyle can write that value back later.
		/// </summary>
		private struct ClipWindow
		{
			internal IntPtr handle;
			internal WindowsAPI.WindowStyles styles;
		}
		#endregion
		#region private fields
		private OBDELIXForm fOwner = null;
		private ObdelixContainerPane fPane = null;
		/// <summary>
		/// Filled by SetClippingStyle and emptied by RestoreClippingStyle.
		/// </summary>
		private List<ClipWindow> clipWindows = new List<ClipWindow>();
		/// <summary>
		/// Last known position of the subclassed window. It is set from WM_WINDOWPOSCHANGING,
		/// msgSetContainer and msgSetMainPos, returned by msgGetAppWindowPos, and used by
		/// ObdelixRefresh when Utils.GetRefreshPos fails.
		/// </summary>
		internal WindowsAPI.WINDOWPOS MainPos = new WindowsAPI.WINDOWPOS();
		/// <summary>
		/// Copied over the WINDOWPOS of a sizing WM_WINDOWPOSCHANGING and sent with msgWMISetPos;
		/// OldScreenPos holds the value it had just before that copy.
		/// </summary>
		internal WindowsAPI.WINDOWPOS ScreenPos = new WindowsAPI.WINDOWPOS();
		internal WindowsAPI.WINDOWPOS OldScreenPos = new WindowsAPI.WINDOWPOS();
		internal bool WindowUnicode = true;
		/// <summary>
		/// While true, every message except WM_NULL goes straight to the old procedure without any
		/// handling here.
		/// </summary>
		public bool GettingAddress = false;
		/// <summary>
		/// Invoked by DoNegotiateWindowMessage. With several subscribers, C# multicast rules return
		/// only the last handler's result.
		/// </summary>
		AppWindowMessageHandler negotiateWindowMessage = null;
		internal event AppWindowMessageHandler OnNegotiateWindowMessage
		{
			// Synchronized on an instance accessor locks this object, so concurrent add and remove
			// calls cannot lose a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				negotiateWindowMessage = (AppWindowMessageHandler)Delegate.Combine(negotiateWindowMessage, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				negotiateWindowMessage = (AppWindowMessageHandler)Delegate.Remove(negotiateWindowMessage, value);
			}
		}
		#endregion 

		#region ctor & dtor
		/// <summary>
		/// Initializes a new instance of the <see cref="ObdelixAppWindow"/> class.
		/// </summary>
		/// <param name="owner">An <see cref="OBDELIXForm"/> object that owns this instance.</param>
		public ObdelixAppWindow(OBDELIXForm owner)
			: base()
		{
			fOwner = owner;
		}

		/// <summary>
		/// Release all resources used by this instance.
		/// </summary>
		public override void Dispose()
		{
			// After this, the Pane getter keeps returning whatever pane it had already cached.
			fOwner = null;
			base.Dispose();
		}
		#endregion

		#region private methods
		/// <summary>
		/// Lets the owner's container pane recompute its layout after MainPos has changed; it does
		/// nothing when the owner has no pane.
		/// </summary>
		internal void ResizeTaskPane()
		{
			if (fOwner.ContainerPane != null)
				fOwner.ContainerPane.DoResize(false);
		}
		#endregion

		#region override
		/// <summary>
		/// Gets or sets the Handle of the regions surface.
		/// </summary>
		internal override IntPtr Handle
		{
			// Setting the handle also caches its parent and whether it is a Unicode window, so
			// InitMainPos needs this setter to have run first.
			get{return fHandle;}
			set
			{
				fHandle = value;
				Parent = WindowsAPI.GetParent(fHandle);
				WindowUnicode = WindowsAPI.IsWindowUnicode(fHandle);
			}
		}
        /// <summary>
        /// Takes the owner's ContainerPane on the first read that finds one and keeps it
        /// afterwards, even if the owner's pane later changes.
        /// </summary>
        internal ObdelixContainerPane Pane
		{
			get
			{
				if (fPane == null && fOwner != null)
				    fPane = fOwner.ContainerPane;
                return fPane;
			}
		}
		internal OBDELIXForm Owner
		{
			get{return fOwner;}
		}
		/// <summary>
		/// Item types for which ObdelixRefresh repositions the window even while the host window is
		/// not visible.
		/// </summary>
		int[] RefreshItems = new int[] {
			12, 14, 16, 33,
			15, 17, 19, 32,
			4, 1, 2, 3, 11, 5, 6, 7, 8, 9,
			21, 41, 51, 110
		};

		/// <summary>
		/// Each branch either returns early with its own result or falls through to the single
		/// CallWindowProc at the end. Any exception is logged, and the message then goes to
		/// DefWindowProc instead of the old procedure.
		/// </summary>
		internal override IntPtr WndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam)
		{
			IntPtr tmpResult = IntPtr.Zero;
			int tmpResult2 = 0;
			try
			{
				// Checked before GettingAddress, so a WM_NULL is logged even while the address is
				// being obtained.
				if (uMsg == WindowsAPI.WM_NULL)
				{
					Log.AddMessage("AppWindow.WndProc: Message = NULL");
					return WindowsAPI.CallWindowProc(OldWindowProc, hwnd, uMsg, wParam, lParam);
				}

				if (GettingAddress)
				{
					return WindowsAPI.CallWindowProc(OldWindowProc, hwnd, uMsg, wParam, lParam);
				}

				// The behaviour hook is notified, and the message still falls through to the old
				// procedure.
				if (uMsg == WindowsAPI.WM_DESTROY)
				{
					Log.AddMessage("AppWindow.WM_DESTROY: send msgObdelixDestroyEmbededWindow");
					if (ObdelixAppWindowBehaviour.Singleton != null)
						ObdelixAppWindowBehaviour.Singleton.WM_DESTROY(hwnd, uMsg, wParam, lParam, this);
				}
				else if (uMsg == WindowsAPI.WM_SHOWWINDOW)
				{
					// A zero wParam in WM_SHOWWINDOW means the window is being hidden.
					bool hide = ((int)wParam == 0);
					if (ObdelixAppWindowBehaviour.Singleton != null && hide)
					{
						ObdelixAppWindowBehaviour.Singleton.WM_SHOWWINDOW_HIDE(hwnd, uMsg, wParam, lParam, this);
					}
					else if (ObdelixAppWindowBehaviour.Singleton != null)
					{
						ObdelixAppWindowBehaviour.Singleton.WM_SHOWWINDOW_SHOW(hwnd, uMsg, wParam, lParam, this);
					}
					Log.AddMessage("AppWindow.WM_SHOWWINDOW " + wParam.ToString());
				}
				else if (uMsg == WindowsAPI.WM_SETREDRAW)
				{
					// For this item type on host versions below 14, a request to stop redrawing
					// (wParam zero) is swallowed with zero and never reaches the old procedure.
					if (wParam == System.IntPtr.Zero && fOwner.ItemType == 10 && fOwner.HostVersion < 14) return System.IntPtr.Zero;
				}
				else if (uMsg == WindowsAPI.WM_PARENTNOTIFY)
				{
					// Shifting left and then right by 16 keeps the sign-extended low word, which
					// carries the child event. For example, wParam 0x00010002 gives 2, which is
					// WM_DESTROY.
					int cmd = ((int)wParam << 16 >> 16);
					if (cmd == WindowsAPI.WM_DESTROY)
					{
						if (ObdelixAppWindowBehaviour.Singleton != null)
						{
							ObdelixAppWindowBehaviour.Singleton.WM_PARENTNOTIFY_DESTROY(hwnd, uMsg, wParam, lParam, this);
						}
					}
				}

				//+++++++++++ user/designer messages
				#region user/designer messages
				else if (uMsg == (int) SubclassMessages.msgRemovingWndProc)
				{
					// Senders pass the replacement procedure in wParam and the one being removed
					// in lParam. If this instance forwards to the removed procedure, it relinks to
					// the replacement and returns 1 so the sender need not call SetWindowLong.
					// Otherwise the message travels on down the chain.
					if (lParam == OldWindowProc)
					{
						OldWindowProc = wParam;
						return (IntPtr)1;
					}
				}
                else if (uMsg == (int)SubclassMessages.msgNegotiateWindowPane)
                {
					// Answered only when the owner supports adjacent windows; otherwise it is
					// forwarded.
					if (fOwner != null && fOwner.IsSupportAdjacentWindow())
                        return DoNegotiateWindowMessage(uMsg, wParam, lParam);
                }
				else if (uMsg == (int) SubclassMessages.msgUpdateClipRegion)
				{
					// The old procedure also receives the message, but its result is ignored and
					// 77 is returned instead.
					if (Owner != null)
						Owner.UpdateRegion(wParam, lParam);
					WindowsAPI.CallWindowProc(OldWindowProc, hwnd, uMsg, wParam, lParam);
					return (IntPtr)77;
				}
				else if (uMsg == WindowsAPI.WM_WINDOWPOSCHANGING)
				{
					WindowsAPI.WINDOWPOS Pos = ObdelixMarshal.PtrToWINDOWPOS(lParam);
						
					bool world = fOwner != null && fOwner.IsSupportAdjacentWindow();

					// The size is treated as present when cx + cy is positive. A move with no size
					// (moved is false only when both SWP_NOSIZE and SWP_NOMOVE are set) is
					// recorded in MainPos.
					bool sized =  Pos.cx + Pos.cy > 0;
					bool moved = (Pos.flags & WindowsAPI.SWP_NOSIZE) <= 0
						|| (Pos.flags & WindowsAPI.SWP_NOMOVE) <= 0;
					if (!sized && moved)
					{
						MainPos = Pos;
					}

					bool pos =  (Pos.flags & WindowsAPI.SWP_NOREDRAW) <= 0
						|| (Pos.flags & WindowsAPI.SWP_FRAMECHANGED) <= 0;

					// Since && binds tighter than ||, this reads as (sized && pos) || world.
					if (sized && pos || world)
					{
						if (world)
							DoNegotiateWindowMessage(uMsg, wParam, lParam);
						else
						{
							// The requested position is kept in MainPos, and then the WINDOWPOS in
							// lParam is overwritten with ScreenPos. The old procedure and the
							// system therefore see ScreenPos rather than the requested rectangle.
							MainPos = Pos;

							OldScreenPos = ScreenPos;
							if (fOwner.ContainerPane != null) fOwner.ContainerPane.RecalcScreenPosition();
							ObdelixMarshal.SaveToExistsPtr(ScreenPos, lParam);

							ResizeTaskPane();
						}

						// Forwarded only after lParam has been rewritten, so the old procedure
						// sees the adjusted position.
						tmpResult = WindowsAPI.CallWindowProc(OldWindowProc, hwnd, uMsg, wParam, lParam);

						IntPtr intPtr = ObdelixMarshal.NewPtr(ScreenPos);
						try
						{
							// The rest of the chain is asked msgExists. Only when nobody there
							// answers 77 is a copy of ScreenPos sent with msgWMISetPos; the
							// unmanaged copy is freed in finally either way.
							if ((int)WindowsAPI.CallWindowProc(OldWindowProc, hwnd, (int)SubclassMessages.msgExists, IntPtr.Zero, IntPtr.Zero) != 77)
								WindowsAPI.CallWindowProc(OldWindowProc, hwnd, (int)SubclassMessages.msgWMISetPos, IntPtr.Zero, intPtr);
						}
						finally
						{
							Marshal.FreeHGlobal(intPtr);
						}
						return tmpResult;
					}
					else
					{
						// Neither sized nor negotiated: only the show and hide flags go to the
						// behaviour hook, and the message falls through.
						bool show = (Pos.flags & WindowsAPI.SWP_SHOWWINDOW) > 0;
						bool hide = (Pos.flags & WindowsAPI.SWP_HIDEWINDOW) > 0;

						if (ObdelixAppWindowBehaviour.Singleton != null)
						{
							if (show)
							{
								ObdelixAppWindowBehaviour.Singleton.SHOW_WHEN_WINDOWPOSCHANGING(this);
							}
							if (hide)
							{
								ObdelixAppWindowBehaviour.Singleton.HIDE_WHEN_WINDOWPOSCHANGING(this);
							}
						}
					}
				}
				else if (uMsg == WindowsAPI.WM_WINDOWPOSCHANGED)
				{
					// The old procedure runs first, so DoAfterResize sees the window at its new
					// size.
					tmpResult = WindowsAPI.CallWindowProc(OldWindowProc, hwnd, uMsg, wParam, lParam);
					if (Pane != null)
						Pane.DoAfterResize();
					return tmpResult;
				}
				else if (uMsg == (int)SubclassMessages.msgUpdateFormParam)
				{
					if (fOwner.Container != null)
					{
						fOwner.ContainerForm.UpdateParam(lParam);
					}
				}
				else if (uMsg == (int)SubclassMessages.msgObdelixCommand)
				{
					// wParam selects a sub-command. 77 is returned only when that sub-command
					// reports success; otherwise the message reaches the old procedure.
					if ((int)wParam == 166)
					{
						if (Pane != null && Pane.HighlightRequest(lParam))
							return (IntPtr)77;
					}
					else if ((int)wParam == 177)
					{
						if (Pane.ContainerForm.ActivateClientLayout()) return (IntPtr)77;
					}
					else if ((int)wParam == 211)
					{
						WindowsAPI.POINT m = (WindowsAPI.POINT)Marshal.PtrToStructure(lParam, typeof(WindowsAPI.POINT));
						if (Owner.VerifyConstraints(WindowsAPI.GetNetPoint(m))) return (IntPtr)77;
					}
					else if ((int)wParam == 311)
					{
						// lParam packs two 16-bit values, the low word first. For example,
						// 0x00C80064 gives 100 and 200.
						long l = (long)lParam;
						Pane.SetSplitterMove((short)(l & 0xFFFF), (short)((l & 0xFFFF0000) >> 0x10));
					}
					else if ((int)wParam == 344)
					{
						if (fOwner.ContainerForm.Count <= 1 && fOwner.fIsClientLayout) fOwner.Hide();
					}
				}
				#endregion
				#region user/designer messages
				else if (uMsg == (int)SubclassMessages.msgExists)
				{
					// Answers 77 when wParam is zero or equals the owner's ItemType, and zero
					// otherwise. Either way it returns without forwarding, so the first subclasser
					// reached always ends the query.
					tmpResult = (IntPtr)77;
					if ((int)wParam != 0)
						if ((int)wParam != Owner.ItemType) tmpResult = IntPtr.Zero;

					return tmpResult;
				}
				else if (uMsg == (int)SubclassMessages.msgExistsLayout)
				{
					// On a match, the pane handle is written to the pointer in lParam when one is
					// supplied.
					if ((int)wParam == (int)fOwner.ObdelixLayout && !Owner.IsClientLayout)
					{
						if (lParam != IntPtr.Zero) Marshal.WriteIntPtr(lParam, Pane.ObdelixHandle);
						return (IntPtr)77;
					}
				}
				else if (uMsg == (int)SubclassMessages.msgExistServiceForm)
				{
					if (fOwner.ObdelixLayout == OBDELIXWindowLayout.Client && fOwner.ContainerForm != null)
					{
						if (fOwner.ContainerForm.ExistClientLayout()) return (IntPtr)77;
					}
				}
				else if (uMsg == (int)SubclassMessages.msgHideAllRegionForms)
				{
					tmpResult = WindowsAPI.CallWindowProc(OldWindowProc, hwnd, uMsg, wParam, lParam);
                    if (fOwner.ContainerForm != null)
                        fOwner.ContainerForm.HideAllForm();
					return tmpResult;
				}
				else if (uMsg == (int)SubclassMessages.msgGetTypeSublass)
				{
					// Returned directly without forwarding.
					return (IntPtr)101;
				}
				else if (uMsg == (int)SubclassMessages.msgAddForm)
				{
					// Only the subclasser whose ItemType and layout match the parameter handles
					// this. The container is created on demand, and when it is empty the owner's
					// own form is added first. The sending form is added unless it is the owner
					// itself. The result is 77 if a form was added and 0 if not, and both stop the
					// chain.
					ObdelixFormParam Param = ObdelixMarshal.PtrToObdelixFormParam(lParam);

					if (fOwner.ItemType == Param.ItemType
						&& fOwner.ObdelixLayout == Param.Layout)
					{
						if (fOwner.fContainer == null)
						{
							fOwner.fContainer = new ObdelixContainer(fOwner);
						}

						fOwner.InitFormParamStructure();

						if (fOwner.fContainer.Count == 0)
						{
							// Add OBDELIXForm
							fOwner.fContainer.AddForm(fOwner.FormParam);
						}

						if (Param.FormHandle != fOwner.Handle)
						{
							fOwner.fContainer.AddForm(Param);
							fOwner.fContainerPane.SetItemsList();
							fOwner.UpdateDockLayout();

							tmpResult2 = 77;
						}

						return (IntPtr)tmpResult2;
					}
				}
				else if (uMsg == (int)SubclassMessages.msgSetActivate)
				{
					ObdelixFormParam Param = ObdelixMarshal.PtrToObdelixFormParam(lParam);

					if (fOwner.ItemType == Param.ItemType
						&& fOwner.ObdelixLayout == Param.Layout)
					{
						if (fOwner.fContainer != null)
						{
							int Index = fOwner.fContainer.GetIndex(Param);
							if (Index >= 0)
							{
								fOwner.FormRegion.fState = ObdelixInternalRegionState.ssNormal;
								fOwner.ObdelixExtract(Index);
								return (IntPtr)77;
							}
						}
					}
				}
				else if (uMsg == (int)SubclassMessages.msgSetContainer)
				{
					var Param = new ObdelixFormParam();
					Param.MainPos = new WindowsAPI.WINDOWPOS();

					// This overwrites the structure built just above with the one read from
					// lParam.
					Param = ObdelixMarshal.PtrToObdelixFormParam(lParam);

					if (fOwner.ItemType == Param.ItemType && fOwner.ObdelixLayout == Param.Layout)
					{
						// Forms move into the container only once the count reaches
						// MinFormOnContainerWhenShowHeader. fInjected, MainPos and the reply of 77
						// are set in either case.
						if (Param.Count >= fOwner.MinFormOnContainerWhenShowHeader)
						{
							if (fOwner.fContainer == null)
							{
								fOwner.fContainer = new ObdelixContainer(fOwner);
							}

							fOwner.ContainerForm.MoveList(Param.List, Param.Count);

							fOwner.fContainerPane.Show();
						}

						fOwner.fInjected = true;

						tmpResult2 = 77;
						MainPos = Param.MainPos;

						// wParam optionally points to an ObdelixRegionParam carrying size and
						// state.
						if (wParam != IntPtr.Zero)
						{
							ObdelixRegionParam regionParam = (ObdelixRegionParam)Marshal.PtrToStructure(wParam, typeof(ObdelixRegionParam));
							if (!fOwner.EnableSize)
								fOwner.SetUserSize(regionParam.Size);
							fOwner.FormRegion.Size = regionParam.Size;
							// Masking with 3 keeps the two low bits of the state. For example, 6
							// gives 2.
							int regionState = ((int) regionParam.State) & 3;
							fOwner.FormRegion.fState = (ObdelixInternalRegionState) regionState;
						}

						Owner.UpdateDockLayout(true);
						fOwner.ShowOnTop();

						return (IntPtr)tmpResult2;
					}
				}
				else if (uMsg == (int)SubclassMessages.msgDeleteForm)
				{
					ObdelixFormParam Param = ObdelixMarshal.PtrToObdelixFormParam(lParam);

					if (fOwner.ItemType == Param.ItemType && fOwner.ObdelixLayout == Param.Layout)
					{
						if (fOwner.fContainer != null)
						{
							if (fOwner.ContainerForm.Count > 0)
							{
								fOwner.ContainerForm.DeleteForm(Param);
								fOwner.ContainerPane.SetItemsList();
								return (IntPtr)77;
							}
						}
					}
				}
				else if (uMsg == (int)SubclassMessages.msgGetAppWindowPos)
				{
					// A nonzero wParam names a layout to match. A zero wParam means answer only if
					// this instance's procedure is the one currently installed on the window.
					if (wParam != IntPtr.Zero)
					{
						if (!fOwner.IsClientLayout && (int)wParam == (int)fOwner.ObdelixLayout)
						{
							ObdelixMarshal.SaveToExistsPtr(MainPos, lParam);
							return (IntPtr)77;
						}
					}
					else
					{
						IntPtr lOldProc = IntPtr.Zero;
						lOldProc = WindowsAPI.GetWindowLongCheckUnicode(Handle, WindowsAPI.GWL_WNDPROC);
						if (lOldProc == NewWindowProc)
						{
							ObdelixMarshal.SaveToExistsPtr(MainPos, lParam);
							return (IntPtr)77;
						}
					}
				}
				else if (uMsg == (int)SubclassMessages.msgGetRegionParam)
				{
					// lParam carries the layout and wParam points to the buffer that receives the
					// region parameters.
					if ((int)fOwner.ObdelixLayout == (int)lParam)
					{
						if (wParam != IntPtr.Zero)
						{
							ObdelixRegionParam regionParam = new ObdelixRegionParam();

							if (!fOwner.EnableSize)
								fOwner.FormRegion.UpdateParam();

							regionParam.State = fOwner.FormRegion.State; 
							regionParam.Size = fOwner.FormRegion.Size;
							Marshal.StructureToPtr(regionParam, wParam, false);
							return (IntPtr)77;
						}
					}
				}
				else if (uMsg == (int)SubclassMessages.msgSetRegionParam)
				{
					if ((int)fOwner.ObdelixLayout == (int)lParam)
					{
						if (wParam != IntPtr.Zero)
						{
							ObdelixRegionParam regionParam = new ObdelixRegionParam();
							regionParam = (ObdelixRegionParam)Marshal.PtrToStructure(wParam, typeof(ObdelixRegionParam));
							// The values are applied only once the owner is injected, but 77 is
							// returned either way, so the chain stops here.
							if (fOwner.Injected)
							{
								fOwner.FormRegion.State = regionParam.State;
								fOwner.FormRegion.Size = regionParam.Size;
							}
							return (IntPtr)77;
						}
					}
				}
				else if (uMsg == (int)SubclassMessages.msgGetRegionSize)
				{
					if ((int)fOwner.ObdelixLayout == (int)lParam && Pane != null)
					{
						if (wParam != IntPtr.Zero)
						{
							ObdelixRegionParam regionParam = new ObdelixRegionParam();
							fOwner.FormRegion.UpdateParam();
							// The pane's user size is used, and for top and bottom layouts the
							// header height is added while the header is visible.
							if (Pane != null) fPane.GetUserSize(ref regionParam.Size);
							if ((Owner.ObdelixLayout == OBDELIXWindowLayout.Top || Owner.ObdelixLayout == OBDELIXWindowLayout.Bottom || Owner.ObdelixLayout == OBDELIXWindowLayout.DockTop || Owner.ObdelixLayout == OBDELIXWindowLayout.DockBottom)
                                && fPane.IsHeaderVisible())
								regionParam.Size = regionParam.Size + fPane.HeaderHeight;
							regionParam.State = fOwner.FormRegion.State;
							Marshal.StructureToPtr(regionParam, wParam, false);
							return (IntPtr)77;
						}
					}
				}
				else if (uMsg == (int)SubclassMessages.msgSetLatestProc)
				{
					// For non-client layouts, this instance acts only if nothing further down
					// answers msgExists with 77. It then writes its OldWindowProc into lParam and
					// adopts the procedure read from wParam.
					if (fOwner.ObdelixLayout != OBDELIXWindowLayout.Client)
					{
						if (77 != (int)WindowsAPI.CallWindowProc(OldWindowProc, hwnd, (int)SubclassMessages.msgExists, IntPtr.Zero, IntPtr.Zero))
						{
							Marshal.WriteIntPtr(lParam, OldWindowProc);
							OldWindowProc = Marshal.ReadIntPtr(wParam);
							return (IntPtr)77;
						}
					}
					else
					{
						// Client layout: NewWindowProc is written into lParam, and msgSetNewProc
						// is sent through the whole window. If that send is not answered with 77
						// or throws, both buffers get back their original values and zero is
						// returned.
						IntPtr Old = Marshal.ReadIntPtr(wParam);
						IntPtr New = Marshal.ReadIntPtr(lParam);
						Marshal.WriteIntPtr(lParam, this.NewWindowProc);

						IntPtr T = IntPtr.Zero;
						try
						{
                            // Marshal.SizeOf of an IntPtr is the pointer size, enough for one
                            // procedure address.
                            T = Marshal.AllocHGlobal(Marshal.SizeOf(this.NewWindowProc));
							Marshal.WriteIntPtr(T, this.NewWindowProc);

							if ((int)WindowsAPI.SendMessage(hwnd, (int)SubclassMessages.msgSetNewProc, T, wParam) != 77)
								throw (new Exception("SendMessage(WM_ADXSETNEWPROC)"));
						}
						catch
						{
							Marshal.WriteIntPtr(wParam, Old);
							Marshal.WriteIntPtr(lParam, New);
							return (IntPtr)0;
						}
						finally
						{
							if (T != IntPtr.Zero)
								Marshal.FreeHGlobal(T);
						}
						return (IntPtr)77;
					}
				}
				else if (uMsg == (int)SubclassMessages.msgSetMainPos)
				{
					WindowsAPI.WINDOWPOS p = ObdelixMarshal.PtrToWINDOWPOS(lParam);
					MainPos = p;
					return (IntPtr)77;
				}
				else if (uMsg == (int)SubclassMessages.msgGetContainerForm)
				{
					if (fOwner != null)
					{
						ObdelixFormParam Param = ObdelixMarshal.PtrToObdelixFormParam(lParam);

						if (fOwner.ItemType == Param.ItemType && fOwner.ObdelixLayout == Param.Layout)
						{
							// A matching query gets 99 when the container is missing or empty, and
							// 55 when it holds forms.
							tmpResult2 = 99;
							if (fOwner.fContainer != null)
							{
								if (fOwner.fContainer.Count > 0)
								{
									tmpResult2 = 55;
								}
							}

							return (IntPtr)tmpResult2;
						}
					}
				}
				else if (uMsg == (int)SubclassMessages.msgDelProc)
				{
					// wParam and lParam point to procedure addresses. The instance whose
					// OldWindowProc equals the first address relinks to the second. IntSwapWndProc
					// sends this with NewWindowProc first, which removes that instance from the
					// chain.
					IntPtr p1;
					p1 = Marshal.ReadIntPtr(wParam);
					if (OldWindowProc == p1)
					{
						OldWindowProc = Marshal.ReadIntPtr(lParam);
						return (IntPtr)77;
					}
				}
				else if (uMsg == (int)SubclassMessages.msgSetNewProc)
				{
					IntPtr p1;
					p1 = Marshal.ReadIntPtr(wParam);
					if (OldWindowProc == p1)
					{
						OldWindowProc = Marshal.ReadIntPtr(lParam);
						return (IntPtr)77;
					}
				}
				else if (uMsg == (int)SubclassMessages.msgContainerRefresh)
				{
					// The low byte of wParam holds the layout, and the second byte holds the
					// refresh kind, left unshifted. For example, 0x0203 gives layout 3 and kind
					// 0x0200.
					if ((int)fOwner.ObdelixLayout == ((int)wParam & 0xFF))
					{
						if (Pane != null)
							Pane.ContainerRefresh((ObdelixRefreshKind) ((int)wParam & 0xFF00),
								false,	lParam);
						return (IntPtr)77;
					}
				}
				else if (uMsg == WindowsAPI.WM_UPDATEUISTATE && ((int)wParam & 0xFF) == 2)
				{
					if (Pane != null)
					{
						// The update is swallowed with zero when the pane refuses UI-state
						// updates.
						if (! Pane.EnableUpdateUIState()) return IntPtr.Zero;
					}
				}
				#endregion

				// Every branch that did not return reaches the old procedure here.
				tmpResult = WindowsAPI.CallWindowProc(OldWindowProc, hwnd, uMsg, wParam, lParam);

				return tmpResult;
			}
			#region try/catch
			catch (Exception ex)
			{
				Log.AddException(ex.Message, String.Format("AppWindow.WndProc({0:x}; {1:x}; {2:x})", uMsg, (int)wParam, (int)lParam));
				return WindowsAPI.DefWindowProc(hwnd, uMsg, wParam, lParam);
			}
			#endregion
		}

		/// <summary>
		/// The window is repositioned only when its handle is set and the host is visible or
		/// ignoreVisible holds. A nonzero negotiation result ends the work, with the host
		/// invalidated on versions below 15. Otherwise the window goes to Utils.GetRefreshPos's
		/// rectangle or, failing that, to MainPos, and is then invalidated.
		/// </summary>
		public void ObdelixRefresh()
		{
			using (LogIndent indent2 = new LogIndent("ObdelixRefresh"))
			{
				try
				{
					bool ignoreVisible = (fOwner.fItemType == 10 &&
							  (fOwner.HostVersion == 11 ||
                                fOwner.HostVersion == 12 ||
                                fOwner.HostVersion == 14))
						|| Array.IndexOf(RefreshItems, fOwner.fItemType) >= 0;

					if (Handle != IntPtr.Zero && (WindowsAPI.IsWindowVisible(fOwner.HostHandle) || ignoreVisible))
					{
						WindowsAPI.WINDOWPOS Pos = new WindowsAPI.WINDOWPOS();

						ObdelixContainerPane Panel = Pane;
						if (Panel != null) Panel.NeedResize();

						if (fOwner != null && fOwner.IsSupportAdjacentWindow())
						{
							IntPtr lResult = IntPtr.Zero;
							if (fOwner.Injected)
								lResult = DoNegotiateWindowMessage(
                                    (int)SubclassMessages.msgNegotiateWindowPane, 
                                    (System.IntPtr)6,
									IntPtr.Zero);
							else
								lResult = WindowsAPI.SendMessage(
                                    Handle, 
                                    (int)SubclassMessages.msgNegotiateWindowPane,
									(System.IntPtr)6, 
                                    IntPtr.Zero);

							if (lResult != IntPtr.Zero)
							{
								if (fOwner.HostVersion < 15)
									WindowsAPI.Invalidate(fOwner.HostHandle);
								return;
							}
						}

						try
						{
							if (Utils.GetRefreshPos(Handle, ref Pos))
								WindowsAPI.SetWindowPosAndRestoreStyle(Handle, IntPtr.Zero, 
									Pos.x, Pos.y, Pos.cx, Pos.cy, WindowsAPI.SWP_NOACTIVATE|WindowsAPI.SWP_NOZORDER);
							else
							{
								WindowsAPI.SetWindowPosAndRestoreStyle(Handle, IntPtr.Zero, 
									MainPos.x, MainPos.y,	MainPos.cx, MainPos.cy, 
									WindowsAPI.SWP_NOACTIVATE | WindowsAPI.SWP_NOZORDER);
								// When an emulated window exists, MainPos is also pushed to it
								// with msgWMISetPos.
								if (fOwner.fEmulateWindow != IntPtr.Zero)
								{
									IntPtr intPtr = ObdelixMarshal.NewPtr(MainPos);
									WindowsAPI.SendMessage(Handle, (int)SubclassMessages.msgWMISetPos, IntPtr.Zero, intPtr);
									Marshal.FreeHGlobal(intPtr);
								}
							}
						}
						catch (Exception ex)
						{
							Log.AddException(ex.Message, "AppWindow.ObdelixRefresh (SetWindowPos)");
						}
						WindowsAPI.Invalidate(Handle);
					}
				}
				#region try/catch
				catch (Exception ex)
				{
					Log.AddException(ex.Message, "AppWindow.ObdelixRefresh");
					// The error is logged and then passed on to the caller.
					throw (ex);
				}
				#endregion
			}
		}

		/// <summary>
		/// Saves the style returned by SetClipStyles for this window and, in a dock layout, for
		/// every visible child of the host, so RestoreClippingStyle can undo it.
		/// </summary>
		internal void SetClippingStyle()
		{
			var w = new ClipWindow();
			w.handle = fHandle;
			w.styles = WindowsAPI.SetClipStyles(fHandle);
			clipWindows.Add(w);

			if (fOwner != null && fOwner.IsDockLayout())
			{
				IntPtr firstSibling;
				// The loop walks the host's children from GW_CHILD through GW_HWNDNEXT and stops
				// at a null handle.
				for (firstSibling = WindowsAPI.GetWindow(
                        fOwner.HostHandle, 
                        (int)WindowsAPI.GWC.GW_CHILD); 
                        firstSibling.ToInt32() > 0; 
                        firstSibling = WindowsAPI.GetWindow(firstSibling, 
                        (int)WindowsAPI.GWC.GW_HWNDNEXT))
				{
					if (WindowsAPI.IsWindowVisible(firstSibling))
					{
						var w1 = new ClipWindow();
						w1.handle = firstSibling;
						w1.styles = WindowsAPI.SetClipStyles(firstSibling);
						clipWindows.Add(w1);
					}
				}
			}
		}

		internal void RestoreClippingStyle()
		{
			// Only windows that still exist are restored, and the list is cleared afterwards.
			if (clipWindows != null && clipWindows.Count > 0)
			{
				foreach (ClipWindow w in clipWindows)
					if (WindowsAPI.IsWindow(w.handle))
						WindowsAPI.SetClipStyles(w.handle, w.styles);
				clipWindows.Clear();
			}
		}

		#endregion

		#region unicoe only
		#region unicoe only help
		/// <summary>
		/// Both structs have one field, so marshaling a DelegatePtr and reading it back as a
		/// FunctionPtr turns the delegate into its native function pointer.
		/// </summary>
		private struct DelegatePtr
		{
			public Delegate addr;
		}
		private struct FunctionPtr
		{
			public IntPtr addr;
		}
		#endregion

		/// <summary>
		/// The marshaler writes a native thunk address for NewWindowProcDelegate into unmanaged
		/// memory, which is read back into NewWindowProc. That address stays valid only while the
		/// delegate remains reachable.
		/// </summary>
		public IntPtr SetAddress(IntPtr AnyWindowHandle)
		{
			DelegatePtr pd; pd.addr = NewWindowProcDelegate;
			FunctionPtr pf; pf.addr = IntPtr.Zero;

			IntPtr t = IntPtr.Zero;

			t = Marshal.AllocHGlobal(Marshal.SizeOf(pd));

			try
			{
				Marshal.StructureToPtr(pd, t, false);
				pf = (FunctionPtr)Marshal.PtrToStructure(t, typeof(FunctionPtr));
				NewWindowProc = pf.addr;
			}
			finally
			{
				Marshal.FreeHGlobal(t);
			}

			return NewWindowProc;
		}
		#endregion

		/// <summary>
		/// Needs both Handle and Parent set. When no refresh position is available, the window
		/// rectangle is shifted into parent-client coordinates. For example, a window left edge of
		/// 300 with the parent client area at 100 gives x = 200.
		/// </summary>
		internal void InitMainPos()
		{
			if ((int)Handle > 0 && (int)Parent > 0)
			{
				if (Utils.GetRefreshPos(Handle, ref MainPos) == false)
				{
                    WindowsAPI.RECT rectBorder;
					WindowsAPI.GetWindowRect(Handle, out rectBorder);
                    WindowsAPI.WINDOWINFO WindowInfo;
                    WindowsAPI.GetWindowInfo(Parent, out WindowInfo);
					WindowsAPI.OffsetRect(ref rectBorder, -WindowInfo.rcClient.Left, -WindowInfo.rcClient.Top);
					WindowsAPI.RectToWindowPos(rectBorder, ref MainPos);
				}
			}
		}

		/// <summary>
		/// Returns true when some subclasser in the chain relinked itself in answer to
		/// msgRemovingWndProc. Otherwise the window procedure is set directly and false is
		/// returned.
		/// </summary>
		internal bool SwapWndProc(IntPtr newProc, IntPtr oldProc)
		{
			bool result = true;
			if (SubclassMessages.msgRemovingWndProc.SendMessage(Handle, newProc, oldProc) != (IntPtr)1)
			{
				result = false;
				WindowsAPI.SetWindowLongCheckUnicode(Handle, WindowsAPI.GWL_WNDPROC, newProc);
			}
			return result;
		}

		/// <summary>
		/// If no subclasser answers msgRemovingWndProc, msgDelProc is sent with pointers to
		/// NewWindowProc and OldWindowProc, so whichever instance forwards to this one relinks past
		/// it.
		/// </summary>
		internal void IntSwapWndProc()
		{
			if (SubclassMessages.msgRemovingWndProc.SendMessage(Handle, OldWindowProc, NewWindowProc) != (IntPtr)1)
			{
				IntPtr New = Marshal.AllocHGlobal(Marshal.SizeOf(NewWindowProc)), 
					Old = Marshal.AllocHGlobal(Marshal.SizeOf(OldWindowProc));
				Marshal.WriteIntPtr(New, NewWindowProc);
				Marshal.WriteIntPtr(Old, OldWindowProc);
				SubclassMessages.msgDelProc.SendMessage(Handle, New, Old);
				Marshal.FreeHGlobal(New); Marshal.FreeHGlobal(Old);
			}
		}

		/// <summary>
		/// When this instance's procedure is installed, or nobody in the chain answers
		/// msgRemovingWndProc with 1, OldWindowProc is written back to the window directly.
		/// </summary>
		internal void RestoreWndProc()
		{
			//restore old win proc
			bool SetOldProc = (WindowsAPI.GetWindowLongCheckUnicode(Handle, WindowsAPI.GWL_WNDPROC) == NewWindowProc);
			if (!SetOldProc)
			{
				SetOldProc = SubclassMessages.msgRemovingWndProc.SendMessage(Handle, OldWindowProc, NewWindowProc) != (IntPtr)1;
			}
			if (SetOldProc) WindowsAPI.SetWindowLongCheckUnicode(Handle, WindowsAPI.GWL_WNDPROC, OldWindowProc);
		}

		/// <summary>
		/// Returns zero when nothing is subscribed.
		/// </summary>
		internal IntPtr DoNegotiateWindowMessage(int uMsg, IntPtr wParam, IntPtr lParam)
		{
			if (negotiateWindowMessage != null)
				return negotiateWindowMessage(uMsg, wParam, lParam);
			else return IntPtr.Zero;
		}
	
		#region emulate window
		public bool CurrentProcEqualMyNewProc()
		{
			if ((System.IntPtr)WindowsAPI.GetWindowLongCheckUnicode(Handle, WindowsAPI.GWL_WNDPROC) == NewWindowProc)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public void RestoreOldWindowProc()
		{
			Log.AddMessage("RestoreOldWindowProc");
			WindowsAPI.SetWindowLongCheckUnicode(Handle, WindowsAPI.GWL_WNDPROC, OldWindowProc);
		}

		/// <summary>
		/// The address read back from the window is stored, so later comparisons with GetWindowLong
		/// use the exact value Windows reports.
		/// </summary>
		public void SetNewWindowProc()
		{
			Log.AddMessage("SetNewWindowProc");
			WindowsAPI.SetWindowProcCheckUnicode(Handle, WindowsAPI.GWL_WNDPROC, NewWindowProcDelegate);
			NewWindowProc = WindowsAPI.GetWindowLongCheckUnicode(Handle, WindowsAPI.GWL_WNDPROC);
		}

		/// <summary>
		/// Must run before SetNewWindowProc; run afterwards, it would record this instance's own
		/// procedure.
		/// </summary>
		public void SetCurrentProcToOldWindowProc()
		{
            Log.AddMessage("SetCurrentProcToOldWindowProc");
			OldWindowProc = WindowsAPI.GetWindowLongCheckUnicode(Handle, WindowsAPI.GWL_WNDPROC);
		}
		#endregion
    }
	#endregion

	#region ObdelixAppWindowBehaviour
	/// <summary>
	/// Process-wide hook that WndProc calls on destroy, show and hide events. Every hook is an
	/// empty virtual except WM_DESTROY, so subclasses override only what they need.
	/// </summary>
	internal class ObdelixAppWindowBehaviour : IDisposable 
	{
		private static ObdelixAppWindowBehaviour singleton = null;

		public virtual void WM_PARENTNOTIFY_DESTROY(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam, ObdelixAppWindow appWindow) { }
		public virtual void WM_SHOWWINDOW_HIDE(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam, ObdelixAppWindow appWindow) { }
		public virtual void WM_SHOWWINDOW_SHOW(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam, ObdelixAppWindow appWindow) { }

		/// <summary>
		/// Sends msgObdelixDestroyEmbededWindow to the receiver of the embedded window.
		/// </summary>
		public virtual void WM_DESTROY(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam, ObdelixAppWindow appWindow)
		{
			// The receiver gets the host handle in wParam and the embedded window handle in
			// lParam.
			AppWindowProperty property = appWindow.Owner.fAppWindowProperty;
			WindowsAPI.SendMessage(property.ReceiverHandle, (int)SubclassMessages.msgObdelixDestroyEmbededWindow, property.HostHandle, property.WindowHandle);
		}

		public static ObdelixAppWindowBehaviour Singleton
		{
			get { return singleton; }
			set
			{
				// The setter can be used only while no singleton is held; even assigning null
				// throws then. DisposeSingleton is the way to clear it.
				if (singleton != null)
					throw (new Exception("The ObdelixAppWindowBehaviour singleton already exists."));
				singleton = value;
			}
		}

		public static void DisposeSingleton()
		{
			if (singleton != null)
			{
				singleton.Dispose();
				singleton = null;
			}
		}

		#region singleton work
        public virtual void SHOW_WHEN_WINDOWPOSCHANGING(ObdelixAppWindow appWindow) { }

        public virtual void HIDE_WHEN_WINDOWPOSCHANGING(ObdelixAppWindow appWindow) { }

        /// <summary>
        /// Sends msgHideAllRegionForms through the window, then logs a warning when the msgExists
        /// check against 77 returns true.
        /// </summary>
        internal static void HideAllFormsInAllAddins(IntPtr WindowHandle)
		{
			Log.AddMessage("HideAllFormsInAllAddins");
			if (WindowHandle != IntPtr.Zero)
			{
				SubclassMessages.msgHideAllRegionForms.SendMessage(WindowHandle, IntPtr.Zero, IntPtr.Zero);
				bool msgResult = SubclassMessages.msgExists.CheckMessageResult(WindowHandle, IntPtr.Zero, IntPtr.Zero, 77);
				if (msgResult)
				    Log.AddWarning("CheckOBDELIXMessageResult Error");
			}
		}
		#endregion
		public virtual void Dispose() { }
	}
	#endregion
}
