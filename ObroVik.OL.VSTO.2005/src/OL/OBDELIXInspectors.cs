/*
 * Wraps one inspector COM object as an event sink and ties its lifetime to the forms manager's
 * window-watching helpers. ConnectTo finds a connection point by the interface ID a subclass
 * returns from GetGUID, advises this object and records the active explorer's folder name.
 * Activate and Close callbacks run under Mutexes.GetOutlookEventInstance and route to
 * DoInspectorActivate and DoInspectorClose. Close then removes the wrapper from the owner's
 * InspectorList, unadvises it and disposes it. In between, the wrapper finds or creates an emulate
 * window and registers preview and resize watch objects, whose StoppingWatchObject callbacks clear
 * its references.
 */
using System;
using ObroVik.Extensions;

namespace ObroVik.OL {

	#region OlInspectorEvents_BaseLogic

	/// <summary>
	/// ClassInterfaceType.None means COM sees only the event interfaces a subclass implements, not
	/// a generated class interface.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public abstract class OlInspectorEvents_BaseLogic : IDisposable
	{
		#region UCOMIConnectionPoint

		System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint;
		/// <summary>
		/// Advise cookie. Nonzero means this object is advised, and ConnectTo refuses to run again
		/// until RemoveConnection resets it to 0.
		/// </summary>
		int m_Cookie;

		protected OlInspectorsEvents_SinkHelper owner;
		string folderName;

		protected abstract string GetGUID();

		#endregion
		private bool disposed = false;
		/// <summary>
		/// Holds the inspector from ConnectTo until RemoveConnection or Dispose releases it.
		/// </summary>
		internal object inspectorObj = null;

		private IntPtr inspectorWindowHandle = IntPtr.Zero;
		/// <summary>
		/// Handle of the emulate window in use, whether created here or found from another add-in.
		/// Zero means none yet, which lets DoEmulateWindowHandle run its setup.
		/// </summary>
		internal IntPtr emulateWindowHandle = IntPtr.Zero;
		internal IntPtr windowHandle = IntPtr.Zero;
		internal WordInspectorPreviewWatchObject wordInspectorPreviewWatchObject = null;
		internal ControlResizeWindowWatchObject controlResizeWindowWatchObject = null;
		/// <summary>
		/// Set only when this wrapper created the emulate window itself. DeleteEmulateWindow uses
		/// it to decide whether to send the delete message and dispose the window.
		/// </summary>
		private ObdelixWMIEmulateWindow emulateWindow = null;

		internal bool _outsideNotWordInspector = false;
		private bool _isWordMailInspector = false;

		internal OBDELIXForm InspectorRegionServiceForm = null;

		public OlInspectorEvents_BaseLogic(OlInspectorsEvents_SinkHelper owner, bool outsideNotWordInspector) : base()
		{
			Log.AddMessage("OlInspectorEvents_BaseLogic");

			_outsideNotWordInspector = outsideNotWordInspector;

			m_oConnectionPoint = null;
			m_Cookie = 0;
			this.owner = owner;

			// FormsManager resolves through the owner assigned just above, so owner must be set
			// before this call.
			this.InspectorRegionServiceForm = SelveRenForm.CreateInstanceForClientLayout(this.FormsManager, "InspectorRegionServiceForm");

		}

		/// <summary>
		/// Guarded by disposed, so explicit calls, DoInspectorClose and the subclass finalizers can
		/// all reach it, but only the first call does work.
		/// </summary>
		public void Dispose()
		{
			Log.AddMessage("OlInspectorEvents_BaseLogic.Dispose");
			if (!this.disposed)
			{
				this.disposed = true;
				m_Cookie = 0;

				// The emulate window is removed first, while the inspector window handle is still
				// set for its delete message.
				DeleteEmulateWindow();

				if (this.inspectorObj != null)
				{
					Globals.ReleaseComObject(this.inspectorObj);
					this.inspectorObj = null;
				}
				if (this.m_oConnectionPoint != null)
				{
					Globals.ReleaseComObject(this.m_oConnectionPoint);
					m_oConnectionPoint = null;
				}

				if (this.InspectorRegionServiceForm != null)
				{
					// The form's window handle is read before the form is hidden and disposed, and
					// is then passed to the close message.
					IntPtr hWnd = InspectorRegionServiceForm.AppWindow.Handle;

					this.InspectorRegionServiceForm.HideByManager();

					// The close message goes out only for inspectors not flagged as Word mail, and
					// only when the manager state flag is set; otherwise the skip is logged.
					if (!this.IsWordMailInspector)
					{
						if (SelveRenFormsManager.State.DisableInCOMAddinsDialogWhenOutlookIsOpened)
						{
							DoCloseInspectorRegionServiceFormForNotWordInspector(hWnd);
						}
						else
						{
							Log.AddMessage("Skip DoCloseInspectorRegionServiceFormForNotWordInspector");
						}
					}


					this.InspectorRegionServiceForm.Dispose();
					this.InspectorRegionServiceForm = null;
				}

			}
		}

		internal OlInspectorsEvents_SinkHelper Owner
		{
			get
			{
				return this.owner;
			}
		}

		internal SelveRenFormsManager FormsManager
		{
			get
			{
				if (Owner == null) return null;
				return owner.Owner;
			}
		}

		internal IntPtr InspectorWindowHandle
		{
			get { return inspectorWindowHandle; }
		}

		internal string FolderName
		{
			get { return this.folderName; }
		}

		internal bool IsWordMailInspector
		{
			get { return _isWordMailInspector; }
		}
		internal void SetWordMailInspectorFlag(bool value)
		{
			 _isWordMailInspector = value;
		}

		internal void DoCloseInspectorRegionServiceFormForNotWordInspector(IntPtr WindowHandle)
		{
			if (!this.IsWordMailInspector)
			{
				// Sends msgCloseServiceFormForNotWordInspector to the receiver window found from
				// the desktop by its caption, with the inspector window handle and the given
				// handle as parameters.
				Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), this.FormsManager.ReceiverWindowHandle, "SelveRenReceiverWindowCaption", string.Empty, (int)WatchEngineMessages.msgCloseServiceFormForNotWordInspector, this.InspectorWindowHandle, WindowHandle, false);
			}
		}

		/// <summary>
		/// Callback assigned to both watch objects. It drops whichever field refers to the stopping
		/// object, compared by reference, so a new object can be created later.
		/// </summary>
		internal void StoppingWatchObject(WatchObject watchObject)
		{
			if (watchObject == wordInspectorPreviewWatchObject)
			{
				wordInspectorPreviewWatchObject = null;
			}

			if (watchObject == controlResizeWindowWatchObject)
			{
				controlResizeWindowWatchObject = null;
			}
		}

		/// <summary>
		/// Existing watch objects are moved to the new host handle. A missing preview watch object
		/// is created here; a missing resize watch object is left to
		/// CreateWindowForResizeControlToWatchEngine.
		/// </summary>
		internal void UpdateInspectorWindowHandle(IntPtr inspectorWindowHandle)
		{
			Log.AddMessage("OlInspectorEvents_BaseLogic.UpdateInspectorWindowHandle");
			this.inspectorWindowHandle = inspectorWindowHandle;

			if (this.wordInspectorPreviewWatchObject != null)
			{
				this.wordInspectorPreviewWatchObject.UpdateHostHandle(inspectorWindowHandle);
			}
			else
			{
				CreateWordInspectorPreviewWatchObject();
			}

			if (this.controlResizeWindowWatchObject != null)
			{
				this.controlResizeWindowWatchObject.UpdateHostHandle(inspectorWindowHandle);
			}
		}

		internal bool HasEmulateWindow
		{
			get { return (emulateWindow != null); }
		}

		private void ClearEmulateDataWordInspectorPreviewWatchObject()
		{
			if (this.wordInspectorPreviewWatchObject != null)
			{
				this.wordInspectorPreviewWatchObject.ClearEmulateData();
			}
		}

		internal void DeleteEmulateWindow()
		{
			Log.AddMessage("OlInspectorEvents_BaseLogic.DeleteEmulateWindow");
			try
			{
				this.ClearEmulateDataWordInspectorPreviewWatchObject();

				// Flagging StopWatch ends the watch, and the field is cleared at once instead of
				// waiting for the StoppingWatchObject callback.
				if (this.controlResizeWindowWatchObject != null && !this.controlResizeWindowWatchObject.StopWatch)
				{
					this.controlResizeWindowWatchObject.StopWatch = true;
					this.controlResizeWindowWatchObject = null;
				}

				// Both handles are zeroed even when the emulate window came from another add-in,
				// so the next DoEmulateWindowHandle starts its lookup again.
				this.emulateWindowHandle = IntPtr.Zero;
				this.windowHandle = IntPtr.Zero;

				// Only a window this wrapper created is deleted and disposed; a handle found from
				// another add-in is just forgotten.
				if (HasEmulateWindow)
				{
					this.emulateWindow.fResponse = false;
                    Utils.SendMessageFindWindows(WindowsAPI.GetDesktopWindow(), this.FormsManager.ReceiverWindowHandle, "SelveRenReceiverWindowCaption", string.Empty, (int)WatchEngineMessages.msgDeleteEmulateWindow, this.emulateWindow.Handle, this.InspectorWindowHandle, false);
                    this.emulateWindow.Dispose();
					this.emulateWindow = null;
				}
			}
			catch (Exception ex)
			{
				ObroVik.Extensions.ExceptionManager.ProcessError(ex, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}

		private void CreateEmulateWindow(IntPtr WindowHandle)
		{
			Log.AddMessage("OlInspectorEvents_BaseLogic.CreateEmulateWindow");
			// Creates the window only once; later calls just refresh emulateWindowHandle from the
			// existing window.
			if (emulateWindow == null)
			{
				Log.AddMessage("Creating ObdelixWMIEmulateWindow");
				emulateWindow = new ObdelixWMIEmulateWindow(WindowHandle);
				this.CreateWindowForResizeControlToWatchEngine(WindowHandle);
				this.emulateWindowHandle = this.emulateWindow.Handle;
			}
			else
			{
				this.emulateWindowHandle = this.emulateWindow.Handle;
			}
		}

		internal void CreateWindowForResizeControlToWatchEngine(IntPtr WindowHandle)
		{
			Log.AddMessage("CreateWindowForResizeControlToWatchEngine");
			// Needs both a missing resize watch object and an emulate window created here. With a
			// window found from another add-in, emulateWindow is null and nothing is registered.
			if (this.controlResizeWindowWatchObject == null && this.emulateWindow != null)
			{
				this.controlResizeWindowWatchObject = FormsManager.AddWindowForResizeControlToWatchEngine(this.InspectorWindowHandle, this.emulateWindow.Handle, WindowHandle);
				this.controlResizeWindowWatchObject.StoppingWatchObject = new StoppingWatchObjectEventHandler(this.StoppingWatchObject);
			}
		}

		private void SetExistsEmulateWindowHandleFromOtherAddin(IntPtr WindowHandle)
		{

			// The lookup uses the inspector window handle and the windowHandle field; zero means
			// no emulate window from another add-in was found.
			this.emulateWindowHandle = Utils.FindEmulateWindow(this.inspectorWindowHandle, Utils.ObdelixWMIEmulateWindowCaption, string.Empty, windowHandle);
		}

		private void SetEmulateDataToWordInspectorPreviewWatchObject(IntPtr WindowHandle)
		{
			Log.AddMessage("SetEmulateDataToWordInspectorPreviewWatchObject");

			// Expects wordInspectorPreviewWatchObject to be non-null; DoEmulateWindowHandle
			// creates it just before this call.
			this.wordInspectorPreviewWatchObject.SetEmulateData(this.emulateWindowHandle, WindowHandle);
		}

		internal void DoEmulateWindowHandle(IntPtr WindowHandle)
		{
			Log.AddMessage("OlInspectorEvents_BaseLogic.DoEmulateWindowHandle");
			try
			{


				// Setup runs only while no emulate window is known. On a first call that finds
				// none from another add-in, a window is created here and the resize watch is
				// registered. A second call skips this block and only re-checks the resize watch.
				if (this.emulateWindowHandle == IntPtr.Zero)
				{
					// Stored before the lookup, because SetExistsEmulateWindowHandleFromOtherAddin
					// reads this field.
					this.windowHandle = WindowHandle;
					this.SetExistsEmulateWindowHandleFromOtherAddin(WindowHandle);
					if (this.emulateWindowHandle == IntPtr.Zero)
					{
						CreateEmulateWindow(WindowHandle);
					}
					// Preview emulate data is set only for the 2002 and 2003 versions, and the
					// preview watch object is created first if needed.
					if (FormsManager.OutlookVersion == OBDELIXOutlookVersion.v2002 ||
						FormsManager.OutlookVersion == OBDELIXOutlookVersion.v2003)
					{
						if (this.wordInspectorPreviewWatchObject == null)
						{
							CreateWordInspectorPreviewWatchObject();
						}

						SetEmulateDataToWordInspectorPreviewWatchObject(WindowHandle);
					}
				}

				// Runs on every call; it does nothing when the resize watch exists or when no
				// emulate window was created here.
				CreateWindowForResizeControlToWatchEngine(WindowHandle);
			}
			catch (Exception ex)
			{
				ObroVik.Extensions.ExceptionManager.ProcessError(ex, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}

		internal void CreateWordInspectorPreviewWatchObject()
		{
			Log.AddMessage("CreateWordInspectorPreviewWatchObject");
			if (this.wordInspectorPreviewWatchObject == null)
			{
				// Registered with the forms manager under the current inspector handle; the
				// callback lets this wrapper forget the object when it stops.
				this.wordInspectorPreviewWatchObject = FormsManager.AddWindowForWordInspectorPreviewSearching(this.InspectorWindowHandle);
				this.wordInspectorPreviewWatchObject.StoppingWatchObject = new StoppingWatchObjectEventHandler(this.StoppingWatchObject);
			}
		}

		internal void HideInspectorRegionServiceForm()
		{
			if (this.InspectorRegionServiceForm != null)
			{
				this.InspectorRegionServiceForm.HideByManager();
			}
		}

		#region UCOMIConnectionPoint

		internal bool ConnectTo(object inspector, IntPtr InspectorWindowHandle)
		{
			Log.AddMessage("OlInspectorEvents_BaseLogic.ConnectTo");
			// An advised wrapper cannot connect again until RemoveConnection clears the cookie.
			if (m_Cookie != 0)
			{
				Log.AddWarning("m_Cookie != 0");
				return false;
			}
			try
			{
				// The inspector and handle are stored even if no connection point is found, so
				// Dispose still releases the inspector.
				this.inspectorObj = inspector;
				this.inspectorWindowHandle = InspectorWindowHandle;
				OutlookUtils.IsWordMailInspector(inspector);

				if (inspectorObj != null)
				{
					Guid myGUID = new Guid(GetGUID());
					// The cast throws if the object is not a connection point container, and the
					// catch below then returns false.
					System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_oConnectionPC = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)inspector;
					m_oConnectionPC.FindConnectionPoint(ref myGUID, out this.m_oConnectionPoint);
					if (m_oConnectionPoint != null)
					{
						m_oConnectionPoint.Advise(this, out this.m_Cookie);

						object explorerObj = null;
						object currentFolder = null;

						try
						{
							// ActiveExplorer is called late-bound through reflection on the
							// application object. Both objects obtained here are released in
							// finally, even if reading the folder fails.
							explorerObj = Owner.Owner.OutlookApplication.GetType().InvokeMember("ActiveExplorer", System.Reflection.BindingFlags.InvokeMethod, null, Owner.Owner.OutlookApplication, null);
							if (explorerObj != null)
							{
								currentFolder = OutlookUtils.GetCurrentFolder(explorerObj);
								this.folderName = OutlookUtils.GetFullFolderName(currentFolder);
							}
						}
						finally
						{
							if (explorerObj != null) Globals.ReleaseComObject(explorerObj);
							if (currentFolder != null) Globals.ReleaseComObject(currentFolder);
						}


					}
					m_oConnectionPC = null;
				}
			}
			catch (Exception ex)
			{
				Log.AddWarning(ex.Message);
				return false;
			}
			// True only when Advise handed back a positive cookie.
			return m_Cookie > 0;
		}

		internal bool ControlResizeWindowWatchObjectPause
		{
			// Write-only: pauses or resumes the resize watch object, and does nothing when there
			// is none.
			set
			{
				if (this.controlResizeWindowWatchObject != null)
				{
					this.controlResizeWindowWatchObject.Pause = value;
				}
			}
		}

		internal void RemoveConnection()
		{
			Log.AddMessage("OlInspectorEvents_BaseLogic.RemoveConnection");
			try
			{
				// Unadvise and the releases run only for an advised connection. The finally block
				// resets the cookie and references in every case, so ConnectTo can run again.
				if (m_Cookie != 0 && m_oConnectionPoint != null)
				{
					m_oConnectionPoint.Unadvise(m_Cookie);
					Globals.ReleaseComObject(this.m_oConnectionPoint);
					Globals.ReleaseComObject(this.inspectorObj);
				}
			}
			catch (Exception ex)
			{
				Log.AddWarning(ex.Message);
			}
			finally
			{
				m_Cookie = 0;
				inspectorObj = null;
				m_oConnectionPoint = null;
			}
		}

		#endregion

		internal void DoInspectorActivate()
		{
			Log.AddMessage("OlInspectorEvents_BaseLogic.DoInspectorActivate");
			// Activation is forwarded only while the inspector window is visible, and the
			// arguments object is disposed right after the manager call.
			if (WindowsAPI.IsWindowVisible(this.InspectorWindowHandle))
			{
				using (SelveRenInspectorArguments Arguments = new SelveRenInspectorArguments(this.Owner.Owner, this.inspectorObj, null, this.InspectorWindowHandle, SelveRenCodeContext.InspectorActivate))
				{
					FormsManager.DoInspectorActivate(Arguments);
				}
			}
		}

		internal void DoInspectorClose()
		{
			Log.AddMessage("OlInspectorEvents_BaseLogic.DoInspectorClose");
			try
			{
				// Delete this inspector wrapper from the IOlInspectors.InspectorList Collection
				int i = Owner.InspectorList.IndexOf(this);
				// A wrapper already removed from the list is ignored, so a repeated Close does
				// nothing.
				if (i >= 0)
				{
					// The manager is notified first, while inspectorObj is still held.
					using (SelveRenInspectorArguments Arguments = new SelveRenInspectorArguments(owner.Owner, this.inspectorObj, null, this.InspectorWindowHandle, SelveRenCodeContext.InspectorClose))
					{
						FormsManager.DoInspectorClose(Arguments);
					}

					Log.AddMessage(string.Format("InspectorList.Count = {0}", owner.InspectorList.Count));

					// The removal is guarded by the list's current count, which is read again
					// after the manager call.
					if (i < owner.InspectorList.Count)
					{
						owner.InspectorList.RemoveAt(i);
					}

					// RemoveConnection releases and clears inspectorObj before Dispose, so Dispose
					// does not release it a second time.
					RemoveConnection();
					Dispose();
				}
			}
			catch (Exception ex)
			{
				ObroVik.Extensions.ExceptionManager.ProcessError(ex, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}
	}

	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class OlInspectorEvents_SinkHelper : OlInspectorEvents_BaseLogic, IInspectorEvents
	{
		public OlInspectorEvents_SinkHelper(OlInspectorsEvents_SinkHelper owner, bool outsideNotWordInspector)
			: base(owner, outsideNotWordInspector)
		{
			Log.AddMessage("OlInspectorEvents_SinkHelper");
		}

		/// <summary>
		/// The finalizer also calls Dispose; the disposed flag makes that a no-op after an explicit
		/// Dispose.
		/// </summary>
		~OlInspectorEvents_SinkHelper() 
		{
			Log.AddMessage("~OlInspectorEvents_SinkHelper");
			Dispose();
		}

		/// <summary>
		/// Selects the connection point that ConnectTo advises on.
		/// </summary>
		protected override string GetGUID()
		{
			return GuidConsts.InspectorEventsID;
		}
		void IInspectorEvents.Activate()
		{

			using (var e = new LogEvent("IInspectorEvents.Activate"))
			{
				try
				{
					// The event body runs while holding the object from
					// Mutexes.GetOutlookEventInstance. Exceptions go to ExceptionManager and are
					// not passed back to the caller.
					using (Mutexes.GetOutlookEventInstance("IInspectorEvents.Activate"))
					{
						DoInspectorActivate();
					}

				}
				catch (Exception ex)
				{
					ObroVik.Extensions.ExceptionManager.ProcessError(ex, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
				}
			}
		}

		/// <summary>
		/// Deactivate only logs the event.
		/// </summary>
		void IInspectorEvents.Deactivate()
		{
			using (var e = new LogEvent("IInspectorEvents.Deactivate"))
			{
			}
		}

		void IInspectorEvents.Close()
		{
			using (var e = new LogEvent("IInspectorEvents.Close"))
			{
				try
				{
					using (Mutexes.GetOutlookEventInstance("IInspectorEvents.Close"))
					{
						DoInspectorClose();
					}
				}
				catch (Exception ex)
				{
					ObroVik.Extensions.ExceptionManager.ProcessError(ex, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
				}
			}
		}
	}

	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class OlInspectorEvents_10_SinkHelper : OlInspectorEvents_BaseLogic, IInspectorEvents_10
	{
		public OlInspectorEvents_10_SinkHelper(OlInspectorsEvents_SinkHelper owner, bool outsideNotWordInspector)
			: base(owner, outsideNotWordInspector)
		{
			Log.AddMessage("OlInspectorEvents_10_SinkHelper");
		}

		~OlInspectorEvents_10_SinkHelper()
		{
			Log.AddMessage("~OlInspectorEvents_10_SinkHelper");
			Dispose();
		}

		protected override string GetGUID()
		{
			return GuidConsts.InspectorEventsID_10;
		}
		/// <summary>
		/// Returns 0 in every case, including after a caught exception.
		/// </summary>
		int IInspectorEvents_10.Activate()
		{
			using (var e = new LogEvent("IInspectorEvents_10.Activate"))
			{
				try
				{
					using (Mutexes.GetOutlookEventInstance("IInspectorEvents_10.Activate"))
					{
						DoInspectorActivate();
					}
				}
				catch (Exception ex)
				{
					ObroVik.Extensions.ExceptionManager.ProcessError(ex, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
				}
			}

			return 0;
		}

		int IInspectorEvents_10.Deactivate()
		{
			using (var e = new LogEvent("IInspectorEvents_10.Deactivate"))
			{
			}

			return 0;
		}

		int IInspectorEvents_10.Close()
		{
			using (var e = new LogEvent("IInspectorEvents_10.Close"))
			{
				try
				{
					using (Mutexes.GetOutlookEventInstance("IInspectorEvents_10.Close"))
					{
						DoInspectorClose();
					}
				}
				catch (Exception ex)
				{
					ObroVik.Extensions.ExceptionManager.ProcessError(ex, this, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
				}
			}

			return 0;
		}

		/// <summary>
		/// The Before handlers only log and leave cancel unchanged.
		/// </summary>
		int IInspectorEvents_10.BeforeMaximize(ref Boolean cancel)
		{
			using (var e = new LogEvent("IInspectorEvents_10.BeforeMaximize"))
			{
			}
			return 0;
		}

		int IInspectorEvents_10.BeforeMinimize(ref Boolean cancel)
		{
			using (var e = new LogEvent("IInspectorEvents_10.BeforeMinimize"))
			{
			}
			return 0;
		}

		int IInspectorEvents_10.BeforeMove(ref Boolean cancel)
		{
			using (var e = new LogEvent("IInspectorEvents_10.BeforeMove"))
			{
			}
			return 0;
		}

		int IInspectorEvents_10.BeforeSize(ref Boolean cancel)
		{
			using (var e = new LogEvent("IInspectorEvents_10.BeforeSize"))
			{
			}
			return 0;
		}

	}
	#endregion
}
