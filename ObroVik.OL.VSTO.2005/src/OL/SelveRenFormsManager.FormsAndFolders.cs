/*
 * Decides which configured form items fit Outlook explorers, inspectors and folders, and shows,
 * hides or deletes their forms when an item is applied or an explorer switches folders.
 * DoExplorerFolderSwitch drives the main path: it hides or deletes forms that no longer fit,
 * raises the folder-switch event, shows the matching items through DoExplorerFormShow and then
 * notifies the visible forms. FindItemByInspector and FindItemByFolder each pick one item through
 * ordered passes in which later matches win. A separate web view path walks folders, saves each
 * folder's web view URL and flag in the registry before replacing them, and
 * RestoreWebViewFolderSettings writes them back. Flags in SelveRenFormsManager.State coordinate
 * these paths.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using ObroVik.Extensions;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ObroVik.OL
{
	public sealed partial class SelveRenFormsManager : Component
	{
		/// <summary>
		/// Shows Item's form in the inspector only when the item's context matches InspectorArgs.
		/// The form's IsHiddenByDeveloper flag is cleared first, so a form the developer hid
		/// earlier becomes showable again. The show is tagged with
		/// SelveRenCauseInspectorFormShowing.ItemApplyMethod.
		/// </summary>
		internal void DoApplyItemToInspector(SelveRenFormsCollectionItem Item, SelveRenInspectorArguments InspectorArgs)
		{
			Log.AddMessage("DoApplyItemToInspector");
			if (Item.CorrespondInspectorContext(InspectorArgs))
            {
				SelveRenForm tempSelveRenForm = Item.FindInspectorForm(InspectorArgs);
				if (tempSelveRenForm != null)
                {
					tempSelveRenForm.IsHiddenByDeveloper = false;
				}

				DoInspectorFormShow(Item, InspectorArgs, false, SelveRenCauseInspectorFormShowing.ItemApplyMethod);
			}
		}

		/// <summary>
		/// Explorer counterpart of DoApplyItemToInspector, which shows the item's form only for
		/// layouts that may appear in the current folder.
		/// </summary>
		internal void DoApplyItemToExplorer(SelveRenFormsCollectionItem Item, SelveRenExplorerArguments ExplorerArgs)
		{
			Log.AddMessage("DoApplyItemToExplorer");
			// If reading the web view state throws, the folder is treated as having a web view, so
			// super grid layouts stay hidden when the state is unknown.
			bool FolderHasWebView = true;
			try
			{
				FolderHasWebView = OutlookUtils.GetWebViewOn(ExplorerArgs.FolderObj);
			}
			catch
			{
				FolderHasWebView = true;
			}
			try
			{
				// The paired call with IntPtr.Zero in the finally block runs even if matching or
				// showing throws.
				ObdelixLockWindowUpdate(ExplorerArgs.ExplorerWindowHandle);

				if (Item.CorrespondExplorerContext(ExplorerArgs))
				{
					// A super grid layout is shown only in a folder without a web view. Every
					// other listed layout is shown regardless of the web view.
					if (
						(Item.IsSuperGridLayout && !FolderHasWebView) ||
						Item.IsNavigationPaneLayout || Item.IsOutlookBarLayout || Item.IsTodoBarLayout || Item.IsReadingPaneLayout || Item.IsWebViewPaneLayout || Item.IsDockLayout
					   )
					{
						SelveRenForm tempSelveRenForm = Item.FindExplorerForm(ExplorerArgs);
						if (tempSelveRenForm != null)
						{
							tempSelveRenForm.IsHiddenByDeveloper = false;
						}

						DoExplorerFormShow(Item, ExplorerArgs);
					}
				}
			}
			finally
			{
				ObdelixLockWindowUpdate(IntPtr.Zero);
			}
		}

		/// <summary>
		/// Runs on every explorer folder switch. It first hides or deletes forms that no longer
		/// fit, unless a new explorer was just created. It then lets FolderSwitch handlers cancel,
		/// shows the matching items, notifies the visible forms of this window, and finally raises
		/// FolderSwitchEx.
		/// </summary>
		internal void DoExplorerFolderSwitch(SelveRenExplorerArguments ExplorerArgs)
		{
			// The flag is read and cleared at once, so only the first call ever sees true. That
			// call skips HideAllCTP.
			bool IsFirstFolderSwitch = SelveRenFormsManager.State.isFirstFolderSwitch;
			SelveRenFormsManager.State.isFirstFolderSwitch = false;
			Log.AddMessage("DoExplorerFolderSwitch");
			// Runs before the shutdown or refresh check, so the hidden flags are cleared even when
			// the rest of the switch is skipped.
			CancelIsHiddenByDeveloperFlagForExplorerForms(ExplorerArgs);

			if (SelveRenFormsManager.State.isShutdown || SelveRenFormsManager.State.isRefreshingFolder)
			{
				return;
			}

			try
			{
				// Falls back to true on failure, as in DoApplyItemToExplorer, which keeps super
				// grid layouts hidden.
				bool FolderHasWebView = true;
				try
				{
					FolderHasWebView = OutlookUtils.GetWebViewOn(ExplorerArgs.FolderObj);
				}
				catch
				{
					FolderHasWebView = true;
				}

				// Right after a new explorer appears there are no old forms in it to clear, so the
				// hide phase is skipped. The flag is reset in the outer finally block.
				if (!SelveRenFormsManager.State.OutlookNewExplorerJustNowOccured)
				{
					try
					{
						ObdelixLockWindowUpdate(ExplorerArgs.ExplorerWindowHandle);
						DeleteAllNotCachedExplorerForms(ExplorerArgs);
						using (new LogIndent("Hide forms", true))
						{
							for (int i = 0; i < this.Items.Count; i++)
							{
								// Super grid and web view pane forms are hidden unconditionally.
								// The pane and dock layouts below hide only the forms that no
								// longer correspond to ExplorerArgs.
								if (this.Items[i].IsSuperGridLayout || this.Items[i].IsWebViewPaneLayout)
								{
									this.Items[i].HideExplorerForms(ExplorerArgs);
								}
								if (
									this.Items[i].IsNavigationPaneLayout || this.Items[i].IsReadingPaneLayout || this.Items[i].IsOutlookBarLayout ||
									this.Items[i].IsTodoBarLayout || this.Items[i].IsReadingPaneLayout || this.Items[i].IsDockLayout
								   )
								{
									this.Items[i].HideNotCorrespondedExplorerForms(ExplorerArgs);
								}
							}
						}
						HideFolderViewServiceForm(ExplorerArgs);
						if (!IsFirstFolderSwitch)
						{
							HideAllCTP(ExplorerArgs);
						}
					}
					finally
					{
						ObdelixLockWindowUpdate(IntPtr.Zero);
						WindowsAPI.Invalidate(ExplorerArgs.ExplorerWindowHandle);
					}
				}

				if (this._folderSwitch != null)
				{
					// The item FindItemByFolder picks for the new folder is passed to handlers in
					// the event arguments. It may be null when no item matches.
					SelveRenFormsCollectionItem newShowedFormItem = this.FindItemByFolder(ExplorerArgs.FolderObj);
					FolderSwitchEventArgs args = new FolderSwitchEventArgs(ExplorerArgs.ExplorerObj, newShowedFormItem, ExplorerArgs.FolderObj);

					try
					{
						using (new OBDELIXEventRaising("OBDELIXFolderSwitch", EventOptions.LockRegionState))
						{
							_folderSwitch(this, args);
						}
					}
					catch (Exception err)
					{
						ExceptionManager.ProcessError(err, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
					}
					// A handler that sets ShowForm to false ends the switch here. No form is
					// shown, visible forms are not notified and FolderSwitchEx is not raised,
					// though the outer finally block still resets the state flags.
					if (!args.ShowForm)
					{
						return;
					}
				}

				try
				{
					ObdelixLockWindowUpdate(ExplorerArgs.ExplorerWindowHandle);
					for (int i = 0; i < this.Items.Count; i++)
					{
						if (this.Items[i].CorrespondExplorerContext(ExplorerArgs))
						{
							// The same layout filter as in DoApplyItemToExplorer, applied to every
							// item whose context matches.
							if ((this.Items[i].IsSuperGridLayout && !FolderHasWebView) || this.Items[i].IsNavigationPaneLayout || 
								this.Items[i].IsOutlookBarLayout || this.Items[i].IsTodoBarLayout || this.Items[i].IsReadingPaneLayout ||
								this.Items[i].IsWebViewPaneLayout || this.Items[i].IsDockLayout)
							{
								DoExplorerFormShow(this.Items[i], ExplorerArgs);
							}
						}
					}
				}
				finally
				{
					ObdelixLockWindowUpdate(IntPtr.Zero);
					WindowsAPI.Invalidate(ExplorerArgs.ExplorerWindowHandle);
				}

				// Notifies only forms that belong to this explorer window and are visible after
				// the show phase. Forms in other explorers are left alone.
				foreach (SelveRenFormsCollectionItem item in this.Items)
				{
					for (int i = 0; i < item.FormInstanceCount; i++)
					{
						SelveRenForm tempForm = item.FormInstances(i);
						if (tempForm != null)
						{
							bool isVisible = tempForm.outlookWindowHandle == ExplorerArgs.ExplorerWindowHandle && tempForm.Visible;
							if (isVisible)
							{
								using (SelveRenForm.OBDELIXFolderSwitchEventArgs fsArgs = new SelveRenForm.OBDELIXFolderSwitchEventArgs(ExplorerArgs.ExplorerWindowHandle))
								{
									tempForm.OnOBDELIXFolderSwitch(fsArgs);
								}
							}
						}
					}

				}

				if (this._folderSwitchEx != null)
				{
					using (FolderSwitchExEventArgs args = new FolderSwitchExEventArgs(ExplorerArgs.ExplorerObj, ExplorerArgs.FolderObj, ExplorerArgs.ExplorerWindowHandle))
					{
						try
						{
							using (new OBDELIXEventRaising("OBDELIXFolderSwitchEx", EventOptions.LockRegionState))
							{
								_folderSwitchEx(this, args);
							}
						}
						catch (Exception err)
						{
							ExceptionManager.ProcessError(err, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
						}
					}
				}
			}
			finally
			{
				// Always reset, including on the early returns above, so the next switch starts
				// from a clean state.
				SelveRenFormsManager.State.OutlookNewExplorerJustNowOccured = false;
				SelveRenFormsManager.State.BeforeFolderSwitchJustNowOccuredAndNeedSkipViewSwitch = false;
			}
		}

		/// <summary>
		/// Deletes the non-cached explorer forms of every item under WatchEngine.LockObject, so the
		/// deletion does not interleave with other code that takes the same lock.
		/// </summary>
		private void DeleteAllNotCachedExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		{
			using (new LogIndent("LOCK in DeleteAllNotCachedExplorerForms", true))
			{
				lock (WatchEngine.LockObject)
				{
					using (new LogIndent("DeleteAllNotCachedExplorerForms", true))
					{
						for (int i = 0; i < this.Items.Count; i++)
						{
							this.Items[i].DeleteNotCachedExplorerForms(ExplorerArgs);
						}
					}
				}
			}
		}

		/// <summary>
		/// Deletes non-cached forms only for items whose context matches and whose layout group is
		/// in Groups.
		/// </summary>
		private void DeleteContextedNotCachedExplorerForms(SelveRenExplorerArguments ExplorerArgs, SelveRenExplorerLayoutGroups Groups)
		{
			using (new LogIndent("DeleteContextedNotCachedExplorerForms: " + Groups.ToString(), true))
			{
				for (int i = 0; i < this.Items.Count; i++)
				{
					bool CheckLayout = false;
					if (Groups == SelveRenExplorerLayoutGroups.All)
					{
						CheckLayout = true;
					}
					else
					{
						// The item passes when all bits of its group are in Groups. For example,
						// with Groups = A|B, an item in B gives (A|B)&B == B and passes, while an
						// item in C gives 0 and fails. An item whose group is zero passes for any
						// Groups.
						CheckLayout = (Groups & this.Items[i].ExplorerLayoutGroup) == this.Items[i].ExplorerLayoutGroup;
					}
					if (CheckLayout && this.Items[i].CorrespondExplorerContext(ExplorerArgs))
					{
						this.Items[i].DeleteNotCachedExplorerForms(ExplorerArgs);
					}
				}
			}
		}

		/// <summary>
		/// Hides forms with the same group and context filter as
		/// DeleteContextedNotCachedExplorerForms.
		/// </summary>
		private void HideContextedExplorerForms(SelveRenExplorerArguments ExplorerArgs, SelveRenExplorerLayoutGroups Groups)
		{
			using (new LogIndent("HideContextedExplorerForms: " + Groups.ToString(), true))
			{
				for (int i = 0; i < this.Items.Count; i++)
				{
					bool CheckLayout = false;
					if (Groups == SelveRenExplorerLayoutGroups.All)
					{
						CheckLayout = true;
					}
					else
					{
						CheckLayout = (Groups & this.Items[i].ExplorerLayoutGroup) == this.Items[i].ExplorerLayoutGroup;
					}
					if (CheckLayout && this.Items[i].CorrespondExplorerContext(ExplorerArgs))
					{
						this.Items[i].HideExplorerForms(ExplorerArgs);
					}
				}
			}
		}

		/// <summary>
		/// Acts only on the WebViewLoadFlag key and does nothing while State.isNotifyAddin is set.
		/// For that key, value must be an object array holding an int handle at index 0 and a Size
		/// at index 1. Otherwise the casts throw.
		/// </summary>
		private void Synchronize(string key, object value)
		{
			if (SelveRenFormsManager.State.isNotifyAddin)
			{
				return;
			}
			if (Globals.CompareOBDELIXStrings(key, Globals.WebViewLoadFlag))
			{
				object[] HandleSize = (object[])value;
				int handle = (int)HandleSize.GetValue(0);
				Size size = (Size)HandleSize.GetValue(1);
				// The active explorer is a COM object obtained here, so it is released in the
				// finally block after the arguments built from it are disposed.
				object ActiveExplorer = OutlookUtils.GetActiveExplorer(OutlookAppObj);
				try
				{
					using (SelveRenExplorerArguments ExplorerArgs = new SelveRenExplorerArguments(this, ActiveExplorer, SelveRenCodeContext.FolderEvent))
					{
						DoWebViewLoad(ExplorerArgs, handle);
					}
				}
				finally
				{
					if (ActiveExplorer != null)
					{
						Marshal.ReleaseComObject(ActiveExplorer);
					}
				}
			}
		}

		private void DoWebViewLoad(SelveRenExplorerArguments ExplorerArgs, int ContainerHandle)
		{
			Log.AddMessage("DoWebViewLoad");
		}

		/// <summary>
		/// Raises BeforeFormInstanceCreate when handlers are attached. Any exception from a handler
		/// goes to ExceptionManager.ProcessError instead of reaching the caller.
		/// </summary>
		internal void RaiseOBDELIXBeforeFormInstanceCreate(BeforeFormInstanceCreateEventArgs args)
		{
			try
			{
				if (_beforeFormInstanceCreate != null)
				{
					try
					{
						using (new OBDELIXEventRaising("OBDELIXBeforeFormInstanceCreate", EventOptions.LockRegionState))
						{
							_beforeFormInstanceCreate(this, args);
						}
					}
					catch (Exception err)
					{
						ExceptionManager.ProcessError(err, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
					}
				}
			}
			catch (Exception err)
			{
				ExceptionManager.ProcessError(err, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}

		private void ProcessForm(SelveRenForm FolderForm, IntPtr ContainerHandle, Size SizeContainer)
		{
			try
			{
			}
			catch (Exception err)
			{
				ExceptionManager.ProcessError(err, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Stores the assembly from which CreateForm instantiates form classes.
		/// </summary>
		private void SetCallingAssembly(Assembly assembly)
		{
			this.callingAssembly = assembly;
		}

		/// <summary>
		/// After this call CreateForm returns null until an assembly is set again.
		/// </summary>
		private void ReleaseCallingAssembly()
		{
			Log.AddMessage("ReleaseCallingAssembly");
			this.callingAssembly = null;
		}

		internal Assembly CallingAssembly
		{
			get
			{
				return this.callingAssembly;
			}
			set
			{
				this.callingAssembly = value;
			}
		}

		/// <summary>
		/// Reverses the web view changes recorded by StoreFolderSettingsInRegistry. Under the
		/// manager's key, each value name in the Globals.SELVERENForm(false) then Globals.WebView
		/// subkey is a folder entry ID, and each value holds the URL and on-flag as a two-string
		/// array. Each entry is written back to its folder and then deleted. Finally the whole
		/// subkey is removed.
		/// </summary>
		internal void RestoreWebViewFolderSettings()
		{
			using (LogIndent tsWatchEngineCompitabilitySink = new LogIndent("RestoreWebViewFolderSettings"))
			{
				// The local named WebView ends up holding the Globals.SELVERENForm(false) subkey,
				// while SELVERENForm holds its Globals.WebView child.
				RegistryKey SelveRenFormsManager = null;
				RegistryKey SELVERENForm = null;
				RegistryKey WebView = null;
				try
				{
					string RegPath = this.RegistryKey;
					SelveRenFormsManager = Registry.CurrentUser.OpenSubKey(RegPath, true);
					if (SelveRenFormsManager != null)
					{
						WebView = SelveRenFormsManager.OpenSubKey(Globals.SELVERENForm(false), true);
						if (WebView != null)
						{
							SELVERENForm = WebView.OpenSubKey(Globals.WebView, true);
							if (SELVERENForm != null)
							{
								string[] Values = SELVERENForm.GetValueNames();
								for (int i = 0; i < Values.Length; i++)
								{
									object folder = null;
									try
									{
										string[] getValue = (string[])SELVERENForm.GetValue(Values[i]);
										if (getValue != null)
										{
											folder = OutlookUtils.FolderFromEntryID(this.OutlookApplication, Values[i]);
											if (folder != null)
											{
												// StoreFolderSettingsInRegistry writes Globals.EMPTY
												// for an empty URL, because a string array value
												// cannot carry an empty entry the same way. Here it
												// is turned back into string.Empty.
												if (Globals.CompareOBDELIXStrings(getValue[0], Globals.EMPTY)) getValue[0] = string.Empty;
												string FolderName = OutlookUtils.GetFolderName(folder);
												Log.AddMessage(String.Format("FolderName = {0}, WebViewURL = {1}, WebViewOn = {2}", FolderName, getValue[0], Convert.ToBoolean(getValue[1])));
												// getValue[1] is the text of bool.ToString(), such
												// as "True", so Convert.ToBoolean can parse it.
												OutlookUtils.SetWebView(folder, getValue[0], Convert.ToBoolean(getValue[1]));
											}
										}
									}
									catch
									{
									}
									finally
									{
										if (folder != null)
										{
											Marshal.ReleaseComObject(folder);
											folder = null;
										}
										// Deleting in the finally block means each saved entry is
										// tried once, whether or not its folder could still be
										// found or restored.
										SELVERENForm.DeleteValue(Values[i]);
									}
								}
							}
							// Deletes the WebView subtree only if it still exists, because
							// DeleteSubKeyTree throws for a missing key.
							RegistryKey WebViewCheck = WebView.OpenSubKey(Globals.WebView);
							if (WebViewCheck != null)
							{
								WebViewCheck.Close();
								WebView.DeleteSubKeyTree(Globals.WebView);
							}
						}
					}
				}
				finally
				{
					if (SelveRenFormsManager != null) SelveRenFormsManager.Close();
					if (SELVERENForm != null) SELVERENForm.Close();
					if (WebView != null) WebView.Close();
				}
			}
		}

		/// <summary>
		/// Picks the item for the inspector's current item in three passes, where each later match
		/// overrides the earlier ones. Pass one matches on item class, pass two on an entry in
		/// InspectorMessageClasses, and pass three on InspectorMessageClass. For example, if item 0
		/// matches the class and item 2 lists the message class, item 2 is returned. Only items
		/// enabled for inspectors are considered.
		/// </summary>
		internal SelveRenFormsCollectionItem FindItemByInspector(object InspectorObj)
		{
			if (InspectorObj == null) return null;
			object ItemObj = null;
			int ItemClass = -1;
			SelveRenFormsCollectionItem Result = null;
			try
			{
				ItemObj = OutlookUtils.GetInspectorCurrentItem(InspectorObj);
				if (ItemObj == null)
				{
					return null;
				}

				// Class is read by late binding from the COM item. The -1 initial value serves as
				// the no-class marker.
				ItemClass = Convert.ToInt32(ItemObj.GetType().InvokeMember("Class", BindingFlags.GetProperty, null, ItemObj, null));
				if (ItemClass == -1)
				{
					return null;
				}
				for (int i = 0; i < this.Items.Count; i++)
				{
					if ((this.Items[i]).IsEnableForInspector)
					{
						if (Globals.CheckOlInspectorItemTypes((this.Items[i]).InspectorItemTypes, ItemClass))
						{
							Result = (this.Items[i]);
							break;
						}
					}
				}
				string ItemMessageClass = OutlookUtils.GetInspectorMessageClass(InspectorObj);
				// Message class passes run only when the inspector reports a non-empty message
				// class. Otherwise the class match stands.
				if (ItemMessageClass != string.Empty)
				{
					bool MessageClassFound = false;
					for (int i = 0; i < this.Items.Count && !MessageClassFound; i++)
					{
						if ((this.Items[i]).IsEnableForInspector)
						{
							if ((this.Items[i]).InspectorMessageClasses != null)
							{
								for (int j = 0; j < (this.Items[i]).InspectorMessageClasses.Count; j++)
								{
									if (Globals.CompareOBDELIXStrings((this.Items[i]).InspectorMessageClasses[j], ItemMessageClass))
									{
										Result = (this.Items[i]);
										MessageClassFound = true;
										break;
									}
								}
							}
						}
					}
				}
				if (ItemMessageClass != string.Empty)
				{
					for (int i = 0; i < this.Items.Count; i++)
					{
						if ((this.Items[i]).IsEnableForInspector)
						{
							if (Globals.CompareOBDELIXStrings((this.Items[i]).InspectorMessageClass, ItemMessageClass))
							{
								Result = (this.Items[i]);
								break;
							}
						}
					}
				}
			}
			finally
			{
				if (ItemObj != null)
				{
					// The current item is a COM object fetched here, so it is released on every
					// exit path, including the early returns.
					Marshal.ReleaseComObject(ItemObj);
				}
			}

			return Result;
		}

		/// <summary>
		/// Picks the explorer item for a folder in four passes, with later matches winning. The
		/// order is a "*" wildcard FolderName, then default item type, then an entry in
		/// FolderNames, then FolderName itself. Only items enabled for explorers count. A folder
		/// with an empty full path yields null.
		/// </summary>
		internal SelveRenFormsCollectionItem FindItemByFolder(object FolderObj)
		{
			if (FolderObj == null) return null;
			SelveRenFormsCollectionItem Result = null;
			int ItemClass = 0;
			ItemClass = OutlookUtils.GetDefaultItemType(FolderObj);
			string FolderFullPath = string.Empty;
			FolderFullPath = OutlookUtils.GetFullFolderName(FolderObj);
			if (FolderFullPath != string.Empty)
			{
				for (int i = 0; i < this.Items.Count; i++)
				{
					if ((this.Items[i]).IsEnableForExplorer)
					{
						if (Globals.CompareOBDELIXStrings((this.Items[i]).FolderName, "*"))
						{
							Result = (this.Items[i]);
							break;
						}
					}
				}
				for (int i = 0; i < this.Items.Count; i++)
				{
					if ((this.Items[i]).IsEnableForExplorer)
					{
						if (Globals.CheckOlExplorerItemTypes((this.Items[i]).ExplorerItemTypes, ItemClass))
						{
							Result = (this.Items[i]);
							break;
						}
					}
				}

				bool FolderNameFound = false;
				for (int i = 0; i < this.Items.Count && !FolderNameFound; i++)
				{
					if ((this.Items[i]).IsEnableForExplorer)
					{
						if ((this.Items[i]).FolderNames != null)
						{
							for (int j = 0; j < (this.Items[i]).FolderNames.Count; j++)
							{
								string TempFolderName = (this.Items[i]).FolderNames[j];
								// Configured names are passed through TrimStart of leading
								// backslashes and Globals.WithoutLastChar with a backslash before
								// comparison. For example, "\\Personal\\Inbox" becomes
								// "Personal\\Inbox" after TrimStart, to match the form of
								// FolderFullPath.
								if (Globals.CompareOBDELIXStrings(Globals.WithoutLastChar(TempFolderName.TrimStart(new char[] { '\\' }), Convert.ToChar("\\")), FolderFullPath))
								{
									Result = (this.Items[i]);
									FolderNameFound = true;
									break;
								}
							}
						}
					}
				}

				for (int i = 0; i < this.Items.Count; i++)
				{
					if ((this.Items[i]).IsEnableForExplorer)
					{
						string TempFolderName = (this.Items[i]).FolderName;
						if (Globals.CompareOBDELIXStrings(Globals.WithoutLastChar(TempFolderName.TrimStart(new char[] { '\\' }), Convert.ToChar("\\")), FolderFullPath))
						{
							Result = (this.Items[i]);
							break;
						}
					}
				}
				return Result;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the first tracked inspector whose window handle matches, or null when no
		/// inspector events are tracked or none match.
		/// </summary>
		internal OlInspectorEvents_BaseLogic FindInspectorEventsByInspectorWindowHandle(IntPtr InspectorWindowHandle)
		{
			if (this.inspectorsEvents == null) return null;
			for (int i = 0; i < this.inspectorsEvents.InspectorList.Count; i++)
			{
				if (this.inspectorsEvents.InspectorList[i] is OlInspectorEvents_BaseLogic)
				{
					if ((this.inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic).InspectorWindowHandle == InspectorWindowHandle)
					{
						return this.inspectorsEvents.InspectorList[i] as OlInspectorEvents_BaseLogic;
					}
				}
			}
			return null;
		}

		private void ProcessNewInspector(object InspectorObj, IntPtr InspectorWindowHandle)
		{
		}

		/// <summary>
		/// Saves a folder's current web view URL and on-flag under its entry ID before they are
		/// replaced. An existing value is never overwritten, so repeated calls keep the settings
		/// from before the first replacement, which RestoreWebViewFolderSettings later writes back.
		/// A folder with an empty entry ID is not saved.
		/// </summary>
		internal void StoreFolderSettingsInRegistry(object FolderObj)
		{
			using (LogIndent tsWatchEngineCompitabilitySink = new LogIndent("StoreFolderSettingsInRegistry"))
			{
				string FolderWebViewURL = string.Empty;
				bool FolderHasWebView = false;
				string FolderEntryID = string.Empty;
				string FolderName = string.Empty;
				FolderEntryID = OutlookUtils.GetFolderEntryID(FolderObj);
				FolderWebViewURL = OutlookUtils.GetWebViewURL(FolderObj);
				FolderHasWebView = OutlookUtils.GetWebViewOn(FolderObj);
				FolderName = OutlookUtils.GetFolderName(FolderObj);
				if (FolderEntryID != string.Empty)
				{
					Log.AddMessage(String.Format("FolderName = {0}, WebViewURL = {1}, WebViewOn = {2}", FolderName, FolderWebViewURL, FolderHasWebView));

					RegistryKey RootSELVERENForm = null;
					RegistryKey SELVERENForm = null;
					try
					{
						string RegPath = this.RegistryKey;
						RootSELVERENForm = Registry.CurrentUser.OpenSubKey(RegPath, true);
						if (RootSELVERENForm == null)
						{
							// The root key is created when missing, so the first save works on a
							// fresh profile.
							RootSELVERENForm = Registry.CurrentUser.CreateSubKey(RegPath);
						}
						if (RootSELVERENForm != null)
						{
							using (RegistryKey SELVERENFormParent = RootSELVERENForm.CreateSubKey(Globals.SELVERENForm(false)))
							{
								SELVERENForm = SELVERENFormParent.CreateSubKey(Globals.WebView);
							}
							if (SELVERENForm != null)
							{
								if (SELVERENForm.GetValue(FolderEntryID) == null)
								{
									// An empty URL is stored as Globals.EMPTY and mapped back to
									// empty on restore.
									if (FolderWebViewURL == string.Empty) FolderWebViewURL = Globals.EMPTY;
									string[] setValue = new string[2] { FolderWebViewURL, FolderHasWebView.ToString() };
									SELVERENForm.SetValue(FolderEntryID, setValue);
								}
							}
						}
					}
					finally
					{
						if (RootSELVERENForm != null) RootSELVERENForm.Close();
						if (SELVERENForm != null) SELVERENForm.Close();
					}
				}
			}
		}

		/// <summary>
		/// Walks a folder's subfolders depth first and applies ProcessFolderWebViewPane to each
		/// one, recursing into every child. Direct children matching the Outbox or Sync Issues
		/// entry IDs are skipped together with their subtrees. The COM collection is indexed from 1
		/// to Count, and each subfolder is released after its subtree is done.
		/// </summary>
		private void ProcessFoldersWebViewPane(object ExplorerObj, object FolderObj)
		{
			if (HasWebViewPane)
			{
				Log.AddIndent();
				if (FolderObj == null) return;
				try
				{
					object Folders = null;
					try
					{
						Folders = FolderObj.GetType().InvokeMember("Folders", BindingFlags.GetProperty, null, FolderObj, new object[] { });
						if (Folders == null)
						{
							return;
						}
						int FolderCount = Convert.ToInt32(Folders.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, Folders, new object[] { }));
						for (int i = 1; i <= FolderCount; i++)
						{
							object OneSubFolder = null;
							try
							{
								OneSubFolder = Folders.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, Folders, new object[] { i });
								if (OneSubFolder == null)
								{
									// A null subfolder ends the walk of this level and skips its
									// remaining siblings.
									return;
								}
								if (!OutlookUtils.CompareFolders(OneSubFolder, this.OutboxFolderEntryID) && !OutlookUtils.CompareFolders(OneSubFolder, this.FolderSyncIssuesEntryID))
								{
									ProcessFolderWebViewPane(ExplorerObj, OneSubFolder);
									Log.AddIndent();
									ProcessFoldersWebViewPane(ExplorerObj, OneSubFolder);
									Log.RemoveIndent();
								}
							}
							finally
							{
								if (OneSubFolder != null)
								{
									Marshal.ReleaseComObject(OneSubFolder);
									OneSubFolder = null;
								}
							}
						}
					}
					finally
					{
						if (Folders != null)
						{
							Marshal.ReleaseComObject(Folders);
							Folders = null;
						}
					}
				}
				catch (Exception err)
				{
					// An exception anywhere at this level is logged as a warning and is not
					// rethrown, so a walk started by the caller continues with the next sibling of
					// this folder.
					Log.AddWarning("ProcessFoldersWebViewPane: " + err.Message);
				}
				Log.RemoveIndent();
			}
		}

		/// <summary>
		/// Points a folder's web view at HTMLFullFileName and turns it on when an enabled web view
		/// pane item fits the folder and its layout is supported. The folder's original settings
		/// are saved first.
		/// </summary>
		internal void ProcessFolderWebViewPane(object ExplorerObj, object FolderObj)
		{
			if (HasWebViewPane)
			{
				Log.AddMessage("ProcessFolderWebViewPane");
				Log.AddIndent();
				try
				{
					if (FolderObj == null) { Log.RemoveIndent(); return; }
					string TempName = OutlookUtils.GetFolderName(FolderObj);
					// Because && binds tighter than ||, a folder refresh always skips. The Outbox
					// and Sync Issues checks apply only when not in a full walk, since during
					// ProcessRootFoldersWebViewPane isProcessAllFolders is true and the walker
					// excludes those folders itself.
					if (SelveRenFormsManager.State.isRefreshingFolder || !SelveRenFormsManager.State.isProcessAllFolders &&
						(
							OutlookUtils.IsUnderOutbox(this.OutlookApplication, FolderObj, this.OutboxFolderObj) ||
							OutlookUtils.IsUnderFolder(this.FolderSyncIssuesObj, FolderObj) ||
							OutlookUtils.CompareFolders(FolderObj, this.FolderSyncIssuesEntryID)
						))
					{
						Log.AddMessage("Skip folder");
						Log.RemoveIndent();
						return;
					}
					if (TempName == "Sync Issues")
					{
						Log.AddWarning("ProcessFolderWebViewPane: This is the Sync Issues folder. " + Environment.NewLine +
							this.FolderSyncIssuesEntryID + Environment.NewLine +
							OutlookUtils.GetFolderEntryID(FolderObj));
					}
					Log.AddMessage("ProcessFolderWebViewPane: *** " + TempName);
					SelveRenExplorerArguments ExplorerArgs = null;
					try
					{
						ExplorerArgs = SelveRenExplorerArguments.NewWithFolder(this, ExplorerObj, FolderObj, SelveRenCodeContext.WebViewProcess);
						for (int i = 0; i < Items.Count; i++)
						{
							SelveRenFormsCollectionItem item = Items[i];
							if (item.CorrespondExplorerContext(ExplorerArgs) && (item.IsWebViewPaneLayout))
							{

								if (IsContextSupport(item.ExplorerLayout, ExplorerArgs))
								{
									// Folders already set to this web view URL are left untouched,
									// so the replaced URL is never saved as the original setting.
									if (!ExplorerArgs.ObdelixWebViewURLForFolder)
									{
										StoreFolderSettingsInRegistry(FolderObj);
										OutlookUtils.SetWebView(FolderObj, this.HTMLFullFileName, true);
									}
								}
							}
						}
					}
					catch (Exception err)
					{
						Log.AddWarning("ProcessFolderWebViewPane: " + err.Message);
					}
					finally
					{
						if (ExplorerArgs != null)
						{
							ExplorerArgs.Dispose();
						}
					}

				}
				catch (Exception err)
				{
					Log.AddWarning("ProcessFolderWebViewPane: " + err.Message);
				}
				Log.RemoveIndent();
			}
		}

		/// <summary>
		/// True when any explorer-enabled item uses the web view pane layout. The three web view
		/// walkers return at once when it is false.
		/// </summary>
		internal bool HasWebViewPane
		{
			get
			{
				for (int i = 0; i < Items.Count; i++)
				{
					if (Items[i].IsEnableForExplorer && Items[i].IsWebViewPaneLayout)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Walks every top-level folder of the MAPI namespace and passes each one to
		/// ProcessFoldersWebViewPane. That means only the descendants of each root folder are
		/// processed, not the root folder itself.
		/// </summary>
		internal void ProcessRootFoldersWebViewPane(object ExplorerObj)
		{
			if (HasWebViewPane)
			{
				Log.AddMessage("ProcessRootFoldersWebViewPane");
				Log.AddIndent();
				try
				{
					object MAPI = null;
					object Folders = null;
					try
					{
						// Set for the whole walk and cleared in the finally block, including the
						// early return when there is no application.
						SelveRenFormsManager.State.isProcessAllFolders = true;
						if (this.OutlookApplication == null)
						{
							return;
						}

						MAPI = this.OutlookApplication.GetType().InvokeMember(
									"GetNamespace",
									BindingFlags.GetProperty, null,
									this.OutlookApplication,
									new object[] { "MAPI" });
						if (MAPI != null)
						{
							Folders = MAPI.GetType().InvokeMember(
										"Folders",
										BindingFlags.GetProperty, null,
										MAPI,
										new object[] { });
							if (Folders != null)
							{
								int FolderCount = Convert.ToInt32(Folders.GetType().InvokeMember(
														"Count",
														BindingFlags.GetProperty, null,
														Folders,
														new object[] { }));
								for (int i = 1; i <= FolderCount; i++)
								{
									object OneFolder = null;
									try
									{
										OneFolder = Folders.GetType().InvokeMember(
														"Item",
														BindingFlags.InvokeMethod, null,
														Folders,
														new object[] { i });

										if (OneFolder != null)
										{
											Log.AddMessage("NameSpace folder: " + OutlookUtils.GetFolderName(OneFolder));
											bool ByPassWebViewPane = false;

											if (!ByPassWebViewPane)
												ProcessFoldersWebViewPane(ExplorerObj, OneFolder);

										}
									}
									finally
									{
										if (OneFolder != null)
										{
											Marshal.ReleaseComObject(OneFolder);
											OneFolder = null;
										}
									}
								}
							}
						}
					}
					finally
					{
						SelveRenFormsManager.State.isProcessAllFolders = false;
						if (MAPI != null)
						{
							Marshal.ReleaseComObject(MAPI);
							MAPI = null;
						}

						if (Folders != null)
						{
							Marshal.ReleaseComObject(Folders);
							Folders = null;
						}
					}
				}
				catch (Exception err)
				{
					ExceptionManager.ProcessError(err, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
				}
				Log.RemoveIndent();
			}
		}

		/// <summary>
		/// Instantiates Item.AssemblyFormClassName from CallingAssembly. It returns null when no
		/// item or assembly is set, when Assembly.CreateInstance finds no such type, or when the
		/// instance is not a SelveRenForm.
		/// </summary>
		private SelveRenForm CreateForm(SelveRenFormsCollectionItem Item)
		{
			if (Item == null) return null;
			if (CallingAssembly == null) return null;
			object objForm = null;
			objForm = CallingAssembly.CreateInstance(Item.AssemblyFormClassName);
			if (objForm == null)
			{
				return null;
			}
			if (objForm is SelveRenForm)
			{
				return (objForm as SelveRenForm);
			}
			else return null;
		}

        private SelveRenForm CreateExplorerForm(SelveRenFormsCollectionItem Item, object ExplorerObj, object FolderObj)
        {
            return null;
        }

        private SelveRenForm CreateReadingPaneForm(SelveRenFormsCollectionItem Item, object ExplorerObj, object FolderObj)
        {
            return null;
        }

        private SelveRenForm CreateInspectorForm(SelveRenFormsCollectionItem Item, object InspectorObj, IntPtr InspectorWindowHandle)
        {
            return null;
        }

		private SelveRenForm GetExplorerForm(SelveRenFormsCollectionItem Item, object ExplorerObj, object FolderObj)
		{
			return null;
		}

		private SelveRenForm GetInspectorForm(IntPtr InspectorWindowHandle)
		{
			return null;
		}
	}
}
