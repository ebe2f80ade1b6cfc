/*
 * Shows, hides and deletes the custom forms held in Items as Outlook explorer and inspector
 * windows open, change and close, and hides each window's service forms. The handlers coordinate
 * through flags on State. The before-view-switch and before-folder-switch handlers set flags that
 * the view-switch handler reads and clears. The new-explorer handler sets a flag that makes the
 * folder-switch handler skip its hiding work. The close handlers lock WatchEngine.LockObject while
 * they decide whether Outlook is closing, then delete every form or only the closing window's
 * forms; lookup helpers return the window handle of the first visible form in a given layout, or
 * IntPtr.Zero.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using ObroVik.Extensions;

namespace ObroVik.OL
{
	public sealed partial class SelveRenFormsManager : Component
	{
		#region API Methods
		/// <summary>
		/// Gets the size of the custom region that was set at design time.
		/// </summary>
		/// <param name="ExplorerLayout">Mode in which the explorer is being displayed. Read-only <see cref="ObroVik.OL.SelveRenExplorerLayout">SelveRenExplorerLayout</see> value.</param>
		/// <param name="IsCalendarPreviewTaskOrEmailFormLayout">Layout flag passed to the layout key.</param>
		/// <param name="ExplorerItemType">Item type of the active Outlook window. Read-only <see cref="ObroVik.OL.SelveRenExplorerItemTypes">SelveRenExplorerItemTypes</see> value.</param>
		/// <param name="ReadingPaneLayout">Mode of the Reading Pane. Read-only <see cref="ObroVik.OL.SelveRenReadingPaneLayout">SelveRenReadingPaneLayout</see> value.</param>
		/// <param name="ItemType">Forms type. Read-only <see cref="ObroVik.Extensions.ObdelixItemType">ObdelixItemType</see> value.</param>
		/// <returns>Size of the custom region set at design time.</returns>
		internal int GetExplorerRegionSize(SelveRenExplorerLayout ExplorerLayout, bool IsCalendarPreviewTaskOrEmailFormLayout, SelveRenExplorerItemTypes ExplorerItemType, SelveRenReadingPaneLayout ReadingPaneLayout, ObdelixItemType ItemType)
		{
			// The layout key combines all five arguments, so any differing argument reads a
			// different registry value. The value name is this key with OBDELIXForm.SizeKeyValue
			// appended, and 0 is passed as the fallback.
			string Key = SelveRenForm.GetExplorerLayoutKey(ExplorerLayout, IsCalendarPreviewTaskOrEmailFormLayout, ExplorerItemType, ReadingPaneLayout, ItemType);
			Microsoft.Win32.RegistryKey ObdelixRegistryKey1 = ObdelixRegistryKey();
			int RegionSize = ObroVik.Extensions.Utils.RegGetValue( ObdelixRegistryKey1, Key + OBDELIXForm.SizeKeyValue, 0);
			// The key is closed right after the single read so its handle is not kept open; Close
			// is skipped when no key was obtained.
			if (ObdelixRegistryKey1 != null)
				ObdelixRegistryKey1.Close();
			return RegionSize;
		}
		/// <summary>
		/// Gets the size of the custom Outlook region set at design time.
		/// </summary>
		/// <param name="InspectorLayout">Mode in which the Outlook item is being displayed. Read-only <see cref="ObroVik.OL.SelveRenInspectorLayout">SelveRenInspectorLayout</see> value.</param>
		/// <returns>Size of the custom region set at design time.</returns>
		internal int GetInspectorRegionSize(SelveRenInspectorLayout InspectorLayout)
		{
			// Same registry lookup as GetExplorerRegionSize, but the key is built from the
			// inspector layout alone.
			string Key = SelveRenForm.GetInspectorLayoutKey(InspectorLayout);
			Microsoft.Win32.RegistryKey ObdelixRegistryKey1 = ObdelixRegistryKey();
			int RegionSize = ObroVik.Extensions.Utils.RegGetValue(ObdelixRegistryKey1, Key + OBDELIXForm.SizeKeyValue, 0);
			if (ObdelixRegistryKey1 != null)
				ObdelixRegistryKey1.Close();
			return RegionSize;
		}
		#endregion

		#region Explorer's methods

		internal void DoExplorerNew(SelveRenExplorerArguments ExplorerArgs)
		{
			Log.AddMessage("DoExplorerNew");
			// A missing watch engine is reported through ExceptionManager without throwing here,
			// so the method still goes on to process the explorer.
			if (_watchEngine == null)
			{
				Exception e = new Exception("A new Outlook instance was started when the currently running instance was shutting down.");
				ExceptionManager.ProcessError(e, this,  this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
			}
			// Set for the whole call and cleared in the outer finally, even when processing
			// throws.
			State.isNewExplorerRunning = true;
			try
			{
				try
				{
					// True only before Outlook 2007, and DoExplorerBeforeFolderSwitch skips its
					// hiding pass while it is set. From 2007 on, each item that matches the new
					// explorer's context and has one of the six explorer pane layouts is shown
					// right away.
					State.OutlookNewExplorerJustNowOccured = OutlookVersion < OBDELIXOutlookVersion.v2007;
					if (OutlookVersion >= OBDELIXOutlookVersion.v2007)
					{
						for (int i = 0; i < Items.Count; i++)
						{
							if (Items[i].CorrespondExplorerContext(ExplorerArgs))
							{
								if (Items[i].IsSuperGridLayout || Items[i].IsReadingPaneLayout || Items[i].IsNavigationPaneLayout || Items[i].IsOutlookBarLayout || Items[i].IsTodoBarLayout || Items[i].IsDockLayout)
								{
									DoExplorerFormShow(Items[i], ExplorerArgs);
								}
							}
						}
					}
					// The explorer's windows are registered for searching whether or not any form
					// was shown.
					AddExplorerWindowsForSearching(ExplorerArgs);
					if (State.WasAddinInitialize)
					{
						if (OutlookVersion >= OBDELIXOutlookVersion.v2007)
						{
							// The web-view flag is captured before ProcessFolderWebViewPane runs.
							// The folder is refreshed only when the flag was false beforehand and
							// some web-view pane item matches this explorer; a flag of true before
							// the call means no refresh.
							bool performing = ExplorerArgs.ObdelixWebViewURLForFolder;

							ProcessFolderWebViewPane(ExplorerArgs.ExplorerObj, ExplorerArgs.FolderObj);

							if (!performing && HasWebViewPaneItemThatCorrespondExplorerContext(ExplorerArgs))
							{
								RefreshCurrentFolder(ExplorerArgs);
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Errors are reported and not rethrown, so the caller continues.
					ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
				}
			}
			finally
			{
				State.isNewExplorerRunning = false;
			}
		}

		internal void DoExplorerSelectionChange(SelveRenExplorerArguments ExplorerArgs)
		{
			Log.AddMessage("DoExplorerSelectionChange");

			DateTime dt = DateTime.Now;

			// Selection changes during a folder refresh are ignored entirely, and no timing is
			// logged for them.
			if (State.isRefreshingFolder)
				return;

			SelveRenForm Form;
			bool boolHostHandle;
			
			foreach (SelveRenFormsCollectionItem Item in Items)
			{
				for (int i = 0; i < Item.FormInstanceCount; i++)
				{
					Form = Item.FormInstances(i);
					if (Form != null)
					{
						// A form is notified when it is visible and hosted by this explorer's
						// window. Any visible inspector form is also notified, whichever window
						// hosts it.
						boolHostHandle = ((Form.outlookWindowHandle == ExplorerArgs.ExplorerWindowHandle && Form.Visible) ||
							(Form.Visible && Form.IsInspectorForm));
						if (boolHostHandle)
						{
							Form.RaiseOBDELIXSelectionChange(this);
						}
					}
				}
			}

			DateTime dt2 = DateTime.Now;

			// Elapsed time comes from the tick difference. A tick is 100 ns, so 15 ms gives
			// Milliseconds 15 and Ticks 150000.
			TimeSpan span = new TimeSpan(dt2.Ticks - dt.Ticks);
			Log.AddMessage(string.Format("DoExplorerSelectionChange interval: h:{0} m:{1} s:{2} ms:{3} ticks:{4}", span.Hours, span.Minutes, span.Seconds, span.Milliseconds, span.Ticks));
		}

		internal void DoExplorerActivate(object sender)
		{
			Log.AddMessage("DoExplorerActivate");
			// The explorer-activate handler is called only when one is attached, and its
			// exceptions are reported, not rethrown.
			if (_explorerActivate != null)
			{
				try
				{
					Log.AddMessage("Before OnExplorerActivate");
					_explorerActivate(this);
					Log.AddMessage("After OnExplorerActivate");
				}
				catch(Exception e)
				{
					ExceptionManager.ProcessError(e, this,  this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
				}
			}
		}

		internal void OnDestroyEmbededWindow(IntPtr HostHandle, IntPtr EmbededWindowHandle)
		{
			using (LogIndent indent = new LogIndent("Event OnDestroyEmbededWindow"))
			{
				// Forms are first hidden in all add-ins for the destroyed embedded window. Then
				// each item hides its own forms bound to that handle.
				HideAllFormsInAllAddins(EmbededWindowHandle);

				for (int i = 0; i < Items.Count; i++)
				{
					Items[i].HideFormsByEmbededWindowHandle(EmbededWindowHandle);
				}
			}
		}

		internal void DoExplorerClose(SelveRenExplorerArguments ExplorerArgs)
		{
			Log.AddMessage("DoExplorerClose");
			// Set for the whole call and cleared in the outer finally, so other code can tell that
			// an explorer close is in progress.
			State.isExplorerCloseRunning = true;
			try
			{
				try
				{
					bool addinShallExit;

					using (LogIndent indent = new LogIndent("LOCK in DoExplorerClose", true))
					{
						// The exit decision and the cleanup that follows run under the watch
						// engine's lock, so they do not interleave with other code that holds it.
						lock (WatchEngine.LockObject)
						{
							addinShallExit = isClosingOutlookOnExplorerClose();

							if ((addinShallExit))
							{
								// Open inspectors keep the add-in alive even when no explorers are
								// left. For example, 0 explorers and 1 inspector on Outlook 2002
								// or later takes the else branch.
								if (OutlookUtils.InspectorsCount(OutlookApplication) > 0)
									addinShallExit = false;
							}

							if (addinShallExit)
							{
								// Full teardown: every form is deleted, all service forms and
								// custom task panes are hidden, and the web-view folder settings
								// are restored.
								DeleteAllForms();
								HideAllServiceForm();
								HideAllCTP(ExplorerArgs);
								RestoreWebViewFolderSettings();
							}
							else
							{
								// Partial cleanup: only this explorer's forms are deleted, and
								// only its folder-view and reading-pane service forms are hidden.
								DeleteExplorerForms(ExplorerArgs);
								HideFolderViewServiceForm(ExplorerArgs);
								HideReadingPaneServiceForm(ExplorerArgs);
							}
						}
					}
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessError(e, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
				}
			}
			finally
			{
				State.isExplorerCloseRunning = false;
			}
		}

		internal void DoExplorerBeforeViewSwitch(SelveRenExplorerArguments ExplorerArgs)
		{
			Log.AddMessage("DoExplorerBeforeViewSwitch");

			// This return comes before the try. During shutdown or a folder refresh,
			// BeforeViewSwitchJustNowOccured therefore stays unset and the following view switch
			// does nothing.
			if (State.isShutdown || State.isRefreshingFolder)
				return;
			try
			{
				for (int i = 0; i < Items.Count; i++)
				{
					if (Items[i].IsSuperGridLayout)
					{
						Items[i].HideExplorerForms(ExplorerArgs);
					}
				}

				HideFolderViewServiceForm(ExplorerArgs);
			}
			finally
			{
				// Set in finally so DoExplorerViewSwitch still runs even if hiding threw; that
				// method clears the flag again.
				State.BeforeViewSwitchJustNowOccured = true;
			}
		}

		/// <summary>
		/// Scans the items in order and returns the app window handle of the first visible explorer
		/// form of a super-grid item for this explorer. Returns IntPtr.Zero when no such form is
		/// visible.
		/// </summary>
		internal IntPtr GetSuperGridLayoutWindowHandle(SelveRenExplorerArguments ExplorerArgs)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].IsSuperGridLayout)
				{
					SelveRenForm f = Items[i].GetFirstVisibleExplorerForm(ExplorerArgs);
					if (f != null)
					{
						Log.AddMessage(string.Format("GetSuperGridLayoutWindowHandle {0:X}", (uint)(int)f.AppWindow.Handle));
						return f.AppWindow.Handle;
					}
				}
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// Same first-match scan as GetSuperGridLayoutWindowHandle, but for navigation-pane items.
		/// </summary>
		internal IntPtr GetNavigationPaneLayoutWindowHandle(SelveRenExplorerArguments ExplorerArgs)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].IsNavigationPaneLayout)
				{
					SelveRenForm f = Items[i].GetFirstVisibleExplorerForm(ExplorerArgs);
					if (f != null)
					{
						Log.AddMessage(string.Format("GetNavigationPaneLayoutWindowHandle {0:X}", (ulong)(long)f.AppWindow.Handle));
						return f.AppWindow.Handle;
					}
				}
			}
			return IntPtr.Zero;
		}


		/// <summary>
		/// Same first-match scan, but for to-do bar items.
		/// </summary>
		internal IntPtr GetTodoBarPaneLayoutWindowHandle(SelveRenExplorerArguments ExplorerArgs)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].IsTodoBarLayout)
				{
					SelveRenForm f = Items[i].GetFirstVisibleExplorerForm(ExplorerArgs);
					if (f != null)
					{
						Log.AddMessage(string.Format("GetTodoBarPaneLayoutWindowHandle {0:X}", (ulong)(long)f.AppWindow.Handle));
						return f.AppWindow.Handle;
					}
				}
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// Inspector counterpart of the scans above: returns the first visible inspector form of an
		/// inspector-region item for these arguments, otherwise IntPtr.Zero.
		/// </summary>
		internal IntPtr GetInspectorRegionLayoutWindowHandle(SelveRenInspectorArguments InspectorArgs)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].IsInspectorRegionClientLayout)
				{
					SelveRenForm f = Items[i].GetFirstVisibleInspectorForm(InspectorArgs);
					if (f != null)
					{
						Log.AddMessage(string.Format("GetInspectorRegionLayoutWindowHandle {0:X}", (ulong)(long)f.AppWindow.Handle));
						return f.AppWindow.Handle;
					}
				}
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// Matches by app window handle, not by explorer or inspector context. Returns the first
		/// visible inspector-region form whose AppWindow.Handle equals WindowHandle, or null.
		/// </summary>
		internal SelveRenForm GetFirstVisibleInspectorRegionLayoutForm(IntPtr WindowHandle)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].IsInspectorRegionClientLayout)
				{
					for (int j = 0; j < Items[i].FormInstanceCount; j++)
					{
						SelveRenForm f = Items[i].FormInstances(j);
						if (f != null && (f.Visible && f.AppWindow.Handle == WindowHandle))
						{
							return f;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same handle match as GetFirstVisibleInspectorRegionLayoutForm, but over folder-view
		/// items.
		/// </summary>
		internal SelveRenForm GetFirstVisibleFolderViewLayoutForm(IntPtr WindowHandle)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].IsFolderViewClientLayout)
				{
					for (int j = 0; j < Items[i].FormInstanceCount; j++)
					{
						SelveRenForm f = Items[i].FormInstances(j);
						if (f != null && (f.Visible && f.AppWindow.Handle == WindowHandle))
						{
							return f;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same handle match, but over reading-pane items.
		/// </summary>
		internal SelveRenForm GetFirstVisibleReadingPaneLayoutForm(IntPtr WindowHandle)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].IsReadingPaneLayout)
				{
					for (int j = 0; j < Items[i].FormInstanceCount; j++)
					{
						SelveRenForm f = Items[i].FormInstances(j);
						if (f != null && (f.Visible && f.AppWindow.Handle == WindowHandle))
						{
							return f;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// First-match scan for web-view pane items, returning IntPtr.Zero when none is visible.
		/// </summary>
		internal IntPtr GetWebViewPaneLayoutWindowHandle(SelveRenExplorerArguments ExplorerArgs)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].IsWebViewPaneLayout)
				{
					SelveRenForm f = Items[i].GetFirstVisibleExplorerForm(ExplorerArgs);
					if (f != null)
					{
						Log.AddMessage(string.Format("GetWebViewPaneLayoutWindowHandle {0:X}", (ulong)(long)f.AppWindow.Handle));
						return f.AppWindow.Handle;
					}
				}
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// First-match scan for reading-pane items, returning IntPtr.Zero when none is visible.
		/// </summary>
		internal IntPtr GetReadingPaneLayoutWindowHandle(SelveRenExplorerArguments ExplorerArgs)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].IsReadingPaneLayout)
				{
					SelveRenForm f = Items[i].GetFirstVisibleExplorerForm(ExplorerArgs);
					if (f != null)
					{
						Log.AddMessage(string.Format("GetReadingPaneLayoutWindowHandle {0:X}", (ulong)(long)f.AppWindow.Handle));
						return f.AppWindow.Handle;
					}
				}
			}
			return IntPtr.Zero;
		}

		internal void DoExplorerBeforeFolderSwitch(SelveRenExplorerArguments ExplorerArgs, SelveRenExplorerArguments NewFolderExplorerArgs)
		{
			Log.AddMessage("DoExplorerBeforeFolderSwitch");
			// Skipped during shutdown or a folder refresh. The finally below is not reached then,
			// so the view-switch skip flag keeps its old value.
			if (State.isShutdown || (State.isRefreshingFolder))
				return;
			try
			{
				try
				{
					// While the new-explorer flag is set, the hiding pass is skipped. In that case
					// only Outlook 2003 still processes the new folder's web-view pane.
					if (!State.OutlookNewExplorerJustNowOccured)
					{
						try
						{
							// Window updates of the explorer are locked while forms are hidden.
							// They are unlocked in the finally with IntPtr.Zero, so the lock is
							// released even if hiding throws.
							ObdelixLockWindowUpdate(ExplorerArgs.ExplorerWindowHandle);
							// Hides, in all add-ins, the forms hosted in the current super-grid,
							// web-view and reading-pane form windows found by the lookups.
							HideAllFormsInAllAddins(GetSuperGridLayoutWindowHandle(ExplorerArgs));
							HideAllFormsInAllAddins(GetWebViewPaneLayoutWindowHandle(ExplorerArgs));
							HideAllFormsInAllAddins(GetReadingPaneLayoutWindowHandle(ExplorerArgs));
							// Two passes over the items hide inactive explorer forms first and
							// active ones second. Content-pane items (super grid, web view,
							// reading pane) are always hidden for the old folder. Side-pane items
							// (navigation, Outlook bar, to-do bar, dock) are hidden only when they
							// do not apply to the new folder, so a side pane valid in both folders
							// stays shown.
							int i = 0;
							for (; i < Items.Count; i++)
							{
								if (Items[i].IsSuperGridLayout || Items[i].IsWebViewPaneLayout || Items[i].IsReadingPaneLayout)
								{
									Items[i].HideNotActiveExplorerForms(ExplorerArgs);
								}
								if (Items[i].IsNavigationPaneLayout || Items[i].IsOutlookBarLayout || Items[i].IsTodoBarLayout || Items[i].IsDockLayout)
								{
									if (!Items[i].CorrespondExplorerContext(NewFolderExplorerArgs))
									{
										Items[i].HideNotActiveExplorerForms(NewFolderExplorerArgs);
									}
								}
							}
							i = 0;
							for (; i < Items.Count; i++)
							{
								if (Items[i].IsSuperGridLayout || Items[i].IsWebViewPaneLayout || Items[i].IsReadingPaneLayout)
								{
									Items[i].HideActiveExplorerForms(ExplorerArgs);
								}
								if (Items[i].IsNavigationPaneLayout || Items[i].IsOutlookBarLayout || Items[i].IsTodoBarLayout || Items[i].IsDockLayout)
								{
									if (!Items[i].CorrespondExplorerContext(NewFolderExplorerArgs))
									{
										Items[i].HideActiveExplorerForms(NewFolderExplorerArgs);
									}
								}

							}
							HideAllCTP(ExplorerArgs);
							HideFolderViewServiceForm(ExplorerArgs);
							HideReadingPaneServiceForm(ExplorerArgs);
						}
						finally
						{
							ObdelixLockWindowUpdate(IntPtr.Zero);
						}
						// The extended before-folder-switch handler runs after the window lock is
						// released and receives the old and new folder objects. Its event-args
						// object is disposed after the call, and handler errors are reported, not
						// rethrown.
						if (_beforeFolderSwitchEx != null)
						{
							using (BeforeFolderSwitchExEventArgs e = new BeforeFolderSwitchExEventArgs(ExplorerArgs.FolderObj, NewFolderExplorerArgs.FolderObj))
							{
								try
								{
									using (new OBDELIXEventRaising("OBDELIXBeforeFolderSwitchEx", EventOptions.LockRegionState))
									{
										_beforeFolderSwitchEx(this, e);
									}
								}
								catch (Exception x)
								{
									ExceptionManager.ProcessError(x, this,  this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
								}
							}
						}

						// Web-view pane settings are applied for the new folder after the handler
						// has run.
						ProcessFolderWebViewPane(NewFolderExplorerArgs.ExplorerObj, NewFolderExplorerArgs.FolderObj);

					}
					else
					{
						if (OutlookVersion == OBDELIXOutlookVersion.v2003)
						{
							ProcessFolderWebViewPane(NewFolderExplorerArgs.ExplorerObj, NewFolderExplorerArgs.FolderObj);
						}
					}
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessError(e, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
				}
			}
			finally
			{
				// Set on every path past the early return. The next DoExplorerViewSwitch then
				// consumes it and returns without showing super-grid forms again.
				State.BeforeFolderSwitchJustNowOccuredAndNeedSkipViewSwitch = true;
			}
		}

		void HideClientSubpaneServiceForm(SelveRenInspectorArguments InspectorArgs)
		{
			Log.AddMessage("HideClientSubpaneServiceForm");
			// Hides the inspector's region service form, if it has one.
			if (InspectorArgs.InspectorRegionServiceForm != null)
			{
				InspectorArgs.InspectorRegionServiceForm.HideByManager();
			};		
		}


		/// <summary>
		/// A null-checked hide: an explorer without a reading-pane service form is left untouched.
		/// </summary>
		void HideReadingPaneServiceForm(SelveRenExplorerArguments ExplorerArgs)
		{
			if (ExplorerArgs.ReadingPaneServiceForm != null)
			{
				ExplorerArgs.ReadingPaneServiceForm.HideByManager();
			};
		}

		/// <summary>
		/// A null-checked hide of the explorer's folder-view service form.
		/// </summary>
		void HideFolderViewServiceForm(SelveRenExplorerArguments ExplorerArgs)
		{
			if (ExplorerArgs.FolderViewServiceForm != null)
			{
				ExplorerArgs.FolderViewServiceForm.HideByManager();
			};		
		}

		void HideAllServiceForm()
		{
			// Walks every tracked inspector and explorer and hides their region, reading-pane and
			// folder-view service forms; the full teardown in DoExplorerClose uses this.
			for (int i = 0; i < inspectorsEvents.InspectorList.Count; i++)
			{
				OBDELIXForm inspectorRegionServiceForm = ((OlInspectorEvents_BaseLogic)inspectorsEvents.InspectorList[i]).InspectorRegionServiceForm;
				if (inspectorRegionServiceForm != null)
				{
					inspectorRegionServiceForm.HideByManager();
				};
			}
			for (int i = 0; i < explorersEvents.ExplorerList.Count; i++)
			{

				OBDELIXForm readingPaneServiceForm = ((OlExplorerEvents_BaseLogic)explorersEvents.ExplorerList[i]).ReadingPaneServiceForm;
				if (readingPaneServiceForm != null)
				{
					readingPaneServiceForm.HideByManager();
				};
				OBDELIXForm folderViewServiceForm = ((OlExplorerEvents_BaseLogic)explorersEvents.ExplorerList[i]).FolderViewServiceForm;
				if (folderViewServiceForm != null)
				{
					folderViewServiceForm.HideByManager();
				};
			}
		}

		internal void DoExplorerViewSwitch(SelveRenExplorerArguments ExplorerArgs)
		{
			Log.AddMessage("DoExplorerViewSwitch");
			// Runs only after DoExplorerBeforeViewSwitch has set its flag. The finally clears that
			// flag on every path past this check, including the early return below.
			if (!State.BeforeViewSwitchJustNowOccured)
				return;
			try
			{
				try
				{
					// A view switch caused by a folder switch is consumed here: the skip flag is
					// cleared and nothing is shown again, because DoExplorerBeforeFolderSwitch
					// already hid the forms.
					if (State.BeforeFolderSwitchJustNowOccuredAndNeedSkipViewSwitch)
					{
						State.BeforeFolderSwitchJustNowOccuredAndNeedSkipViewSwitch = false;
						return;
					}

					// Super-grid items first delete explorer forms that are not cached and hide
					// the rest. Then the items that match the new view's context are shown again.
					for (int i = 0; i < Items.Count; i++)
					{
						if (Items[i].IsSuperGridLayout)
						{
							Items[i].DeleteNotCachedExplorerForms(ExplorerArgs);
							Items[i].HideExplorerForms(ExplorerArgs);
						}
					}
					HideFolderViewServiceForm(ExplorerArgs);

					for (int i = 0; i < Items.Count; i++)
					{
						if (Items[i].CorrespondExplorerContext(ExplorerArgs))
						{
							if (Items[i].IsSuperGridLayout)
							{
								DoExplorerFormShow(Items[i], ExplorerArgs);
							}
						}
					}
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessError(e, this, this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
				}
			}
			finally
			{
				State.BeforeViewSwitchJustNowOccured = false;
			}
		}

		internal void ProcessRedirectForAllInspectors()
		{
			OlInspectorEvents_BaseLogic inner = null;

			// Runs new-inspector processing again for every tracked inspector, using each one's
			// stored inspector object and window handle.
			for (int i = 0; i < inspectorsEvents.InspectorList.Count; i++)
			{
				inner = (OlInspectorEvents_BaseLogic)(inspectorsEvents.InspectorList[i]);
				ProcessNewInspector(inner.inspectorObj, inner.InspectorWindowHandle);
			}
		}
		internal void ProcessFolderSubPaneForAllExplorers()
		{
		}

		#endregion

		#region Inspector's methods
		internal void DoInspectorActivate(SelveRenInspectorArguments InspectorArgs)
		{
			// Activation is ignored while an inspector tab refresh is in progress.
			if (State.isRefreshInspectorTabTransaction)
	        {
	            Log.AddMessage("Skip DoInspectorActivate");
	            return;
	        }

			Log.AddMessage("DoInspectorActivate");

			// On Outlook 2002 and 2003, a Word-editor inspector whose envelope command bar window
			// is missing or hidden is treated as preview mode and skipped. For example, h ==
			// IntPtr.Zero makes performing true and the method returns.
			if (OutlookVersion == OBDELIXOutlookVersion.v2002 || OutlookVersion == OBDELIXOutlookVersion.v2003)
			{
				if (InspectorArgs.MailPostInspectorType == SelveRenMailPostInspectorType.WordEditor)
				{
					IntPtr h = Utils.GetAppWindowHandle((int)OutlookVersion, ObdelixItemType.OlEnvelopeCommandBarForWordInspectorPreviwControl, InspectorArgs.InspectorWindowHandle);
					bool performing = (h == IntPtr.Zero || (h != IntPtr.Zero && !WindowsAPI.IsWindowVisible(h)));
					if (performing)
					{
						Log.AddMessage("Skip preview mode");
						return;
					}
				}
			}

			// Matching items are shown first, so forms shown now also receive the activate
			// notification below.
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].CorrespondInspectorContext(InspectorArgs))
				{
					DoInspectorFormShow(Items[i], InspectorArgs, true, SelveRenCauseInspectorFormShowing.InspectorActivate);
				}
			}

			foreach (SelveRenFormsCollectionItem Item in Items)
			{
				for (int i = 0; i < Item.FormInstanceCount; i++)
				{
					SelveRenForm Form = Item.FormInstances(i);
					if (Form != null)
					{
						// Only visible forms hosted by this inspector window get the activate
						// event, and each event-args object is disposed after its call.
						bool boolHostHandle = (Form.outlookWindowHandle == InspectorArgs.InspectorWindowHandle && Form.Visible);
						if (boolHostHandle)
						{
							using (SelveRenForm.OBDELIXInspectorActivateEventArgs e = new SelveRenForm.OBDELIXInspectorActivateEventArgs(InspectorArgs.InspectorWindowHandle))
							{
								Form.OnOBDELIXInspectorActivate(e);
							}
						}
					}
				}
			}
		}
		internal void DoInspectorNew(SelveRenInspectorArguments InspectorArgs)
		{
			Log.AddMessage("DoInspectorNew");
			try
			{
				try
				{
					{
						// The order matters: the window is locked for a time and the inspector
						// count is refreshed. Stale forms of this inspector and of inspectors that
						// no longer exist are deleted, and only then is the new-inspector handler
						// raised.
						Utils.LockWindowTemporary(InspectorArgs.InspectorWindowHandle, ReceiverWindowHandle, 100);

						Log.AddIndent();

						SetLatestKnownActualInspectorsCount();

						DeleteInspectorForms(InspectorArgs);

						DeleteFormsForAbsentInspectors();

						if (_newInspector != null)
						{
							try
							{
								using (new OBDELIXEventRaising("OBDELIXNewInspector", EventOptions.LockRegionState))
								{
									_newInspector(InspectorArgs.InspectorObj);
								}
							}
							catch (Exception e)
							{
								ExceptionManager.ProcessError(e, this,  this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
							}
						}
					}
				}
				catch(Exception e)
				{
					ExceptionManager.ProcessError(e, this,  this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name);
				}
			}
			finally
			{
				Log.RemoveIndent();
				// Runs in the finally, so the inspector's window is registered for searching even
				// when deletion or the handler failed.
				AddInspectorWindowForSearching(InspectorArgs);
				Log.AddMessage("DoInspectorNew.end " + this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name + String.Format(" {0:X}", (int)InspectorArgs.InspectorWindowHandle));
			}
		}
		#endregion
		#region Inspector close methods
		/// <summary>
		/// Closing and hiding an inspector window both go through the same handle-based
		/// ProcessInspectorClose.
		/// </summary>
		internal void DoWindowInspectorClose(IntPtr InspectorWindowHandle)
		{
			Log.AddMessage("DoWindowInspectorClose");
			ProcessInspectorClose(InspectorWindowHandle);
		}
		internal void DoWindowInspectorHide(IntPtr InspectorWindowHandle)
		{
			Log.AddMessage("DoWindowInspectorHide");
			ProcessInspectorClose(InspectorWindowHandle);
		}
		internal bool IsExplorerForm
		{
			 get { return _isExplorerForm; }		
		}
		internal bool IsInspectorForm
		{
			get { return _isInspectorForm; }
		}
		/// <summary>
		/// Each flag is checked separately. The form is shown only when its Outlook window handle
		/// leads to a registered explorer or inspector object.
		/// </summary>
		internal void TryProcessTheSelveRenFormShowMethod(SelveRenForm form)
		{
			if (form.IsExplorerForm)
			{
				object outlookExplorer = null;
				GetRegisterExplorer(form.outlookWindowHandle, ref outlookExplorer);
				try
				{
					if (outlookExplorer != null)
					{
						TryShowInExplorer(form, outlookExplorer, form.outlookWindowHandle);
					}
				}
				finally
				{
					if (outlookExplorer != null)
					{
						outlookExplorer = null;
					}
				}
			}
			if (form.IsInspectorForm)
			{
				object outlookinspector = null;
				GetRegisterOutlookInspector(form.outlookWindowHandle, ref outlookinspector);
				try
				{
					if (outlookinspector != null)
					{
						TryShowInInspector(form, outlookinspector, form.outlookWindowHandle, SelveRenCauseInspectorFormShowing.FormShowMethod);
					}
				}
				finally
				{
					if (outlookinspector != null)
					{
						outlookinspector = null;
					}
				}
			}
		}
		internal void ProcessAllInspectorClose()
		{
			// Inspectors with no recorded window handle are skipped.
			for (int i = 0; i < inspectorsEvents.InspectorList.Count; i++)
			{
				IntPtr InspectorWindowHandle = ((OlInspectorEvents_BaseLogic)inspectorsEvents.InspectorList[i]).InspectorWindowHandle;
				if (InspectorWindowHandle != IntPtr.Zero) ProcessInspectorClose(InspectorWindowHandle);
			}
		}
		internal void ProcessInspectorClose(IntPtr InspectorWindowHandle)
		{
		}

		/// <summary>
		/// Each item removes its own forms whose inspectors no longer exist.
		/// </summary>
		internal void DeleteFormsForAbsentInspectors()
		{
			for (int i = 0; i < Items.Count; i++)
			{
				Items[i].DeleteFormsForAbsentInspectors();
			}
		}

		internal void RestoreDataForExistentInspectors()
		{
		}

		internal void DoInspectorClose(SelveRenInspectorArguments InspectorArgs)
		{
			Log.AddMessage("DoInspectorClose");
			SetLatestKnownActualInspectorsCount();

			// Finds the app handle of the first form hosted by the closing inspector. The inner
			// break leaves only the current item, so the outer check is what stops the scan.
			IntPtr appHandle = IntPtr.Zero;
			foreach(SelveRenFormsCollectionItem item in Items)
			{
				foreach(SelveRenForm form in item.formInstances)
				{
					if(form.HostHandle == InspectorArgs.InspectorWindowHandle)
					{
						appHandle = form.fAppHandle;
						break;
					}
				}
				if(appHandle != IntPtr.Zero)
				{
					break;
				}
			}
			//lock: Parent
			if (appHandle != IntPtr.Zero) 
				Utils.LockWindowTemporary(WindowsAPI.GetParent(appHandle), ReceiverWindowHandle);

			// Reentrancy guard: a nested call made while the hide loop runs returns here, after
			// the count update and the parent lock above.
			if (State.isAsyncWordEditorHideRunning)
				return;

			State.isAsyncWordEditorHideRunning = true;
			try
			{
				{
					int hideResult;
					int counter = 0;
					// Sends the hide message for the inspector window to the receiver window until
					// it returns 0, and a zero result also removes the inspector's windows from
					// searching. After more than 10 attempts the result is forced to 0, so at most
					// 11 messages are sent, and on that forced exit the windows are not removed.
					do
					{
						counter++;
						hideResult = (int)WindowsAPI.SendMessage(ReceiverWindowHandle, (int)WatchEngineMessages.msgWindowEngineHide, InspectorArgs.InspectorWindowHandle, (IntPtr)12);

						if (hideResult == 0)
						{
							DeleteInspectorWindowsForSearching(InspectorArgs);
						}

						if (counter > 10)
						{
							Log.AddMessage("DoOLInspectorClose Break cycle");
							hideResult = 0;
						}
					} while (hideResult != 0);

					DeleteFormsForAbsentInspectors();

					using (LogIndent indent = new LogIndent("LOCK in DoInspectorClose", true))
					{
						// Under the watch engine lock, full teardown happens only when closing
						// this inspector closes Outlook.
						lock (WatchEngine.LockObject)
						{
							bool isClosingOutlookOnInspectorClose1 = isClosingOutlookOnInspectorClose();
							if (isClosingOutlookOnInspectorClose1)
							{
								DeleteAllForms();
								RestoreWebViewFolderSettings();
							}
						}
					}
				}
			}
			finally
			{
				// Cleared in the finally so a failed close does not block later closes.
				State.isAsyncWordEditorHideRunning = false;
			}
		}

		internal bool isClosingOutlookOnExplorerClose()
		{
			// Outlook 2002 and later count zero remaining explorers as closing; earlier versions
			// accept one or fewer. With one explorer counted, the result is false on 2003 but true
			// on a version below 2002.
			if (OutlookVersion >= OBDELIXOutlookVersion.v2002)
				return OutlookUtils.ExplorersCount(OutlookApplication) == 0;
			else
				return OutlookUtils.ExplorersCount(OutlookApplication) <= 1;
		}
		
		internal bool isClosingOutlookOnInspectorClose()
		{
			// True only when no explorer remains and the inspector count matches the version
			// threshold: 0 on Outlook 2002, 1 on every other version. No explorers and 1 inspector
			// gives true on 2003 but false on 2002.
			bool isExplorerCLose = OutlookUtils.ExplorersCount(OutlookApplication) == 0;
			int inspectorsCount = OutlookUtils.InspectorsCount(OutlookApplication);
			bool isInspectorClose = OutlookVersion == OBDELIXOutlookVersion.v2002 ? inspectorsCount == 0 : inspectorsCount == 1;
			return !isExplorerCLose ? false : isInspectorClose;
		}

		#endregion

		internal void ApplyItemToExplorer(SelveRenFormsCollectionItem Item, object ExplorerObj)
		{
			// Wraps the explorer in arguments built with the folder-event context and disposes
			// them once the item is applied.
			using (SelveRenExplorerArguments explorerArgs = new SelveRenExplorerArguments(this, ExplorerObj, SelveRenCodeContext.FolderEvent))
			{
				DoApplyItemToExplorer(Item, explorerArgs);
			}
		}

		internal void ApplyItemToInspector(SelveRenFormsCollectionItem Item, object InspectorObj)
		{
			// The inspector's window handle is resolved first and passed into arguments built with
			// the new-inspector context and null as the third argument.
			IntPtr inspectorWindowHandle = OutlookUtils.GetNewInspectorWindowHandle(InspectorObj, OutlookVersion, true);
			using (SelveRenInspectorArguments inspectorArgs = new SelveRenInspectorArguments(this, InspectorObj, null, inspectorWindowHandle, SelveRenCodeContext.NewInspector))
			{
				DoApplyItemToInspector(Item, inspectorArgs);
			}
		}
	}
}
