/*
 * Describes one embedded form region for Outlook: which folders, message classes, item types and
 * inspector modes it applies to, and where in an Explorer or Inspector window its form is placed.
 * The item keeps its own cache of created forms in formInstances. It creates them by reflection
 * from FormClassName, and finds, hides and removes them by the Outlook window handle each form is
 * bound to. It reaches the shared manager only through its owning collection (Collection.Owner),
 * so SetCollection must have run before most runtime methods are useful. Changing a context
 * property drops hidden cached forms, and changing FormClassName, Enabled or Cached drops all of
 * them. Changing a layout re-places visible forms and, when drag-and-drop is allowed, saves the
 * layout to the registry.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Permissions;
using ObroVik.Extensions;

namespace ObroVik.OL
{
	#region SelveRenFormsCollectionItem

	/// <summary>
	/// The designer, code serializer, toolbox bitmap and type editors are bound by
	/// assembly-qualified type names held in strings. Renaming this class or the design-time types
	/// therefore breaks design-time support without any compile error. ToolboxItem(false) and
	/// DesignTimeVisible(false) keep the item off the toolbox and the component tray.
	/// </summary>
	[
	DesignerSerializer("ObroVik.OL.Design.SelveRenFormsCollectionItemCodeDomSerializer, ObroVik.OL.VSTO.2005.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design"),
	Designer("ObroVik.OL.Design.SelveRenFormsItemDesigner, ObroVik.OL.VSTO.2005.Design"),
	ToolboxItem(false),
	DesignTimeVisible(false),
	ComVisible(false),
	ToolboxBitmap(typeof(SelveRenFormsCollectionItem), "SelveRenFormsCollectionItem.bmp")
	]
	public sealed class SelveRenFormsCollectionItem : System.ComponentModel.Component
	{
		#region Constructors
		#region SelveRenFormsCollectionItem()
		/// <summary>
		/// Builds the owned collections, the form cache and a new ItemID. The item starts with no
		/// owning collection, so FormsManager returns null until SetCollection is called.
		/// </summary>
		public SelveRenFormsCollectionItem()
		{
			InitializeComponent();
		}
		#endregion

		#region SelveRenFormsCollectionItem(IContainer container)
		/// <summary>
		/// Designer-style constructor that registers the component with the given container, which
		/// then disposes it when the container is disposed.
		/// </summary>
		public SelveRenFormsCollectionItem(System.ComponentModel.IContainer container)
		{
			// The container is used before any field is initialised, so a null container fails
			// here and InitializeComponent never runs.
			container.Add(this);
			InitializeComponent();
		}
		#endregion
		#endregion

		#region private member
		#region private InspectorItemTypes
		/// <summary>
		/// Backing field for InspectorItemTypes. It has no initializer, so it starts at the enum's
		/// zero value, and IsEnableForInspector tests that zero value directly.
		/// </summary>
		private ObroVik.OL.SelveRenInspectorItemTypes inspectorItemTypes;
		#endregion

		#region internal OutlookVersion()
		/// <summary>
		/// Reads the version through Collection.Owner without the null checks that FormsManager
		/// performs, so the item must already belong to a collection that has an owner.
		/// </summary>
		internal int OutlookVersion()
		{
			return (int)Collection.Owner.OutlookVersion;
		}
		#endregion

		#region internal ProvideDockTaskPane(SelveRenExplorerArguments ExplorerArgs, int CTPSize)
		/// <summary>
		/// Builds the task-pane parameters from the requested size, the Splitter setting and the
		/// dock side implied by ExplorerLayout, then asks the manager to show the pane in the given
		/// Explorer.
		/// </summary>
		internal void ProvideDockTaskPane(SelveRenExplorerArguments ExplorerArgs, int CTPSize)
		{
			SelveRenCTPParams ctpParams;
			ctpParams = new SelveRenCTPParams();
			ctpParams.size = CTPSize;
			// The splitter behaviour enum is passed to the task-pane parameters as its unsigned
			// numeric value.
			ctpParams.splitter = (uint)Splitter;
			// Only the four Dock layouts set a position. For any other ExplorerLayout, position
			// keeps whatever value the freshly constructed parameter object holds.
			switch (ExplorerLayout)
			{
				case SelveRenExplorerLayout.DockBottom:
					ctpParams.position = ObroVik.Extensions.ObdelixDockPosition.dockBottom;
					break;
				case SelveRenExplorerLayout.DockLeft:
					ctpParams.position = ObroVik.Extensions.ObdelixDockPosition.dockLeft;
					break;
				case SelveRenExplorerLayout.DockRight:
					ctpParams.position = ObroVik.Extensions.ObdelixDockPosition.dockRight;
					break;
				case SelveRenExplorerLayout.DockTop:
					ctpParams.position = ObroVik.Extensions.ObdelixDockPosition.dockTop;
					break;
			}
			this.FormsManager.ShowCTP(ExplorerArgs.ExplorerObj, ctpParams);
		}
		#endregion

		#region internal CorrespondExplorerContext(SelveRenExplorerArguments ExplorerArgs)
		/// <summary>
		/// Returns true when the item has a usable explorer configuration and at least one of three
		/// tests passes: folder, folder default item type, or message class. The tests are OR-ed,
		/// so a match on item type alone is enough even when the folder differs.
		/// </summary>
		internal bool CorrespondExplorerContext(SelveRenExplorerArguments ExplorerArgs)
		{
			bool correspondFolderName = false, correspondExplorerItemType = false, correspondMessageClass = false;

			// If the item lacks a form class, a layout or every context criterion, nothing is
			// compared and the result is false.
			if (DefiniteExplorerProperties())
			{
				// The special value "*" matches every folder without looking at the Explorer's
				// folder name.
				if (Globals.CompareOBDELIXStrings(FolderName, "*"))
					correspondFolderName = true;

				else if (Globals.CompareOBDELIXStrings(Globals.WithoutLastChar(FolderName.TrimStart(new char[1] {'\\'}), '\\'), ExplorerArgs.FullFolderName))
					correspondFolderName = true;

				// Each entry in FolderNames gets the same normalisation, and the loop stops at the
				// first match.
				if (FolderNames.Count > 0)
					for (int i = 0; i < FolderNames.Count; i++)
						if (Globals.CompareOBDELIXStrings(Globals.WithoutLastChar(FolderNames[i].TrimStart(new char[1] { '\\' }), '\\'), ExplorerArgs.FullFolderName))
						{
							correspondFolderName = true;
							break;
						}

				// The folder's default item type is tested against the ExplorerItemTypes flags by
				// the shared helper.
				if (Globals.CheckOlExplorerItemTypes(ExplorerItemTypes, ExplorerArgs.FolderDefaultItemType))
					correspondExplorerItemType = true;

				// The message class is only tested when the Explorer reports one. With an empty
				// class, only the folder and item type tests can produce a match.
				if (ExplorerArgs.MessageClass != string.Empty)
				{
					if (Globals.CompareOBDELIXStrings(ExplorerMessageClass, ExplorerArgs.MessageClass))
						correspondMessageClass = true;
					// The list entries are checked the same way as ExplorerMessageClass, and any
					// single match is enough.
					if (ExplorerMessageClasses.Count > 0)
						for (int i = 0; i < this.ExplorerMessageClasses.Count; i++)
							if (Globals.CompareOBDELIXStrings(ExplorerMessageClasses[i], ExplorerArgs.MessageClass))
							{
								correspondMessageClass = true;
								break;
							}
				}
				return (correspondFolderName || correspondExplorerItemType || correspondMessageClass);
			}
			else
				return false;
		}
		#endregion

		#region internal CorrespondExplorerSubPane(SelveRenExplorerArguments ExplorerArgs)
		/// <summary>
		/// A sub-pane match is a context match together with any layout other than Unknown.
		/// </summary>
		internal bool CorrespondExplorerSubPane(SelveRenExplorerArguments ExplorerArgs)
		{
			return CorrespondExplorerContext(ExplorerArgs) && IsExplorerSubPaneLayout;
		}
		#endregion

		#region internal CorrespondInspectorContext(SelveRenInspectorArguments InspectorArgs)
		/// <summary>
		/// Decides whether an Inspector should get this item's form. At least one of item type,
		/// message class or parent folder must match, and then the inspector mode must also match.
		/// A mode mismatch alone rejects the Inspector even when every context test passes.
		/// </summary>
		internal bool CorrespondInspectorContext(SelveRenInspectorArguments InspectorArgs)
		{
			bool correspondInspectorItemTypes = false, correspondMessageClass = false, correspondInspectorMode = false, correspondFolderName = false;

			if (DefiniteInspectorProperties())
			{

				// An item class of -1 is rejected before any other test runs.
				if (InspectorArgs.ItemClass == -1)
					return false;
				else
				{
					if (Globals.CheckOlInspectorItemTypes(InspectorItemTypes, InspectorArgs.ItemClass))
						correspondInspectorItemTypes = true;

					// Message classes are only compared when the Inspector reports a non-empty
					// class. The list loop does not stop early, but a later non-match never resets
					// the flag.
					if (InspectorArgs.MessageClass != String.Empty)
					{
						if (Globals.CompareOBDELIXStrings(InspectorMessageClass, InspectorArgs.MessageClass))
							correspondMessageClass = true;

						if (InspectorMessageClasses.Count > 0)
							for (int i = 0; i < InspectorMessageClasses.Count; i++)
								if (Globals.CompareOBDELIXStrings(InspectorMessageClasses[i], InspectorArgs.MessageClass))
									correspondMessageClass = true;
					}

					// "*" matches even when the Inspector has no parent folder name. The explicit
					// folder names below are only compared when that name is present.
					if (Globals.CompareOBDELIXStrings(FolderName, "*"))
						correspondFolderName = true;

					if (InspectorArgs.ParentFullFolderName != String.Empty)
					{
						if (Globals.CompareOBDELIXStrings(Globals.WithoutLastChar(FolderName.TrimStart(new char[1] { '\\' }), '\\'), InspectorArgs.ParentFullFolderName))
							correspondFolderName = true;

						if (FolderNames.Count > 0)
							for (int i = 0; i < FolderNames.Count; i++)
								if (Globals.CompareOBDELIXStrings(Globals.WithoutLastChar(FolderNames[i].TrimStart(new char[1] { '\\' }), '\\'), InspectorArgs.ParentFullFolderName))
									correspondFolderName = true;
					}
					
					// The mode is only evaluated once some context test has matched. Otherwise it
					// stays false and the method returns false.
					if (correspondInspectorItemTypes || correspondMessageClass || correspondFolderName)
					{
						// Read|Compose (the field's default) accepts every Inspector. Any other
						// value needs at least one flag bit in common with the Inspector's mode.
						// For example, an item set to Read only and an Inspector reporting only
						// Compose give an AND of zero when those flags share no bit, so the form
						// is not shown.
						if (InspectorMode == (SelveRenInspectorMode.Read | SelveRenInspectorMode.Compose))
							correspondInspectorMode = true;
						else
							correspondInspectorMode = (InspectorMode & InspectorArgs.InspectorMode) > 0;
					}
				
					return !(correspondInspectorItemTypes || correspondMessageClass || correspondFolderName) ? false : correspondInspectorMode;
				}
			}
			else
				return false;
		}
		#endregion
		#endregion

		#region internal manage forms API
		#region InspectorForms
		#region internal FindInspectorForm(SelveRenInspectorArguments InspectorArgs)
		/// <summary>
		/// Returns the first cached form whose CheckOutlookWindowHandle accepts the Inspector's
		/// window handle, skipping null cache entries. It returns null when no form is bound to
		/// that window.
		/// </summary>
		internal SelveRenForm FindInspectorForm(SelveRenInspectorArguments InspectorArgs)
		{
            Log.AddMessage("FindInspectorForm");
            SelveRenForm frm;
            int i = 0;
            for (; i < formInstances.Count; i++)
            {
				if (formInstances[i] != null)
				{
					frm = (SelveRenForm) formInstances[i];
					if (frm.CheckOutlookWindowHandle(InspectorArgs.InspectorWindowHandle))
					{
						return frm;
					}
				}
			}
			return null;
		}
		#endregion

		#region internal GetFirstVisibleInspectorForm(SelveRenInspectorArguments InspectorArgs)
		/// <summary>
		/// Scans in cache order and returns the first visible form bound exactly to the Inspector's
		/// window handle, or null.
		/// </summary>
		internal SelveRenForm GetFirstVisibleInspectorForm(SelveRenInspectorArguments InspectorArgs)
		{
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null)
				{
					if (formInstances[i].outlookWindowHandle == InspectorArgs.InspectorWindowHandle && formInstances[i].Visible)
					{
						return formInstances[i];
					}
				}
			}
			return null;
		}
		#endregion

		#region internal GetActiveInspectorForm(SelveRenInspectorArguments InspectorArgs)
		/// <summary>
		/// Same scan as GetFirstVisibleInspectorForm, but the form must also report Active.
		/// </summary>
		internal SelveRenForm GetActiveInspectorForm(SelveRenInspectorArguments InspectorArgs)
		{
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null)
				{
					if (formInstances[i].outlookWindowHandle == InspectorArgs.InspectorWindowHandle && formInstances[i].Active)
					{
						return formInstances[i];
					}
				}
			}
			return null;
		}
		#endregion

		#region internal HideInspectorForms(SelveRenInspectorArguments InspectorArgs)
		/// <summary>
		/// Hides, through the manager path, every visible form bound to the Inspector's window, and
		/// leaves hidden forms untouched. The forms stay in the cache, so they can be shown again
		/// later.
		/// </summary>
		internal void HideInspectorForms(SelveRenInspectorArguments InspectorArgs)
		{
			int retFormsCount = 0;
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null)
				{
					if (formInstances[i].outlookWindowHandle == InspectorArgs.InspectorWindowHandle)
					{
						if (formInstances[i].Visible)
						{
							formInstances[i].HideByManager();
							retFormsCount++;
						}
					}
				}
			}
        }
		#endregion

		#region internal ChangeInspectorWindowHandle(IntPtr OldHandle, IntPtr NewHandle)
		/// <summary>
		/// Rebinds every cached form that is tied to OldHandle so that it follows NewHandle. Forms
		/// bound to other windows are not touched.
		/// </summary>
		internal void ChangeInspectorWindowHandle(IntPtr OldHandle, IntPtr NewHandle)
		{
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null && formInstances[i].outlookWindowHandle == OldHandle)
				{
					formInstances[i].ChangeInspectorWindowHandle(NewHandle);
				}
			}
		}
		#endregion

		#region internal DeleteInspectorForms(SelveRenInspectorArguments InspectorArgs)
		/// <summary>
		/// Removes from the cache every form bound to the Inspector's window. The index only
		/// advances when nothing was removed, because RemoveAt shifts the next entry into slot i; a
		/// plain for loop with i++ would skip that entry.
		/// </summary>
		internal void DeleteInspectorForms(SelveRenInspectorArguments InspectorArgs)
		{
			int i = 0;
			while (i < formInstances.Count)
			{
				if (formInstances[i] != null && formInstances[i].outlookWindowHandle == InspectorArgs.InspectorWindowHandle)
					formInstances.RemoveAt(i);
				else
					i++;
			}
		}
		#endregion

		#region internal DeleteFormsForAbsentInspectors()
		/// <summary>
		/// Removes inspector forms whose Outlook window is not visible according to
		/// WindowsAPI.IsWindowVisible. Explorer forms are kept even when their window is hidden,
		/// because of the IsInspectorForm test.
		/// </summary>
		internal void DeleteFormsForAbsentInspectors()
		{
			int i = 0;
			while (i < formInstances.Count)
			{
				// All three conditions must hold. Null entries are stepped over and stay in the
				// cache.
				if (formInstances[i] != null && !WindowsAPI.IsWindowVisible(formInstances[i].outlookWindowHandle) && formInstances[i].IsInspectorForm)
					formInstances.RemoveAt(i);
				else
					i++;
			}
		}
		#endregion

		#region internal SwapWndProcInActiveInspectorForms(IntPtr InspectorWindowHandle, IntPtr WindowHandle)
		/// <summary>
		/// Passes the new window handle to ObdelixSwapWndProc on each form hosted in the given
		/// Inspector that is both visible and focused. This matches on HostHandle, not on
		/// outlookWindowHandle.
		/// </summary>
		internal void SwapWndProcInActiveInspectorForms(IntPtr InspectorWindowHandle, IntPtr WindowHandle)
		{
			for (int i = 0; i < formInstances.Count; i++)
			{
				SelveRenForm frm = formInstances[i];
				if (frm != null && frm.HostHandle == InspectorWindowHandle && frm.Visible && frm.Focused)
				{
					frm.ObdelixSwapWndProc(WindowHandle);
				}
			}
		}
		#endregion

		#region internal InspectorFormsHideShow(SelveRenCauseInspectorFormShowing Cause)
		/// <summary>
		/// Re-places every visible inspector form that is not locked. It hides the form first and
		/// then asks the manager to try showing it again in its own Inspector, with the given
		/// cause. An exception stops the remaining iterations and is reported through
		/// ExceptionManager instead of reaching the caller.
		/// </summary>
		internal void InspectorFormsHideShow(SelveRenCauseInspectorFormShowing Cause)
		{
			try
			{
				// inspectorObj is declared outside the loop and reset to null after each release.
				// Without the reset, a failure in NewRefObj on a later iteration would leave the
				// old, already released reference for the finally block to release a second time.
				object inspectorObj = null;
				IntPtr windowHandle = IntPtr.Zero;
				for (int i = 0; i < formInstances.Count; i++)
				{
					if (formInstances[i] != null && formInstances[i].IsInspectorForm && formInstances[i].Visible)
					{
						try
						{
							// Takes a separate COM reference to the form's Inspector for the
							// duration of this iteration. The finally block below releases it
							// whether TryShowInInspector succeeds or throws.
							inspectorObj = OutlookUtils.NewRefObj(formInstances[i].InspectorObj);
							windowHandle = formInstances[i].outlookWindowHandle;
							// Forms with LockVisible set are left exactly as they are and are
							// neither hidden nor re-shown.
							if (!formInstances[i].LockVisible)
							{
								// The form is hidden before TryShowInInspector, so the manager
								// decides the placement again from a hidden state. The form stays
								// hidden if the manager does not show it.
								formInstances[i].HideByManager();
								FormsManager.TryShowInInspector(formInstances[i], inspectorObj, windowHandle, Cause);
							}
						}
						finally
						{
							if (inspectorObj != null)
							{
								Marshal.ReleaseComObject(inspectorObj);
								inspectorObj = null;
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				// The error is reported with the "TypeName.MethodName" context string that the
				// other handlers in this class also use.
				ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}
		#endregion

		#region internal GetInspectorObdelixLayout()
		/// <summary>
		/// Maps InspectorLayout to the embedding layout. The four sub-panes map to their sides, and
		/// InspectorRegion and CompleteReplacement both map to Client. Any other value, including
		/// Unknown, is reported as unsupported, and the enum's default value is returned if
		/// ProcessError returns.
		/// </summary>
		internal ObroVik.Extensions.OBDELIXWindowLayout GetInspectorObdelixLayout()
		{
			switch (InspectorLayout)
			{
				case SelveRenInspectorLayout.LeftSubpane:
					return ObroVik.Extensions.OBDELIXWindowLayout.Left;
				case SelveRenInspectorLayout.RightSubpane:
					return ObroVik.Extensions.OBDELIXWindowLayout.Right;
				case SelveRenInspectorLayout.TopSubpane:
					return ObroVik.Extensions.OBDELIXWindowLayout.Top;
				case SelveRenInspectorLayout.BottomSubpane:
					return ObroVik.Extensions.OBDELIXWindowLayout.Bottom;
				case SelveRenInspectorLayout.InspectorRegion:
					return ObroVik.Extensions.OBDELIXWindowLayout.Client;
				case SelveRenInspectorLayout.CompleteReplacement:
					return ObroVik.Extensions.OBDELIXWindowLayout.Client;
			}
			ExceptionManager.ProcessError(new System.Exception("GetInspectorObdelixLayout." + InspectorLayout.ToString() + " - layout is not supported."), this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			return default(ObroVik.Extensions.OBDELIXWindowLayout);
		}
		#endregion

		#region internal DefiniteInspectorProperties()
		/// <summary>
		/// An item counts as configured for Inspectors when it is enabled and has a form class name
		/// and a known layout, plus at least one of item types, message classes or folders. A
		/// FolderName of "*" counts as having folders.
		/// </summary>
		internal bool DefiniteInspectorProperties()
		{
			bool hasFormClassName = FormClassName != string.Empty;
			bool hasLayout = InspectorLayout != SelveRenInspectorLayout.Unknown;
			bool hasItemTypes = InspectorItemTypes != SelveRenInspectorItemTypes.olUnknown;
			bool hasFolders = FolderName != string.Empty || FolderNames.Count > 0;
			bool hasMessageClasses = InspectorMessageClass != string.Empty || InspectorMessageClasses.Count > 0;
			return Enabled && hasFormClassName && hasLayout && (hasItemTypes || hasMessageClasses || hasFolders);
		}
		#endregion

		#region internal SetInspectorAppWindowProperty(SelveRenInspectorArguments InspectorArgs, ref AppWindowProperty appWindowProperty)
		/// <summary>
		/// Fills the caller's window-property structure for embedding in an Inspector. Nothing is
		/// written when the manager reports no item type above zero for this Inspector, so the
		/// caller's existing values remain.
		/// </summary>
		internal void SetInspectorAppWindowProperty(SelveRenInspectorArguments InspectorArgs, ref AppWindowProperty appWindowProperty)
		{
            Log.AddMessage("SetInspectorAppWindowProperty");
			ObdelixItemType obdelixItemType = this.FormsManager.GetInspectorObdelixItemType(InspectorArgs.InspectorItemTypes, InspectorArgs.MailPostInspectorType);

			if ((int)obdelixItemType > 0)
			{
				appWindowProperty.HostHandle = InspectorArgs.InspectorWindowHandle;
				appWindowProperty.ItemType = (int)obdelixItemType;
				appWindowProperty.Caption = string.Empty;
				appWindowProperty.HostVersion = (int)FormsManager.OutlookVersion;
				appWindowProperty.Splitter = (int)Splitter;
				// When an inspector tab is being refreshed, the window handle supplied in the
				// arguments is reused. In every other context, the target window is looked up from
				// the Outlook version, item type and Inspector handle.
				if (InspectorArgs.CodeContext == SelveRenCodeContext.RefreshInspectorTab)
				{
					appWindowProperty.WindowHandle = InspectorArgs.WindowHandle;
				}
				else
				{
					appWindowProperty.WindowHandle = ObroVik.Extensions.Utils.GetAppWindowHandle((int)FormsManager.OutlookVersion, obdelixItemType, InspectorArgs.InspectorWindowHandle);
				}

				// Offset and container type are always zero for inspector embedding here.
				appWindowProperty.Offset = 0;
				appWindowProperty.ContainerType = 0;
				// GetInspectorObdelixLayout reports an unsupported InspectorLayout as an error and
				// falls back to the enum's default layout.
				appWindowProperty.Layout = (int)GetInspectorObdelixLayout();
				appWindowProperty.AlwaysShowHeader = AlwaysShowHeader;
				appWindowProperty.CloseButton = CloseButton;
				// The splitter's hide button is shown only when the hidden region state is
				// allowed.
				appWindowProperty.SplitterButton = IsHiddenStateAllowed;
				// The public border style is cast by numeric value, so the two border enums must
				// keep matching values.
				appWindowProperty.RegionBorder = (ObroVik.Extensions.OBDELIXInternalRegionBorderStyle)this.RegionBorder;
			}
		}
		#endregion
		#endregion

		#region ExplorerForms
		#region internal FindExplorerForm(SelveRenExplorerArguments ExplorerArgs)
		/// <summary>
		/// Finds the cached form for an Explorer according to Cached. None and
		/// OneInstanceForAllFolders match on the window handle only. NewInstanceForEachFolder also
		/// needs the form's folder EntryID to equal the Explorer's current folder. Any other Cached
		/// value throws out of this method.
		/// </summary>
		internal SelveRenForm FindExplorerForm(SelveRenExplorerArguments ExplorerArgs)
		{
			SelveRenForm frm;
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null)
				{
					frm = formInstances[i];
					switch (Cached)
					{
						case SelveRenCachingStrategy.None:
							if (frm.CheckOutlookWindowHandle(ExplorerArgs.ExplorerWindowHandle))
								return frm;
							break;
						// With per-folder caching, one Explorer window can hold several cached
						// forms, one per folder EntryID, and only the form for the current folder
						// is returned.
						case SelveRenCachingStrategy.NewInstanceForEachFolder:
							if (Globals.CompareOBDELIXStrings(frm.FolderEntryID, ExplorerArgs.FolderEntryID) && frm.CheckOutlookWindowHandle(ExplorerArgs.ExplorerWindowHandle))
								return frm;
							break;
						case SelveRenCachingStrategy.OneInstanceForAllFolders:
							if (frm.CheckOutlookWindowHandle(ExplorerArgs.ExplorerWindowHandle))
								return frm;
							break;
						default:
							throw new System.Exception(Cached.ToString() + ": this value of the Cached property isn't supported.");
					}
				}
			}
			return null;
		}
		#endregion

		#region internal HideExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		/// <summary>
		/// Hides every visible form bound to this Explorer's window. The forms stay cached for
		/// reuse.
		/// </summary>
		internal void HideExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		{
			Log.AddMessage("HideExplorerForms");
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null)
				{
					if (formInstances[i].outlookWindowHandle == ExplorerArgs.ExplorerWindowHandle && formInstances[i].Visible)
					{
						formInstances[i].HideByManager();
					}
				}
			}
		}
		#endregion

		#region internal HideNotActiveExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		/// <summary>
		/// Hides the visible forms on this Explorer that are not Active, leaving the active one
		/// shown.
		/// </summary>
		internal void HideNotActiveExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		{
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null)
				{
					if (formInstances[i].outlookWindowHandle == ExplorerArgs.ExplorerWindowHandle && formInstances[i].Visible && !formInstances[i].Active)
					{
						formInstances[i].HideByManager();
					}
				}
			}
		}
		#endregion

		#region internal GetFirstVisibleExplorerForm(SelveRenExplorerArguments ExplorerArgs)
		/// <summary>
		/// Returns the first visible form bound to the Explorer's window in cache order, or null.
		/// </summary>
		internal SelveRenForm GetFirstVisibleExplorerForm(SelveRenExplorerArguments ExplorerArgs)
		{
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null)
				{
					if (formInstances[i].outlookWindowHandle == ExplorerArgs.ExplorerWindowHandle && formInstances[i].Visible)
					{
						return formInstances[i];
					}
				}
			}
			return null;
		}
		#endregion

		#region internal HideActiveExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		/// <summary>
		/// Hides only the forms on this Explorer that are both visible and Active.
		/// </summary>
		internal void HideActiveExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		{
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null)
				{
					if (formInstances[i].outlookWindowHandle == ExplorerArgs.ExplorerWindowHandle && formInstances[i].Visible && formInstances[i].Active)
					{
						formInstances[i].HideByManager();
					}
				}
			}
		}
		#endregion

		#region internal HideNotCorrespondedExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		/// <summary>
		/// Hides every visible form on the Explorer except the one FindExplorerForm picks for the
		/// current context. When no form is found, all visible forms on the window are hidden.
		/// Errors, including an unsupported Cached value, are reported rather than thrown.
		/// </summary>
		internal void HideNotCorrespondedExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		{
			try
			{
				SelveRenForm correspondedForm = FindExplorerForm(ExplorerArgs);
				for (int i = 0; i < formInstances.Count; i++)
				{
					if (formInstances[i] != null)
					{
						// The object casts make this a reference comparison between the two
						// instances.
						if (formInstances[i].outlookWindowHandle == ExplorerArgs.ExplorerWindowHandle && formInstances[i].Visible && (object)formInstances[i] != (object)correspondedForm)
						{
							formInstances[i].HideByManager();
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}
		#endregion

		#region internal GetVisibleExplorerForm(SelveRenExplorerArguments ExplorerArgs)
		/// <summary>
		/// Gives the same result as GetFirstVisibleExplorerForm but scans the whole cache. The
		/// visibleForm == null test keeps the first hit.
		/// </summary>
		internal SelveRenForm GetVisibleExplorerForm(SelveRenExplorerArguments ExplorerArgs)
		{
			SelveRenForm visibleForm = null;
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null)
				{
					if (formInstances[i].outlookWindowHandle == ExplorerArgs.ExplorerWindowHandle && visibleForm == null && formInstances[i].Visible)
					{
						visibleForm = formInstances[i];
					}
				}
			}
			return visibleForm;
		}
		#endregion

		#region internal DeleteNotCachedExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		/// <summary>
		/// Forms are dropped only under the None strategy. The caching strategies keep their forms
		/// so they can be found again.
		/// </summary>
		internal void DeleteNotCachedExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		{
			if (Cached == SelveRenCachingStrategy.None)
			{
				DeleteExplorerForms(ExplorerArgs);
			}
		}
		#endregion

		#region internal DeleteExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		/// <summary>
		/// Removes from the cache every form hosted in the Explorer's window, matching on
		/// HostHandle rather than outlookWindowHandle. The removal loop advances i only when no
		/// entry was removed.
		/// </summary>
		internal void DeleteExplorerForms(SelveRenExplorerArguments ExplorerArgs)
		{
			using (new LogIndent("DeleteExplorerForms", true))
			{
				int i = 0;
				while (i < formInstances.Count)
				{
					if (formInstances[i] != null && formInstances[i].HostHandle == ExplorerArgs.ExplorerWindowHandle)
						formInstances.RemoveAt(i);
					else
						i++;
				}
			}
		}
		#endregion

		#region internal ExplorerFormsHideShow()
		/// <summary>
		/// Hands hide/show of this item's explorer forms to the manager, and does nothing while the
		/// item is not attached to a collection.
		/// </summary>
		internal void ExplorerFormsHideShow()
		{
			if (FormsManager != null)
				FormsManager.ExplorerFormsHideShow(this);
		}
		#endregion

		#region internal DefiniteExplorerProperties()
		/// <summary>
		/// An item counts as configured for Explorers when it is enabled and has a form class name
		/// and a known ExplorerLayout, plus at least one of folders, item types or message classes.
		/// </summary>
		internal bool DefiniteExplorerProperties()
		{
			bool hasFormClassName = FormClassName != string.Empty;
			bool hasFolders = FolderName != string.Empty || FolderNames.Count > 0;
			bool hasLayout = ExplorerLayout != SelveRenExplorerLayout.Unknown;
			bool hasItemTypes = ExplorerItemTypes != SelveRenExplorerItemTypes.olUnknownItem;
			bool hasMessageClasses = ExplorerMessageClass != string.Empty || ExplorerMessageClasses.Count > 0;
			return Enabled && hasFormClassName && hasLayout && (hasFolders || hasItemTypes || hasMessageClasses);
		}
		#endregion

		#region internal SetExplorerAppWindowProperty(SelveRenExplorerArguments ExplorerArgs, ref AppWindowProperty appWindowProperty)
		/// <summary>
		/// Fills the caller's window-property structure for embedding in an Explorer. Nothing is
		/// written when the manager reports no item type above zero.
		/// </summary>
		internal void SetExplorerAppWindowProperty(SelveRenExplorerArguments ExplorerArgs, ref AppWindowProperty appWindowProperty)
		{
			Log.AddMessage("SetExplorerAppWindowProperty");
			ObdelixItemType obdelixItemType = this.FormsManager.GetExplorerObdelixItemType(ExplorerLayout, ExplorerArgs);

			if ((int)obdelixItemType > 0)
			{
				appWindowProperty.HostHandle = ExplorerArgs.ExplorerWindowHandle;
				appWindowProperty.ItemType = (int)obdelixItemType;
				// Layout is set before the window lookup because the dock branch passes this value
				// to OfficeTaskPaneFinder.
				appWindowProperty.Layout = (int)FormsManager.GetExplorerObdelixLayout(this, obdelixItemType);
				// Dock layouts are embedded in an Office task pane found by version, Explorer
				// handle and layout. All other layouts look up the Outlook child window for the
				// item type.
				if (IsDockLayout)
				{
					appWindowProperty.WindowHandle = OfficeTaskPaneFinder.Find((ObroVik.Extensions.OBDELIXHostVersion)FormsManager.OutlookVersion, ExplorerArgs.ExplorerWindowHandle, (ObroVik.Extensions.OBDELIXWindowLayout)appWindowProperty.Layout);
				}
				else
				{
					appWindowProperty.WindowHandle = ObroVik.Extensions.Utils.GetAppWindowHandle((int)FormsManager.OutlookVersion, obdelixItemType, ExplorerArgs.ExplorerWindowHandle);
				}

				// A window that was found is still cleared to Zero in two cases. The first is a
				// window other than a web view pane that reports an empty size. The second is a
				// web view pane when the Explorer arguments say the folder has no web view URL.
				// Zero is the same value left when no window was found at all.
				if (appWindowProperty.WindowHandle != IntPtr.Zero)
				{
					bool isWebViewPane = obdelixItemType == ObdelixItemType.OlWebViewPane;
					bool isEmptySize = VisibleChangeWindowWatchObject.OutlookWindowEmptySize(appWindowProperty.WindowHandle, (int)FormsManager.OutlookVersion, (int)obdelixItemType);
					if ((!isWebViewPane && isEmptySize) || (isWebViewPane && !ExplorerArgs.ObdelixWebViewURLForFolder))
					{
						appWindowProperty.WindowHandle = IntPtr.Zero;
					}
				}

				// These fields are written even when the window handle ended up Zero.
				appWindowProperty.Offset = 0;
				appWindowProperty.ContainerType = 0;
				appWindowProperty.HostVersion = (int)FormsManager.OutlookVersion;
				appWindowProperty.Splitter = (int)Splitter;
				appWindowProperty.AlwaysShowHeader = AlwaysShowHeader;
				appWindowProperty.CloseButton = CloseButton;
				appWindowProperty.SplitterButton = IsHiddenStateAllowed;
				appWindowProperty.RegionBorder = (ObroVik.Extensions.OBDELIXInternalRegionBorderStyle)this.RegionBorder;
			}
		}
		#endregion
		#endregion

		#region all forms
		#region internal HideFormsByEmbededWindowHandle(IntPtr embededWindowHandle)
		/// <summary>
		/// Hides the forms whose recorded embedding window (fAppWindowProperty.WindowHandle, filled
		/// by the Set…AppWindowProperty methods) is the given window. A match that is already
		/// hidden only logs a warning.
		/// </summary>
		internal void HideFormsByEmbededWindowHandle(IntPtr embededWindowHandle)
		{
			using (new LogIndent("HideFormsByEmbededWindowHandle"))
			{
				for (int i = 0; i < formInstances.Count; i++)
				{
					if (formInstances[i] != null)
					{
						AppWindowProperty property = formInstances[i].fAppWindowProperty;
						if (property.WindowHandle == embededWindowHandle)
						{
							if (formInstances[i].Visible)
								formInstances[i].HideByManager();
							else
								Log.AddWarning("formInstances[index].Visible");
						}
					}
				}
			}
		}
		#endregion

		#region internal HideFormsByEmulateWindowHandle(IntPtr emulateWindowHandle)
		/// <summary>
		/// Same as HideFormsByEmbededWindowHandle, but matches on the recorded EmulateWindowHandle
		/// and silently skips hidden forms.
		/// </summary>
		internal void HideFormsByEmulateWindowHandle(IntPtr emulateWindowHandle)
		{
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null)
				{
					AppWindowProperty property = formInstances[i].fAppWindowProperty;
					if (property.EmulateWindowHandle == emulateWindowHandle && formInstances[i].Visible)
					{
						formInstances[i].HideByManager();
					}
				}
			}
		}
		#endregion

		#region internal HideAllForms()
		/// <summary>
		/// Hides every visible cached form of this item, whatever window it is bound to.
		/// </summary>
		internal void HideAllForms()
		{
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null && formInstances[i].Visible)
				{
					formInstances[i].HideByManager();
				}
			}
		}
		#endregion

		#region internal HideAllNotActiveForms()
		/// <summary>
		/// Hides every visible form that is not Active, across all windows.
		/// </summary>
		internal void HideAllNotActiveForms()
		{
			for (int i = 0; i < formInstances.Count; i++)
			{
				if (formInstances[i] != null && formInstances[i].Visible && !formInstances[i].Active)
				{
					formInstances[i].HideByManager();
				}
			}
		}
		#endregion

		#region internal DeleteNotVisibleForms()
		/// <summary>
		/// Removes every hidden form from the cache and keeps the visible ones. The context setters
		/// call this so that forms cached under the old settings are rebuilt when next needed.
		/// Errors are reported, not thrown.
		/// </summary>
		internal void DeleteNotVisibleForms()
		{
			try
			{
				int i = 0;
				while (i < formInstances.Count)
				{
					if (formInstances[i] != null && !formInstances[i].Visible)
						formInstances.RemoveAt(i);
					else
						i++;
				}
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}
		#endregion

		#region internal DeleteAllForms()
		/// <summary>
		/// Removes every non-null form from the cache. Null entries are stepped over and stay.
		/// FormClassName, Enabled and Cached call this because cached forms would no longer match
		/// the new setting.
		/// </summary>
		internal void DeleteAllForms()
		{
			try
			{
				int i = 0;
				while (i < formInstances.Count)
				{
					if (formInstances[i] != null)
						formInstances.RemoveAt(i);
					else
						i++;
				}
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}
		#endregion

		#region internal ChangeLayoutVisibleForms_()
		internal void ChangeLayoutVisibleForms_()
		{
		}
		#endregion

		#region internal CreateForm(Type FormClassType)
		/// <summary>
		/// Creates a form instance and registers it in this item's cache. The type comes from
		/// FormClassType when one is given, otherwise from AssemblyFormClassName in the manager's
		/// calling assembly. The method returns null when there is no calling assembly or no
		/// instance is produced, and throws if the object is not an SelveRenForm.
		/// </summary>
		internal SelveRenForm CreateForm(System.Type FormClassType)
		{
			if (FormsManager.CallingAssembly == null)
				return null;

			object instance = null;
			// Activator.CreateInstance needs a public parameterless constructor on the given type.
			if (FormClassType != null)
				instance = Activator.CreateInstance(FormClassType);
			else
				instance = FormsManager.CallingAssembly.CreateInstance(AssemblyFormClassName);

			if (instance == null)
				return null;

			SelveRenForm frm = instance as SelveRenForm;
			if (frm == null)
				throw new System.Exception("The form is not an SelveRenForm.");

			// The form is added to the cache before Initialize runs, so if Initialize throws the
			// entry stays in formInstances.
			formInstances.Add(frm);
			frm.Initialize(FormsManager, this);
			((ObroVik.Extensions.OBDELIXForm)frm).UpdateColor((int)FormsManager.OutlookVersion, true);
			return frm;
		}
		#endregion

		#region internal GetForm(bool Cancel, Type FormClassType)
		/// <summary>
		/// With Cancel set, the method returns null without creating anything. Otherwise a failed
		/// creation becomes an exception whose message depends on FormClassName. If it is empty,
		/// the message says the name is not specified. If it is "MyRegion", the message says that
		/// an instance of &lt;MyRegion&gt; cannot be created.
		/// </summary>
		internal SelveRenForm GetForm(bool Cancel, System.Type FormClassType)
		{
			Log.AddMessage("GetForm");
			SelveRenForm frm = null;
			if (!Cancel)
			{
				frm = CreateForm(FormClassType);
				if (frm == null)
				{
					string message = "The FormClassName property is not specified.";
					if (!string.IsNullOrEmpty(FormClassName))
						message = string.Format("Cannot create an instance of the <{0}> type.", FormClassName);
					Log.AddWarning(message);
					throw new System.Exception(message);
				}
			}
			return frm;
		}
		#endregion
		#endregion

		#region explorer methods
		#region internal ExplorerLayoutGroup
		/// <summary>
		/// Classifies ExplorerLayout into a group, taking the first predicate that matches in this
		/// order. IsOutlookBarLayout always returns false, so OutlookBar is never produced.
		/// ReadingPane is caught by the reading-pane test before the super-grid one, and Unknown or
		/// any unlisted value logs a warning and yields Unknown.
		/// </summary>
		internal SelveRenExplorerLayoutGroups ExplorerLayoutGroup
		{
			get
			{
				if (IsNavigationPaneLayout)
				{
					return SelveRenExplorerLayoutGroups.NavigationPane;
				}
				else if (IsOutlookBarLayout)
				{
					return SelveRenExplorerLayoutGroups.OutlookBar;
				}
				else if (IsReadingPaneLayout)
				{
					return SelveRenExplorerLayoutGroups.ReadingPane;
				}
				else if (IsSuperGridLayout)
				{
					return SelveRenExplorerLayoutGroups.SuperGrid;
				}
				else if (IsTodoBarLayout)
				{
					return SelveRenExplorerLayoutGroups.TodoBar;
				}
				else if (IsDockLayout)
				{
					return SelveRenExplorerLayoutGroups.Dock;
				}
				else if (IsWebViewPaneLayout)
				{
					return SelveRenExplorerLayoutGroups.WebViewPane;
				}
				else
				{
					Log.AddWarning("ExplorerLayoutGroup.Unknown");
					return SelveRenExplorerLayoutGroups.Unknown;
				}
			}
		}
		#endregion
		#region internal IsExplorerSubPaneLayout
		/// <summary>
		/// Any ExplorerLayout other than Unknown counts as a sub-pane layout here, including the
		/// Dock and ReadingPane values.
		/// </summary>
		internal bool IsExplorerSubPaneLayout
		{
			get
			{
				return !(this.ExplorerLayout == SelveRenExplorerLayout.Unknown);
			}
		}
		#endregion
		#region internal IsSuperGridLayout
		/// <summary>
		/// The super-grid group is the four sub-panes, FolderView, and the three numeric layout
		/// values declared further down, which are cast to the enum because it has no named members
		/// for them.
		/// </summary>
		internal bool IsSuperGridLayout
		{
			get
			{
				return (this.ExplorerLayout == SelveRenExplorerLayout.TopSubpane ||
					this.ExplorerLayout == SelveRenExplorerLayout.BottomSubpane ||
					this.ExplorerLayout == SelveRenExplorerLayout.RightSubpane ||
					this.ExplorerLayout == SelveRenExplorerLayout.LeftSubpane ||
					this.ExplorerLayout == SelveRenExplorerLayout.FolderView ||
					this.ExplorerLayout == (SelveRenExplorerLayout)OBDELIX_CALENDAR_PREVIEW_1033 ||
					this.ExplorerLayout == (SelveRenExplorerLayout)OBDELIX_TASK_FORM_1033 ||
					this.ExplorerLayout == (SelveRenExplorerLayout)OBDELIX_EMAIL_FORM_1033);
			}
		}
		#endregion
		#region internal IsExplorerClientlayout
		/// <summary>
		/// Both client layouts of an Explorer are covered: the folder view and the reading pane.
		/// </summary>
		internal bool IsExplorerClientlayout
		{
			get
			{
				return (this.ExplorerLayout == SelveRenExplorerLayout.FolderView || this.ExplorerLayout == SelveRenExplorerLayout.ReadingPane);
			}
		}
		#endregion
		#region internal IsFolderViewClientLayout
		internal bool IsFolderViewClientLayout
		{
			get
			{
				return (this.ExplorerLayout == SelveRenExplorerLayout.FolderView);
			}
		}
		#endregion
		#region internal IsReadingPaneClientLayout
		internal bool IsReadingPaneClientLayout
		{
			get
			{
				return (this.ExplorerLayout == SelveRenExplorerLayout.ReadingPane);
			}
		}
		#endregion
		#region internal IsInspectorRegionClientLayout
		/// <summary>
		/// These are the two inspector layouts that GetInspectorObdelixLayout maps to Client.
		/// </summary>
		internal bool IsInspectorRegionClientLayout
		{
			get
			{
				return (this.InspectorLayout == SelveRenInspectorLayout.InspectorRegion || this.InspectorLayout == SelveRenInspectorLayout.CompleteReplacement);
			}
		}
		#endregion
		#region internal IsWebViewPaneLayout
		internal bool IsWebViewPaneLayout
		{
			get
			{
				return (this.ExplorerLayout == SelveRenExplorerLayout.WebViewPane);
			}
		}
		#endregion
		#region internal IsNavigationPaneLayout
		internal bool IsNavigationPaneLayout
		{
			get
			{
				// Only the bottom navigation-pane position is recognised as a navigation-pane
				// layout.
				return (this.ExplorerLayout == SelveRenExplorerLayout.BottomNavigationPane);
			}
		}
		#endregion
		#region internal IsReadingPaneLayout
		internal bool IsReadingPaneLayout
		{
			get
			{
				return (this.ExplorerLayout == SelveRenExplorerLayout.BottomReadingPane ||
					this.ExplorerLayout == SelveRenExplorerLayout.TopReadingPane ||
					this.ExplorerLayout == SelveRenExplorerLayout.RightReadingPane ||
					this.ExplorerLayout == SelveRenExplorerLayout.LeftReadingPane ||
					this.ExplorerLayout == SelveRenExplorerLayout.ReadingPane);
			}
		}
		#endregion

		#region internal IsCalendarPreviewTaskOrEmailFormLayout
		/// <summary>
		/// Raw layout values with no named SelveRenExplorerLayout member. They are compared after a
		/// cast in IsSuperGridLayout and IsCalendarPreviewTaskOrEmailFormLayout, so changing one
		/// changes both groups.
		/// </summary>
		private const int OBDELIX_CALENDAR_PREVIEW_1033 = 1065;
		private const int OBDELIX_TASK_FORM_1033 = 1066;
		private const int OBDELIX_EMAIL_FORM_1033 = 1067;
		/// <summary>
		/// True only for the three raw layout values above, which also belong to the super-grid
		/// group.
		/// </summary>
		internal bool IsCalendarPreviewTaskOrEmailFormLayout
		{
			get
			{
				return (this.ExplorerLayout == (SelveRenExplorerLayout)OBDELIX_CALENDAR_PREVIEW_1033 ||
					this.ExplorerLayout == (SelveRenExplorerLayout)OBDELIX_TASK_FORM_1033 ||
					this.ExplorerLayout == (SelveRenExplorerLayout)OBDELIX_EMAIL_FORM_1033);
			}
		}
		#endregion

		#region internal IsOutlookBarLayout
		/// <summary>
		/// Always false, so ExplorerLayoutGroup never classifies a layout as OutlookBar.
		/// </summary>
		internal bool IsOutlookBarLayout
		{
			get
			{
				return false;
			}
		}
		#endregion
		#region internal IsTodoBarLayout
		internal bool IsTodoBarLayout
		{
			get
			{
				// Only the bottom To-Do Bar position is recognised.
				return (this.ExplorerLayout == SelveRenExplorerLayout.BottomTodoBar);
			}
		}
		#endregion
		#region internal IsDockLayout
		/// <summary>
		/// The four dock sides are the layouts that SetExplorerAppWindowProperty embeds in a task
		/// pane and that ProvideDockTaskPane maps to a dock position.
		/// </summary>
		internal bool IsDockLayout
		{
			get
			{
				return (this.ExplorerLayout == SelveRenExplorerLayout.DockBottom ||
					this.ExplorerLayout == SelveRenExplorerLayout.DockTop ||
					this.ExplorerLayout == SelveRenExplorerLayout.DockLeft ||
					this.ExplorerLayout == SelveRenExplorerLayout.DockRight);
			}
		}
		#endregion

		#region internal IsEnableForExplorer
		/// <summary>
		/// A looser check than DefiniteExplorerProperties. It trims FormClassName before testing
		/// it, tests the layout by its numeric value being non-zero, and ignores message classes,
		/// so an item configured only by message class does not pass.
		/// </summary>
		internal bool IsEnableForExplorer
		{
			get
			{
				return (
					this.Enabled &&
					this.FormClassName.Trim() != string.Empty &&
					(int)this.ExplorerLayout != 0 &&
					((this.FolderName != string.Empty || this.FolderNames.Count > 0)
					||
					this.ExplorerItemTypes != SelveRenExplorerItemTypes.olUnknownItem)
					);
			}
		}
		#endregion
		#region internal IsEnableForInspector
		/// <summary>
		/// Passes when the item is enabled and has a trimmed class name and a non-zero layout, plus
		/// either item types or a single message class. A message-class list counts only when
		/// InspectorMode is above zero. Folders are not considered. For example, an item with only
		/// InspectorMessageClasses filled passes under the default Read|Compose mode.
		/// </summary>
		internal bool IsEnableForInspector
		{
			get
			{
				return (
					this.Enabled &&
					this.FormClassName.Trim() != string.Empty &&
					(int)this.InspectorLayout != 0 &&
					(
					((int)this.InspectorItemTypes != 0 || this.InspectorMessageClass != string.Empty)
					||
					(this.InspectorMessageClasses.Count > 0 && (int)this.InspectorMode > 0)
					)
					);
			}
		}

		#endregion
		#endregion
		#endregion

		#region registry
		#region internal ItemRegistryKey()
		/// <summary>
		/// Opens, or creates, this item's subkey under the manager's local key. The subkey name is
		/// the type name plus the item's index in the collection, for example
		/// "SelveRenFormsCollectionItem0" for the first item. Reordering the collection therefore
		/// changes which saved values an item reads. The caller must close the returned key, and
		/// null is returned when there is no manager or local key.
		/// </summary>
		internal RegistryKey ItemRegistryKey()
		{
			if (FormsManager != null)
			{
				RegistryKey localKey = FormsManager.ObdelixLocalRegistryKey();
				if (localKey != null)
				{
					return localKey.CreateSubKey(this.GetType().Name + Collection.IndexOf(this).ToString());
				}
			}
			return null;
		}
		#endregion

		#region internal SaveExplorerLayoutToRegistry()
		/// <summary>
		/// Layouts are only persisted when drag-and-drop is allowed and the layout is known. The
		/// layout is stored as its integer value, and the key is closed even if the write fails.
		/// </summary>
		internal void SaveExplorerLayoutToRegistry()
		{
			if (IsDragDropAllowed && ExplorerLayout != SelveRenExplorerLayout.Unknown)
			{
				RegistryKey key = ItemRegistryKey();
				if (key != null)
				{
					try
					{
						key.SetValue("ExplorerLayout", (int)ExplorerLayout);
					}
					finally
					{
						key.Close();
					}
				}
			}
		}
		#endregion

		#region internal SaveInspectorLayoutToRegistry()
		/// <summary>
		/// Same persistence rule as SaveExplorerLayoutToRegistry, for the inspector layout.
		/// </summary>
		internal void SaveInspectorLayoutToRegistry()
		{
			if (IsDragDropAllowed && InspectorLayout != SelveRenInspectorLayout.Unknown)
			{
				RegistryKey key = ItemRegistryKey();
				if (key != null)
				{
					try
					{
						key.SetValue("InspectorLayout", (int)InspectorLayout);
					}
					finally
					{
						key.Close();
					}
				}
			}
		}
		#endregion

		#region internal LoadExplorerLayoutFromRegistry()
		/// <summary>
		/// Restores a user-dragged layout. The current layout is passed as the fallback, so a
		/// missing key or value leaves it unchanged. Assigning through the ExplorerLayout setter
		/// means a different stored value also updates drop regions, re-runs hide/show and may
		/// write the value back.
		/// </summary>
		internal void LoadExplorerLayoutFromRegistry()
		{
			if (IsDragDropAllowed)
			{
				RegistryKey key = ItemRegistryKey();
				ExplorerLayout = (SelveRenExplorerLayout)ObroVik.Extensions.Utils.RegGetValue(key, "ExplorerLayout", (int)ExplorerLayout);
				if (key != null)
					key.Close();
			}
		}
		#endregion

		#region internal LoadInspectorLayoutFromRegistry()
		/// <summary>
		/// The inspector counterpart. The InspectorLayout setter re-places visible inspector forms
		/// when the loaded value differs.
		/// </summary>
		internal void LoadInspectorLayoutFromRegistry()
		{
			if (IsDragDropAllowed)
			{
				RegistryKey key = ItemRegistryKey();
				InspectorLayout = (SelveRenInspectorLayout)ObroVik.Extensions.Utils.RegGetValue(key, "InspectorLayout", (int)InspectorLayout);
				if (key != null)
					key.Close();
			}
		}
		#endregion
		#endregion

        #region item methods
        #region GenerateNewItemID
        /// <summary>
        /// A new GUID is assigned during construction. The ItemID setter can later replace it.
        /// </summary>
        private void GenerateNewItemID()
        {
            itemID = System.Guid.NewGuid();
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Shared by both constructors. The folder and message-class collections receive this item
        /// as their owner, and the form cache starts empty.
        /// </summary>
        private void InitializeComponent()
        {
            this.folderNames = new SelveRenFolderNamesCollection(this);
            this.inspectorMessageClasses = new SelveRenMessageClassesCollection(this);
            this.explorerMessageClasses = new SelveRenMessageClassesCollection(this);

            GenerateNewItemID();

            this.formInstances = new SelveRenCachedFormsCollection();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The disposed flag makes repeated calls return at once. Before the base dispose runs, the
        /// item detaches from its owning collection and disposes its form cache.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
                if (this.folderNames != null)
                {
                    this.folderNames = null;
                }
                if (this.inspectorMessageClasses != null)
                {
                    this.inspectorMessageClasses = null;
                }
                if (this.collection != null)
                {
                    // Removing itself from the collection while the reference is still set keeps
                    // the collection from holding a disposed item.
                    this.collection.Remove(this);
                }
                this.collection = null;
				if (this.formInstances != null)
				{
					formInstances.Dispose();
				}
                base.Dispose(disposing);
            }
        }
        #endregion

        #region SetCollection
        /// <summary>
        /// Attaches the item to its collection. FormsManager, OutlookVersion, AssemblyFormClassName
        /// and the registry key name all depend on this link.
        /// </summary>
        internal void SetCollection(SelveRenFormsCollection collection)
        {
            this.collection = collection;
        }
        #endregion
		#endregion

        #region internal members
        #region internal formInstances
        /// <summary>
        /// The item's cache of created forms, in creation order. It is internal so the manager can
        /// reach it. Entries can be null, and every loop in this class except HideCTP and
        /// UseOfficeThemeForBackground's assignment checks for that.
        /// </summary>
        internal SelveRenCachedFormsCollection formInstances = null;
        #endregion

        #region internal disposed
        /// <summary>
        /// Set once by Dispose and never cleared.
        /// </summary>
        internal bool disposed = false;
        #endregion

        #region internal FormsManager
        /// <summary>
        /// The manager is the owner of the collection this item belongs to. It is null while the
        /// item is not attached.
        /// </summary>
        internal SelveRenFormsManager FormsManager
        {
            get
            {
                if (collection == null)
                    return null;
                else
                    return collection.Owner;
            }
        }
        #endregion

        #region internal AssemblyFormClassName
        /// <summary>
        /// Builds the type name used to create the form from the calling assembly. A name with a
        /// dot after its first character is used as it is. Any other name gets the assembly's
        /// simple name and a dot in front, so "MyRegion" in assembly "MyAddin" becomes
        /// "MyAddin.MyRegion". The result is "unknown" while there is no collection, owner or
        /// calling assembly.
        /// </summary>
        internal string AssemblyFormClassName
        {
            get
            {
                if (Collection == null)
                    return "unknown";
                else if (Collection.Owner == null)
                    return "unknown";
                else if (Collection.Owner.CallingAssembly == null)
                    return "unknown";
                else if (FormClassName.IndexOf(".") > 0)
                    return FormClassName;
                else
                    return Collection.Owner.CallingAssembly.GetName().Name + "." + FormClassName;
            }
        }
        #endregion

        #region internal ItemID
        /// <summary>
        /// Identifies this item. It is set to a new GUID at construction and can be replaced, for
        /// example when a stored identity is restored.
        /// </summary>
        [
        Browsable(true),
        Description("")
        ]
        internal System.Guid ItemID
        {
            get
            {
                return itemID;
            }
            set
            {
                itemID = value;
            }
        }
        #endregion
        #endregion

        #region private members
        #region private itemID
        /// <summary>
        /// Stays Guid.Empty only until InitializeComponent assigns a new value.
        /// </summary>
        private System.Guid itemID = System.Guid.Empty;
        #endregion

        #region private collection
        private SelveRenFormsCollection collection = null;
        #endregion

        #region private folderName
        private string folderName = "";
        #endregion

        #region private folderNames
        private SelveRenFolderNamesCollection folderNames = null;
        #endregion

		#region InspectorLayout

		#region inspectorMessageClass
		private string inspectorMessageClass = String.Empty;
		#endregion

		#region inspectorMessageClasses
		private SelveRenMessageClassesCollection inspectorMessageClasses = null;
		#endregion

		#region ExplorerLayout
		#region explorerMessageClass
		private string explorerMessageClass = String.Empty;
		#endregion

		#region explorerMessageClasses
		private SelveRenMessageClassesCollection explorerMessageClasses = null;
		#endregion

		#region explorerItemTypes
		private SelveRenExplorerItemTypes explorerItemTypes = SelveRenExplorerItemTypes.olUnknownItem;
		#endregion
		#endregion
		#endregion

		#region inspectorMode
		/// <summary>
		/// The default combines both modes, which CorrespondInspectorContext treats as accepting
		/// every Inspector.
		/// </summary>
		private SelveRenInspectorMode inspectorMode = SelveRenInspectorMode.Read | SelveRenInspectorMode.Compose;
		#endregion

		#region inspectorLayout
		private SelveRenInspectorLayout inspectorLayout = SelveRenInspectorLayout.Unknown;
		#endregion

		#region inspectorAllowedDropRegions
		/// <summary>
		/// Drag-and-drop target regions for Inspectors. While drag-and-drop is allowed, the current
		/// inspector layout's region is OR-ed in.
		/// </summary>
		private SelveRenInspectorAllowedDropRegions inspectorAllowedDropRegions = SelveRenInspectorAllowedDropRegions.Unknown;
		#endregion

		#region isDragDropAllowed
		private bool isDragDropAllowed = false;
		#endregion

		#region useOfficeThemeForBackground
		private bool useOfficeThemeForBackground = false;
		#endregion

		#region restoreFromMinimizedState
		private bool restoreFromMinimizedState = false;
		#endregion

        #region formClassName
        private string formClassName = "";
        #endregion

        #region alwaysShowHeader
        private bool alwaysShowHeader = false;
        #endregion

        #region closeButtonOnHeader
        private bool closeButtonOnHeader = false;
        #endregion

        #region isHiddenStateAllowed
        /// <summary>
        /// These three flags are the user-selectable region states. Their setters refuse to clear
        /// the last one that is still true and move defaultRegionState away from a state that is no
        /// longer allowed.
        /// </summary>
        private bool isHiddenStateAllowed = true;
        #endregion

        #region isNormalStateAllowed
        private bool isNormalStateAllowed = true;
        #endregion

        #region isMinimizedStateAllowed
        private bool isMinimizedStateAllowed = true;
        #endregion

        #region enabled
        private bool enabled = true;
        #endregion

        #region cached
        /// <summary>
        /// The default caching keeps one form per folder, per Explorer window.
        /// </summary>
        private SelveRenCachingStrategy cached = SelveRenCachingStrategy.NewInstanceForEachFolder;
        #endregion

        #region explorerLayout
        private SelveRenExplorerLayout explorerLayout = SelveRenExplorerLayout.Unknown;
        #endregion

        #region explorerAllowedDropRegions
        private SelveRenExplorerAllowedDropRegions explorerAllowedDropRegions = SelveRenExplorerAllowedDropRegions.Unknown;
        #endregion
        #endregion

        #region splitter
        private SelveRenSplitterBehavior splitter = SelveRenSplitterBehavior.Standard;
        #endregion

		#region splitterSize
		/// <summary>
		/// Starts at the lower bound of the 4 to 20 range enforced by the SplitterSize setter.
		/// </summary>
		private int splitterSize = 4;
		#endregion

		#region tag
		private string tag = string.Empty;
		#endregion

		#region defaultRegionState
		/// <summary>
		/// Read by AlwaysShowHeader and kept in step by the three state-allowed setters.
		/// </summary>
		private OBDELIXRegionState defaultRegionState = OBDELIXRegionState.Normal;
		#endregion

		#region _regionBorder
		private OBDELIXRegionBorderStyle _regionBorder = OBDELIXRegionBorderStyle.FixedSingle;
		#endregion

        #region public properties

        #region Collection
        [
        Browsable(false)
        ]
        public SelveRenFormsCollection Collection
        {
            get
            {
                return collection;
            }
        }
        #endregion

        #region FolderName
        [
		DefaultValue(""),
		Browsable(true),
        Description("A context-sensitivity related property that returns or sets the full path of the folder processed by the SelveRenFormsCollectionItem. For instance, 'Personal Folders\\Inbox'. Also supports a special string value - '*' - which gets the SelveRenFormsCollectionItem process all folders.")
        ]
        public string FolderName
        {
            // A value that CompareOBDELIXStrings treats as equal to the current one is ignored. A
            // real change drops hidden cached forms at runtime, but not in the designer, so they
            // are rebuilt against the new folder.
            get
            {
                return folderName;
            }
            set
            {
                if (!Globals.CompareOBDELIXStrings(folderName, value))
                {
                    Log.AddMessage("SelveRenFormsCollectionItem.SetFolderName");
                    folderName = value;
                    if (!DesignMode)
                    {
						DeleteNotVisibleForms();
                    }
                }
            }
        }
        #endregion

        #region FolderNames
        [
		Browsable(true),
        Description("A context-sensitivity related property that returns or sets an SelveRenFolderNamesCollection that stores full paths of the folders processed by the SelveRenFormsCollectionItem. For instance, 'Personal Folders\\Inbox'."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        DefaultValue((string)null)
        ]
        public SelveRenFolderNamesCollection FolderNames
        {
            get
            {
                return folderNames;
            }
            // Replaces the whole collection without a change test, so every assignment at runtime
            // drops hidden cached forms.
            set
            {
                Log.AddMessage("SelveRenFormsCollectionItem.SetFolderNames");
                folderNames = value;
                if (!DesignMode)
                {
					DeleteNotVisibleForms();
                }
            }
        }
        #endregion

        #region InspectorMessageClass
        [
		DefaultValue(""),
		Browsable(true),
			Description("A context-sensitivity related property that returns or sets a string value which specifies the message class to be processed by the SelveRenFormsCollectionItem. For instance, 'IPM.NOTE'."),
		Category("Inspector")
		]
		public string InspectorMessageClass
		{
			get
			{
				return inspectorMessageClass;
			}
			// Unlike the explorer setters, this drops hidden forms without checking DesignMode, so
			// it also runs in the designer.
			set
			{
				if (!Globals.CompareOBDELIXStrings(inspectorMessageClass, value))
				{
					Log.AddMessage("SelveRenFormsCollectionItem.SetInspectorMessageClass");
					inspectorMessageClass = value;
					DeleteNotVisibleForms();
				}
			}
		}
		#endregion

		#region InspectorMessageClasses
		[
		Browsable(true),
			Description("A context-sensitivity related property that returns or sets an SelveRenMessageClassesCollection which stores message classes to be processed by the SelveRenFormsCollectionItem."),
		Category("Inspector"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DefaultValue((string)null)
		]
		public SelveRenMessageClassesCollection InspectorMessageClasses
		{
			get
			{
				return inspectorMessageClasses;
			}
			// Every assignment, even of the same collection, drops hidden forms, in the designer
			// too.
			set
			{
				Log.AddMessage("SelveRenFormsCollectionItem.SetInspectorMessageClasses");
				inspectorMessageClasses = value;
				DeleteNotVisibleForms();
			}
		}
		#endregion

		#region ExplorerMessageClass
		[
		Category("Explorer"),
		Browsable(true),
		DefaultValue(""),
			Description("A context-sensitivity related property that returns or sets a string value which specifies the message class to be processed by the SelveRenFormsCollectionItem. For instance, 'IPM.NOTE'.")
		]
		public string ExplorerMessageClass
		{
			get
			{
				return explorerMessageClass;
			}
			// Only a change, as judged by CompareOBDELIXStrings, drops hidden forms, and only
			// outside the designer.
			set
			{
				if (!Globals.CompareOBDELIXStrings(explorerMessageClass, value))
				{
					Log.AddMessage("SelveRenFormsCollectionItem.SetExplorerMessageClass");
					explorerMessageClass = value;
					if (!DesignMode)
					{
						DeleteNotVisibleForms();
					}
				}
			}
		}
		#endregion

		#region ExplorerMessageClasses
		[
		Category("Explorer"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		DefaultValue((string)null),
			Description("A context-sensitivity related property that returns or sets an SelveRenMessageClassesCollection which stores message classes to be processed by the SelveRenFormsCollectionItem.")
		]
		public SelveRenMessageClassesCollection ExplorerMessageClasses
		{
			get
			{
				return explorerMessageClasses;
			}
			// Every assignment drops hidden forms outside the designer.
			set
			{
				Log.AddMessage("SelveRenFormsCollectionItem.SetExplorerMessageClasses");
				explorerMessageClasses = value;
                if (!DesignMode)
                {
					DeleteNotVisibleForms();
                }
			}
		}
		#endregion

		#region ExplorerItemTypes
		[
		Category("Explorer"),
		TypeConverter("ObroVik.OL.Design.SelveRenExplorerItemTypesConvertor, ObroVik.OL.VSTO.2005.Design"),
		Editor("ObroVik.OL.Design.SelveRenExplorerItemTypesEditor, ObroVik.OL.VSTO.2005.Design", typeof(System.Drawing.Design.UITypeEditor)),
		SupportedInVisualDesigner,
		DefaultValue(SelveRenExplorerItemTypes.olUnknownItem),
		Browsable(true),
			Description("A context-sensitivity related property that returns or sets which item types will be processed by the SelveRenFormsCollectionItem. For instance, SelveRenExplorerItemTypes.olMailItem.")
		]
		public SelveRenExplorerItemTypes ExplorerItemTypes
		{
			get
			{
				return explorerItemTypes;
			}
			// A changed flag set drops hidden forms outside the designer.
			set
			{
				if (explorerItemTypes != value)
				{
					Log.AddMessage("SelveRenFormsCollectionItem.SetExplorerItemTypes");
					explorerItemTypes = value;
                    if (!DesignMode)
                    {
						DeleteNotVisibleForms();
                    }
				}
			}
		}
		#endregion

		#region InspectorItemTypes
		[
		Category("Inspector"),
		TypeConverter("ObroVik.OL.Design.SelveRenInspectorItemTypesConvertor, ObroVik.OL.VSTO.2005.Design"),
		Editor("ObroVik.OL.Design.SelveRenInspectorItemTypesEditor, ObroVik.OL.VSTO.2005.Design", typeof(System.Drawing.Design.UITypeEditor)),
		SupportedInVisualDesigner,
		DefaultValue(SelveRenInspectorItemTypes.olUnknown),
		Browsable(true),
			Description("A context-sensitivity related property that returns or sets which item types will be processed by the SelveRenFormsCollectionItem. For instance, SelveRenInspectorItemTypes.olMail.")
		]
		public SelveRenInspectorItemTypes InspectorItemTypes
		{
			get
			{
				return inspectorItemTypes;
			}
			// A changed flag set drops hidden forms, with no DesignMode check.
			set
			{
				if (inspectorItemTypes != value)
				{
					Log.AddMessage("SelveRenFormsCollectionItem.SetInspectorItemTypes");
					inspectorItemTypes = value;
					DeleteNotVisibleForms();
				}
			}
		}
		#endregion

		#region InspectorMode
		[
		Category("Inspector"),
		TypeConverter("ObroVik.OL.Design.SelveRenInspectorModeConvertor, ObroVik.OL.VSTO.2005.Design"),
		Editor("ObroVik.OL.Design.SelveRenInspectorModeEditor, ObroVik.OL.VSTO.2005.Design", typeof(System.Drawing.Design.UITypeEditor)),
		SupportedInVisualDesigner,
		DefaultValue(SelveRenInspectorMode.Read | SelveRenInspectorMode.Compose),
		Browsable(true),
			Description("A context-sensitivity related property that returns or sets which item types will be processed by the SelveRenFormsCollectionItem.")
		]
		public SelveRenInspectorMode InspectorMode
		{
			get
			{
				return inspectorMode;
			}
			// Changing the mode changes which Inspectors match, so hidden forms cached under the
			// old mode are dropped, with no DesignMode check.
			set
			{
				if (inspectorMode != value)
				{
					Log.AddMessage("SelveRenFormsCollectionItem.SetInspectorMode");
					inspectorMode = value;
					DeleteNotVisibleForms();
				}
			}
		}
		#endregion

		#region InspectorLayout
		[
		Category("Inspector"),
		SupportedInVisualDesigner,
		DefaultValue(SelveRenInspectorLayout.Unknown),
		Browsable(true),
			Description("Specifies the position in which an instance of the advanced Outlook region will be shown. The region is defined in the FormClassName property.")
		]
		public SelveRenInspectorLayout InspectorLayout
		{
			get
			{
				return inspectorLayout;
			}
			// The steps run in order. The new layout's drop region is merged first, then visible
			// inspector forms are re-placed with the ChangingItemLayout cause. The layout is saved
			// only after the add-in has finished initialising, so values loaded at start-up are
			// not written straight back.
			set
			{
				if (inspectorLayout != value)
				{
					Log.AddMessage("SelveRenFormsCollectionItem.SetInspectorLayout");
					inspectorLayout = value;

					AddInspectorLayoutToExplorerAllowedDropRegions();

					if (!DesignMode)
					{
						InspectorFormsHideShow(SelveRenCauseInspectorFormShowing.ChangingItemLayout);
						if (FormsManager != null && FormsManager.WasAddinInitialize)
						{
							SaveInspectorLayoutToRegistry();
						}
					}
				}
			}
		}
		#endregion

		#region internal AddInspectorLayoutToExplorerAllowedDropRegions()
		/// <summary>
		/// Writes to the inspectorAllowedDropRegions field directly, so it does not go back through
		/// the InspectorAllowedDropRegions setter.
		/// </summary>
		internal void AddInspectorLayoutToExplorerAllowedDropRegions()
		{
			if (this.IsDragDropAllowed)
			{
				inspectorAllowedDropRegions |= SelveRenFormsManager.ConvertLayoutToAllowedDropRegion(this.InspectorLayout);
			}
		}
		#endregion

		#region ExplorerAllowedDropRegions
		[
		Category("Explorer"),
		TypeConverter("ObroVik.OL.Design.SelveRenExplorerAllowedDropRegionsConvertor, ObroVik.OL.VSTO.2005.Design"),
		Editor("ObroVik.OL.Design.SelveRenExplorerAllowedDropRegionsEditor, ObroVik.OL.VSTO.2005.Design", typeof(System.Drawing.Design.UITypeEditor)),
		DefaultValue(SelveRenExplorerAllowedDropRegions.Unknown),
		Browsable(true),
			Description("Returns or sets a value (or a combination of values) of the SelveRenExplorerAllowedDropRegions type, specifying the regions to which and from which the user can drag-and-drop the forms created by the current SelveRenFormsCollectionItem.")
		]
		public SelveRenExplorerAllowedDropRegions ExplorerAllowedDropRegions
		{
			get
			{
				return explorerAllowedDropRegions;
			}
			// After storing the value, the current explorer layout's region is OR-ed back in
			// through this same setter. The second pass finds the value unchanged and stops. While
			// drag-and-drop is allowed, the current layout's region therefore cannot be cleared:
			// setting Unknown still leaves that region set.
			set
			{
				if (explorerAllowedDropRegions != value)
				{
					Log.AddMessage("Set explorerAllowedDropRegions");
					explorerAllowedDropRegions = value;

					AddExplorerLayoutToExplorerAllowedDropRegions();
				}
			}
		}
		#endregion

		#region InspectorAllowedDropRegions
		[
		Category("Inspector"),
		TypeConverter("ObroVik.OL.Design.SelveRenInspectorAllowedDropRegionsConvertor, ObroVik.OL.VSTO.2005.Design"),
		Editor("ObroVik.OL.Design.SelveRenInspectorAllowedDropRegionsEditor, ObroVik.OL.VSTO.2005.Design", typeof(System.Drawing.Design.UITypeEditor)),
		DefaultValue(SelveRenInspectorAllowedDropRegions.Unknown),
		Browsable(true),
			Description("Returns or sets a value (or a combination of values) of the SelveRenInspectorAllowedDropRegions type, specifying the regions to which and from which the user can drag-and-drop the forms created by the current SelveRenFormsCollectionItem.")
		]
		public SelveRenInspectorAllowedDropRegions InspectorAllowedDropRegions
		{
			get
			{
				return inspectorAllowedDropRegions;
			}
			// As with the explorer counterpart, the current inspector layout's region is merged
			// back in after every change while drag-and-drop is allowed.
			set
			{
				if (inspectorAllowedDropRegions != value)
				{
					Log.AddMessage("SelveRenFormsCollectionItem.SetInspectorAllowedDropRegions");
					inspectorAllowedDropRegions = value;

					AddInspectorLayoutToExplorerAllowedDropRegions();
				}
			}
		}
		#endregion

		#region internal AddExplorerLayoutToExplorerAllowedDropRegions()
		/// <summary>
		/// Assigns through the ExplorerAllowedDropRegions property, which calls this method once
		/// more. That call changes nothing because the region is already included.
		/// </summary>
		internal void AddExplorerLayoutToExplorerAllowedDropRegions()
		{
			if (this.IsDragDropAllowed)
			{
				this.ExplorerAllowedDropRegions |= SelveRenFormsManager.ConvertLayoutToAllowedDropRegion(this.ExplorerLayout);
			}
		}
		#endregion

		#region IsDragDropAllowed
		[
		SupportedInVisualDesigner,
		DefaultValue(false),
		Browsable(true),
			Description("Returns or sets a Boolean value specifying if the user can drag-and-drop forms created by the current SelveRenFormsCollectionItem to the positions specified by the ExplorerAllowedDropRegions and/or InspectorAllowedDropRegions properties of the same SelveRenFormsCollectionItem.")
		]
		public bool IsDragDropAllowed
		{
			get
			{
				return isDragDropAllowed;
			}
			// Turning drag-and-drop on forces the header on, since AlwaysShowHeader also forces
			// itself on while this is true, and merges both current layouts into the drop regions.
			// Turning it off leaves the header and the regions as they are.
			set
			{
				isDragDropAllowed = value;

				if (this.IsDragDropAllowed)
				{
					this.AlwaysShowHeader = true;

					this.AddExplorerLayoutToExplorerAllowedDropRegions();
					this.AddInspectorLayoutToExplorerAllowedDropRegions();
				}
			}
		}
		#endregion

		#region UseOfficeThemeForBackground
		[
		DefaultValue(false),
		Browsable(true),
			Description("If set to true, the current Office theme color is used to paint the background of SelveRenForm. Otherwise, the color set at design-time is used.")
		]
		public bool UseOfficeThemeForBackground
		{
			get
			{
				return useOfficeThemeForBackground;
			}
			// A change is applied at once to every cached form. The form's theme colour is used
			// when the option is on, and its saved oldBackColor is restored when it is off.
			set
			{
				if (useOfficeThemeForBackground != value)
				{
					useOfficeThemeForBackground = value;

					foreach (ObroVik.OL.SelveRenForm frm in this.formInstances)
					{
						if (frm != null)
						{
							if (useOfficeThemeForBackground)
								frm.BackColor = frm.GetBackColor();
							else
								frm.BackColor = frm.oldBackColor;
						}
					}
				}
			}
		}
		#endregion


		#region RestoreFromMinimizedState
		[
		DefaultValue(false),
		Browsable(true),
			Description("Returns or sets a Boolean value specifying the display of the form created by the current SelveRenFormsCollectionItem when the region is reduced to the size of the form caption (i.e. when it is in the minimized state) and the user clicks on the form caption. If the value is true, the region will be restored to the normal state. If the value is false, the form will pop-up overlaying the adjoining part of the Outlook window, in which the form is embedded.")
		]
		public bool RestoreFromMinimizedState
		{
			get
			{
				return restoreFromMinimizedState;
			}
			// Only stored and logged here.
			set
			{
				if (restoreFromMinimizedState != value)
				{
					Log.AddMessage("SetRestoreFromMinimizedState");
					restoreFromMinimizedState = value;
				}
			}
		}
		#endregion

		#region FormClassName
		[
		DefaultValue(""),
        Browsable(true),
        Editor("ObroVik.OL.Design.SelveRenProgIdEditor, ObroVik.OL.VSTO.2005.Design", typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter("ObroVik.Extensions.Design.OBDELIXForCheckingPurposesConverter, ObroVik.OL.VSTO.2005.Design"),
        Description("Returns or sets the class name of an SelveRenForm instances of which will be created and shown by the SelveRenFormsCollectionItem."),
        SupportedInVisualDesigner
        ]
        public string FormClassName
        {
            get
            {
                return formClassName;
            }
            // A new class name makes every cached form the wrong type, so all of them are dropped
            // at runtime.
            set
            {
                if (!Globals.CompareOBDELIXStrings(formClassName, value))
                {
                    Log.AddMessage("SelveRenFormsCollectionItem.SetFormClassName");
                    formClassName = value;
                    if (!DesignMode)
                    {
						DeleteAllForms();
                    }
                }
            }
        }
        #endregion

        #region AlwaysShowHeader
        [
		DefaultValue(false),
		Browsable(true),
            Description("If true, the header (displaying the value of the SelveRenForm.Text property) will always be shown independent on the number of form instances in the region."),
        SupportedInVisualDesigner
        ]
        public bool AlwaysShowHeader
        {
            get
            {
                return alwaysShowHeader;
            }
            // The new value is stored and then forced back to true while drag-and-drop is allowed,
            // the default state is Minimized, or the close button is on. Setting false is
            // therefore ignored in those cases. For example, with CloseButton on, setting false
            // leaves the header shown.
            set
            {
                if (alwaysShowHeader != value)
                {
					alwaysShowHeader = value;
					if (this.IsDragDropAllowed)
					{
						alwaysShowHeader = true;
					}
					if (defaultRegionState == OBDELIXRegionState.Minimized)
					{
						alwaysShowHeader = true;
					}
					if (closeButtonOnHeader)
					{
						alwaysShowHeader = true;
					}
                }
            }
        }
        #endregion

        #region CloseButton
        [
		DefaultValue(false),
        Browsable(true),
        Description("If true, the close button will be displayed for every instance of SelveRenForm which class name is specified in the FormClassName property. When the user clicks the button, the corresponding SelveRenForm fires the OBDELIXCloseButtonClick event.")
        ]
        public bool CloseButton
        {
            get { return closeButtonOnHeader; }
            // Turning the close button on forces the header on. Turning it off leaves the header
            // setting as it is.
            set
            {
                if (closeButtonOnHeader != value)
                {
                    closeButtonOnHeader = value;
                    if (closeButtonOnHeader)
                    {
                        this.AlwaysShowHeader = true;
                    }
                }
            }
        }
        #endregion

        #region IsHiddenStateAllowed
        [
		DefaultValue(true),
		Browsable(true),
			Description("If false, the hidden state will be unavailable through the user interface for the region showing an instance of SelveRenForm whose class name is specified in the FormClassName property.")
		]
		public bool IsHiddenStateAllowed
        {
            get
            {
                return isHiddenStateAllowed;
            }
            // Clearing the flag is refused when neither Normal nor Minimized is allowed, so at
            // least one state always stays available. If Hidden was the default, the default moves
            // to Normal, or to Minimized when Normal is not allowed.
            set
            {
                if (isHiddenStateAllowed != value)
                {
                    if (!value && !this.IsNormalStateAllowed && !this.IsMinimizedStateAllowed)
                    {
                        return;
                    }
                    isHiddenStateAllowed = value;
                    if (!isHiddenStateAllowed && this.defaultRegionState == OBDELIXRegionState.Hidden)
                    {
                        if (this.isNormalStateAllowed)
                        {
                            this.defaultRegionState = OBDELIXRegionState.Normal;
                        }
                        else if (this.isMinimizedStateAllowed)
                        {
                            this.defaultRegionState = OBDELIXRegionState.Minimized;
                        }
                    }
                }
            }
        }
        #endregion

        #region IsNormalStateAllowed
        [
		DefaultValue(true),
		Browsable(true),
			Description("If false, the normal state is unavailable through the user interface in the minimized mode, and this property is set to false for other forms in the same region too.")
		]
		public bool IsNormalStateAllowed
        {
            get
            {
                return isNormalStateAllowed;
            }
            // Clearing the flag is refused when it is the last allowed state. A Normal default
            // falls back to Minimized, then Hidden. RestoreFromMinimizedState is also switched
            // off.
            set
            {
                if (isNormalStateAllowed != value)
                {
                    if (!value && !this.IsHiddenStateAllowed && !this.IsMinimizedStateAllowed)
                    {
                        return;
                    }
                    isNormalStateAllowed = value;
                    if (!this.isNormalStateAllowed && this.defaultRegionState == OBDELIXRegionState.Normal)
                    {
                        if (this.isMinimizedStateAllowed)
                        {
                            this.defaultRegionState = OBDELIXRegionState.Minimized;
                        }
                        else if (this.isHiddenStateAllowed)
                        {
                            this.defaultRegionState = OBDELIXRegionState.Hidden;
                        }
                    }

                    if (!isNormalStateAllowed)
                    {
                        this.RestoreFromMinimizedState = false;
                    }
                }

            }
        }
        #endregion

        #region IsMinimizedStateAllowed
        [
		DefaultValue(true),
		Browsable(true),
        Description("If false, the Minimized state will be unavailable through the user interface for the region showing an instance of SelveRenForm whose class name is specified in the FormClassName property.")
        ]
        public bool IsMinimizedStateAllowed
        {
            get
            {
                return isMinimizedStateAllowed;
            }
            // Clearing the flag is refused when it is the last allowed state. A Minimized default
            // falls back to Normal, then Hidden.
            set
            {
                if (isMinimizedStateAllowed != value)
                {
                    if (!value && !this.IsHiddenStateAllowed && !this.IsNormalStateAllowed)
                    {
                        return;
                    }
                    isMinimizedStateAllowed = value;
                    if (!this.isMinimizedStateAllowed && this.defaultRegionState == OBDELIXRegionState.Minimized)
                    {
                        if (this.isNormalStateAllowed)
                        {
                            this.defaultRegionState = OBDELIXRegionState.Normal;
                        }
                        else if (this.isHiddenStateAllowed)
                        {
                            this.defaultRegionState = OBDELIXRegionState.Hidden;
                        }
                    }
                }

            }
        }
        #endregion

        #region Enabled
        [
		SupportedInVisualDesigner,
		DefaultValue(true),
		Browsable(true),
        Description("If false, no form instances will be created and shown.")
        ]
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            // Enabling or disabling drops every cached form at runtime. DefiniteExplorerProperties
            // and DefiniteInspectorProperties then decide whether new ones are made.
            set
            {
                if (enabled != value)
                {
                    Log.AddMessage("SelveRenFormsCollectionItem.SetEnabled");
                    enabled = value;
                    if (!DesignMode)
                    {
						DeleteAllForms();
                    }
                }
            }
        }
        #endregion

        #region Cached
        [
		Category("Explorer"),
		DefaultValue(SelveRenCachingStrategy.NewInstanceForEachFolder),
		Browsable(true),
        Description("Specifies the caching strategy for the SelveRenForm (specified in the FormClassName property).")
        ]
        public SelveRenCachingStrategy Cached
        {
            get
            {
                return cached;
            }
            // The strategy changes how FindExplorerForm matches cached forms, so all existing
            // forms are dropped at runtime.
            set
            {
                if (cached != value)
                {
                    Log.AddMessage("SelveRenFormsCollectionItem.SetCached");
                    cached = value;
                    if (!DesignMode)
                    {
						DeleteAllForms();
                    }
                }
            }
        }
        #endregion

        #region ExplorerLayoutVar
        #region ExplorerLayout
        [
		Category("Explorer"),
		SupportedInVisualDesigner,
		DefaultValue(SelveRenExplorerLayout.Unknown),
		Browsable(true),
        Description("Specifies the position in which an instance of the advanced Outlook region will be shown. The region is defined in the FormClassName property.")
        ]
        public SelveRenExplorerLayout ExplorerLayout
        {
            get
            {
                return explorerLayout;
            }
            // The steps run in order: merge the new layout into the drop regions, let the manager
            // hide or show explorer forms, then persist once the add-in has initialised.
            // SaveExplorerLayoutToRegistry itself writes only while drag-and-drop is allowed.
            set
            {
                if (explorerLayout != value)
                {
					Log.AddMessage("SelveRenFormsCollectionItem.SetExplorerLayout");
					explorerLayout = value;

					AddExplorerLayoutToExplorerAllowedDropRegions();

					if (!DesignMode)
					{
						ExplorerFormsHideShow();
						if (FormsManager != null && FormsManager.WasAddinInitialize)
						{
							SaveExplorerLayoutToRegistry();
						}
					}
				}
			}
		}
		#endregion

		#region HideCTP(SelveRenExplorerLayout explorerLayout)

		/// <summary>
		/// Each cached form hides its task pane using that form's own ObdelixLayout.
		/// </summary>
		private void HideCTP(SelveRenExplorerLayout explorerLayout)
        {
            if (this.formInstances != null && this.formInstances.Count > 0)
                foreach (SelveRenForm frm in this.formInstances)
                    frm.InternalHideCTP(frm.ObdelixLayout);
        }
        #endregion

		#endregion

		#region Splitter
		[
		DefaultValue(SelveRenSplitterBehavior.Standard),
		Browsable(true),
		Description("Returns or sets the splitter type for instances of an SelveRenForm specified in the FormClassName property. When set to SelveRenSplitterBehavior.Standard, the user is able to resize and show/hide the form. When set to SelveRenSplitterBehavior.None, the developer is able to resize the form programmatically.")
		]
		public SelveRenSplitterBehavior Splitter
		{
			get
			{
				return splitter;
			}
			// Stored without a change test. Within this class the value is read when window or
			// task-pane properties are built, so it affects forms placed after the change.
			set
			{
				Log.AddMessage("SelveRenFormsCollectionItem.SetSplitter");
				splitter = value;
			}
		}
		#endregion

		#region SplitterSize
		[
		DefaultValue(4),
		Browsable(true),
		Description("Returns or sets the splitter size for instances of an SelveRenForm specified in the FormClassName property.")
		]
		public int SplitterSize
		{
			get
			{
				return splitterSize;
			}
			// The value is clamped to the range 4 to 20 before use. Setting 25 stores 20, and
			// setting 1 stores 4. At runtime the clamped size is pushed to every cached form.
			set
			{
				if (splitterSize != value)
				{
					splitterSize = value;
					if (splitterSize > 20) splitterSize = 20;
					if (splitterSize < 4) splitterSize = 4;

					Log.AddMessage("SelveRenFormsCollectionItem.SetSplitterSize");

					if (!DesignMode && formInstances != null)
					{
						for (int i = 0; i < formInstances.Count; i++)
						{
							SelveRenForm cachedForm = (SelveRenForm)formInstances[i];
							if (cachedForm != null)
							{
								cachedForm.SetSplitterSize(splitterSize);
							}
						}
					}
				}
			}
		}
		#endregion

		#region Tag
		[
		DefaultValue(""),
		Browsable(true),
		Description("Returns or sets a string value that can be used to store data associated with the SelveRenFormsCollectionItem.")
		]
		public string Tag
		{
			get
			{
				return tag;
			}
			// A free string for the caller. It is not read anywhere in this class.
			set
			{
				tag = value;
			}
		}
		#endregion

		#region DefaultRegionState
		[
		Browsable(true),
		SupportedInVisualDesigner,
		DefaultValue(OBDELIXRegionState.Normal),
		Description("Returns or sets a value of the OBDELIXRegionState type that specify the default state of the region to which the forms created by the current SelveRenFormsCollectionItem will be embedded. The value specified by this property is applied only once - if no ObroVik forms were ever embedded in the regions specified by the current SelveRenFormsCollectionItem when your add-in is run on a given PC for the very first time. In all other circumstances, the state of the region is controlled by the user.")
		]
		public OBDELIXRegionState DefaultRegionState
		{
			get
			{
				return defaultRegionState;
			}
			// A Hidden default while Hidden is not allowed becomes Minimized when that state is
			// allowed, and Normal otherwise. A Minimized result forces AlwaysShowHeader on. For
			// example, with Hidden disallowed, setting Hidden stores Minimized and turns the
			// header on.
			set
			{
				if (defaultRegionState != value)
				{
					defaultRegionState = value;
					if (!isHiddenStateAllowed && this.defaultRegionState == OBDELIXRegionState.Hidden)
					{
						defaultRegionState = isMinimizedStateAllowed ? OBDELIXRegionState.Minimized : OBDELIXRegionState.Normal;
					}
					if (defaultRegionState == OBDELIXRegionState.Minimized)
					{
						AlwaysShowHeader = true;
					}
				}
			}
		}
		#endregion

		#region RegionBorder
		/// <summary>
		/// Determines whether to show a frame arround the region or not to show.
		/// </summary>
		[
		Browsable(true),
		DefaultValue(OBDELIXRegionBorderStyle.FixedSingle),
		Description("Determines whether to show a frame arround the region or not to show.")
		]
		public OBDELIXRegionBorderStyle RegionBorder
		{
			get
			{
				return _regionBorder;
			}
			// Stored only. The Set…AppWindowProperty methods copy it into the window properties
			// when a form is placed.
			set
			{
				_regionBorder = value;
			}
		}
		#endregion

		#region ApplyTo
		/// <summary>
		/// These are the Outlook object model class numbers for Explorer and Inspector objects,
		/// which are compared with the late-bound Class property.
		/// </summary>
		private const int olExplorerClass = 34;
		private const int olInspectorClass = 35;

		/// <summary>
		/// Applies the settings specified in the SelveRenFormsCollectionItem properties to the Outlook Explorer or Inspector object (specified in the parameter).
		/// </summary>
		/// <param name="ExplorerOrInspectorObj">Outlook Explorer or Inspector object.</param>
		public void ApplyTo(object ExplorerOrInspectorObj)
		{
			Log.AddMessage("SelveRenFormsCollectionItem.ApplyTo");
			try
			{
				if (ExplorerOrInspectorObj != null)
				{
					int objClass = Convert.ToInt32(ExplorerOrInspectorObj.GetType().InvokeMember("Class", BindingFlags.GetProperty, null, ExplorerOrInspectorObj, new object[] { }));

					switch (objClass)
					{
						case olExplorerClass:
							FormsManager.ApplyItemToExplorer(this, ExplorerOrInspectorObj);
							break;
						case olInspectorClass:
							FormsManager.ApplyItemToInspector(this, ExplorerOrInspectorObj);
							break;
						default:
							throw (new System.Exception(String.Format("The '{0}' Outlook class is not supported by this method.", objClass)));
					}
				}
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessError(ex, this, this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
			}
		}
		#endregion

		#region GetForm(object ExplorerOrInspectorObj)
		/// <summary>
		/// Returns the corresponding SelveRenForm object for the Explorer or Inspector object.
		/// </summary>
		/// <param name="ExplorerOrInspectorObj">Outlook Explorer or Inspector object.</param>
		/// <returns>The corresponding SelveRenForm object, if found. Otherwise, returns <b>null</b> (<b>Nothing</b> in VB.NET).</returns>
		public SelveRenForm GetForm(object ExplorerOrInspectorObj)
		{
			// Finds this item's cached form for an Explorer or Inspector. For an Explorer, the
			// window handle and the current folder's EntryID are both used, and the folder COM
			// object is released right after reading. For an Inspector, only the window handle is
			// used. An unsupported Class value throws out of this method.
			if (ExplorerOrInspectorObj != null)
			{
				object currentFolder = null;
				string entryID = String.Empty;
				int objClass = Convert.ToInt32(ExplorerOrInspectorObj.GetType().InvokeMember("Class", BindingFlags.GetProperty, null, ExplorerOrInspectorObj, new object[] { }));
				IntPtr parentHandle = IntPtr.Zero;

				switch (objClass)
				{
					case olExplorerClass:
						parentHandle = WindowsAPI.GetExplorerWindowHandle(ExplorerOrInspectorObj);
						currentFolder = ExplorerOrInspectorObj.GetType().InvokeMember("CurrentFolder", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, ExplorerOrInspectorObj, null);
						if (currentFolder != null)
						{
							entryID = (string)currentFolder.GetType().InvokeMember("EntryID", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, null, currentFolder, null);
							Globals.ReleaseComObject(currentFolder);
						}
						break;
					case olInspectorClass:
						parentHandle = OutlookUtils.GetNewInspectorWindowHandle(ExplorerOrInspectorObj, FormsManager.OutlookVersion, true);
						break;
					default:
						throw (new System.Exception(String.Format("The '{0}' Outlook class is not supported by this method.", objClass)));
				}

				// The first cached form bound to the window wins. When an EntryID was read, it
				// must equal the form's FolderEntryID exactly. An Explorer with no current folder
				// leaves entryID empty, so any form on that window matches.
				for (int i = 0; i < this.formInstances.Count; i++)
				{
					SelveRenForm cachedForm = (SelveRenForm)formInstances[i];
					if (cachedForm != null && cachedForm.outlookWindowHandle == parentHandle)
					{
						if (entryID != string.Empty)
						{
							if (entryID == cachedForm.FolderEntryID)
								return cachedForm;
						}
						else
							return cachedForm;
					}
				}
			}
			return null;
		}
		#endregion

		#region GetCurrentForm(ObroVik.OL.EmbeddedFormStates EmbeddedFormState)
		/// <summary>
		/// Returns the visible (active or visible) form object for the active Explorer or Inspector object.
		/// </summary>
		/// <param name="EmbeddedFormState">Specifies whether SelveRenFormsCollectionItem deals with visible or active Explorer or Inspector object.</param>
		/// <returns>The corresponding SelveRenForm, if found. Otherwise returns <b>null</b> (<b>Nothing</b> in VB.NET).</returns>
		/// <remarks>Use this method in a ribbon handler in a situation when an embedded form may be displayed (and hence the form object must be returned).</remarks>
		[Obsolete("The GetCurrentForm method with a parameter is obsolete. Please use the parameterless overload.", false)]
		public SelveRenForm GetCurrentForm(EmbeddedFormStates EmbeddedFormState)
		{
			// GetActiveWindow returns the active window of the calling thread. A form matches when
			// that window is either the form itself or the Outlook window it is currently bound
			// to, after the visible or active filter chosen by EmbeddedFormState.
			IntPtr visHandle = WindowsAPI.GetActiveWindow();
            int c = this.FormInstanceCount;
			for (int i = 0; i < c; i++)
			{
				if ((EmbeddedFormState == EmbeddedFormStates.Visible && (this.FormInstances(i).Visible)) ||
					 (EmbeddedFormState == EmbeddedFormStates.Active && (this.FormInstances(i).Visible && this.FormInstances(i).Active)))
				{
					if ((visHandle == this.FormInstances(i).Handle) || (visHandle == this.FormInstances(i).CurrentOutlookWindowHandle))
					{
						return this.FormInstances(i);
					}
				}
			}
			return null;
		}
        #endregion

        #region GetCurrentForm()
        /// <summary>
        /// Returns the visible (active or visible) form object for the active Explorer or Inspector object.
        /// </summary>
        /// <returns>The corresponding SelveRenForm, if found. Otherwise returns <b>null</b> (<b>Nothing</b> in VB.NET).</returns>
        /// <remarks>Use this method in a ribbon handler in a situation when an embedded form may be displayed (and hence the form object must be returned).</remarks>
        public SelveRenForm GetCurrentForm()
        {
            // Unlike the obsolete overload, there is no visibility filter and only the form's
            // current Outlook window is compared with the active window. The first match in cache
            // order is returned.
            IntPtr visHandle = WindowsAPI.GetActiveWindow();
            int c = this.FormInstanceCount;
            for (int i = 0; i < c; i++)
            {
                if (visHandle == this.FormInstances(i).CurrentOutlookWindowHandle)
                {
                    return this.FormInstances(i);
                }
            }
            return null;
        }
        #endregion
        #endregion

        #region form instances

        #region FormInstances
        /// <summary>
        /// Gives direct indexed access to the cache, valid from 0 to FormInstanceCount - 1. Entries
        /// can be null.
        /// </summary>
        [
        Browsable(false)
        ]
        public SelveRenForm FormInstances(int index)
        {
            return ((SelveRenForm)this.formInstances[index]);
        }
        #endregion

        #region FormInstanceCount
        [
        Browsable(false)
        ]
        public int FormInstanceCount
        {
            get
            {
                // Counts every cache entry, null ones included.
                return ((int)this.formInstances.Count);
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
