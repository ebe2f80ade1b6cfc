/*
 * Translates between the enums that place a custom form in an Outlook window: explorer and
 * inspector item types, explorer and inspector layouts, allowed drop regions, dock positions and a
 * generic window layout (Client, the four sides and the four Dock values). The forward methods
 * turn a layout plus item context into an ObdelixItemType and an OBDELIXWindowLayout, and
 * GetExplorerLayout and GetInspectorLayout rebuild a layout from such a pair. The Convert methods
 * are static and keep no state, while GetExplorerObdelixItemType also reads OutlookVersion. The
 * drop-region checks at the end match an item's InspectorAllowedDropRegions flags against a
 * derived item type and a window layout.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ObroVik.Extensions;

namespace ObroVik.OL
{
	public sealed partial class SelveRenFormsManager : Component
	{
		//Geth Inspector
		internal ObdelixItemType GetInspectorObdelixItemType(SelveRenInspectorItemTypes InspectorItemType, SelveRenMailPostInspectorType MailPostInspectorType)
		{
			// Maps an inspector's item type to its ObdelixItemType. The meeting types collapse to
			// one value and so do the task types. Mail and post share a branch in which the second
			// argument chooses the inspector kind. A recipient yields OlDefaultInspector, and any
			// type not listed is logged and returns OlUnknown instead of throwing.
			switch(InspectorItemType)
			{
				case SelveRenInspectorItemTypes.olRecipient:
					return ObdelixItemType.OlDefaultInspector;
				case SelveRenInspectorItemTypes.olAppointment:
					return ObdelixItemType.OlAppointmentInspector;
				case SelveRenInspectorItemTypes.olMeetingRequest:
				case SelveRenInspectorItemTypes.olMeetingCancellation:
				case SelveRenInspectorItemTypes.olMeetingResponseNegative:
				case SelveRenInspectorItemTypes.olMeetingResponsePositive:
				case SelveRenInspectorItemTypes.olMeetingResponseTentative:
					return ObdelixItemType.OlMeetingInspector;
				case SelveRenInspectorItemTypes.olContact:
					return ObdelixItemType.OlContactInspector;
				case SelveRenInspectorItemTypes.olJournal:
					return ObdelixItemType.OlJournalInspector;
				case SelveRenInspectorItemTypes.olMail:
				case SelveRenInspectorItemTypes.olPost:
					// For mail and post, Standard gives OlMailInspector and WordEditor gives
					// OlWordMailInspector; any other editor value falls back to
					// OlDefaultInspector, so this path never yields OlUnknown.
					switch(MailPostInspectorType)
					{
						case SelveRenMailPostInspectorType.Standard:
							return ObdelixItemType.OlMailInspector;
						case SelveRenMailPostInspectorType.WordEditor:
							return ObdelixItemType.OlWordMailInspector;
						default:
							return ObdelixItemType.OlDefaultInspector;
					}
				case SelveRenInspectorItemTypes.olTask:
				case SelveRenInspectorItemTypes.olTaskRequest:
				case SelveRenInspectorItemTypes.olTaskRequestUpdate:
				case SelveRenInspectorItemTypes.olTaskRequestAccept:
				case SelveRenInspectorItemTypes.olTaskRequestDecline:
					return ObdelixItemType.OlTaskInspector;
				case SelveRenInspectorItemTypes.olDistributionList:
					return ObdelixItemType.OlDistributionListInspector;
				case SelveRenInspectorItemTypes.olReport:
					return ObdelixItemType.OlReportInspector;
				case SelveRenInspectorItemTypes.olSharing:
					return ObdelixItemType.OlSharingInspector;
				case SelveRenInspectorItemTypes.olMobile:
					return ObdelixItemType.OlMobileInspector;
				default:
					// Logged as a warning naming both the unmatched input and the OlUnknown
					// result, so the caller keeps running; passing this result on to
					// GetInspectorLayout throws.
					Log.AddWarning("GetInspectorObdelixItemType : " + InspectorItemType.ToString() + " - " + ObdelixItemType.OlUnknown.ToString());
					return ObdelixItemType.OlUnknown;
			}
		}

		/// <summary>
		/// Maps the item's explorer layout to the side it occupies. Subpanes and side reading panes
		/// go to their named side. Folder view, the plain reading pane and the web view fill
		/// Client, the navigation pane and the to-do bar go to Bottom, and the Dock layouts keep
		/// their dock value. ItemType is read only for the raw value 1066. Unknown and any unlisted
		/// value throw, and a null Item throws on the first read.
		/// </summary>
		internal OBDELIXWindowLayout GetExplorerObdelixLayout(SelveRenFormsCollectionItem Item, ObdelixItemType ItemType) 
		{
			switch(Item.ExplorerLayout)
			{
				case SelveRenExplorerLayout.BottomNavigationPane:
					return OBDELIXWindowLayout.Bottom;
				case SelveRenExplorerLayout.BottomReadingPane:
					return OBDELIXWindowLayout.Bottom;	//olReadingPane
				case SelveRenExplorerLayout.BottomSubpane:
					return OBDELIXWindowLayout.Bottom;
				case SelveRenExplorerLayout.BottomTodoBar:
					return OBDELIXWindowLayout.Bottom;	//olTodoBar
				case SelveRenExplorerLayout.FolderView:
					return OBDELIXWindowLayout.Client;
				case SelveRenExplorerLayout.LeftReadingPane:
					return OBDELIXWindowLayout.Left;	//olReadingPane
				case SelveRenExplorerLayout.LeftSubpane:
					return OBDELIXWindowLayout.Left;
				case SelveRenExplorerLayout.ReadingPane:
					return OBDELIXWindowLayout.Client;	//olReadingPane
				case SelveRenExplorerLayout.RightReadingPane:
					return OBDELIXWindowLayout.Right;	//olReadingPane
				case SelveRenExplorerLayout.RightSubpane:
					return OBDELIXWindowLayout.Right;
				case SelveRenExplorerLayout.TopReadingPane:
					return OBDELIXWindowLayout.Top;	//olReadingPane
				case SelveRenExplorerLayout.TopSubpane:
					return OBDELIXWindowLayout.Top;
				case SelveRenExplorerLayout.WebViewPane:
					return OBDELIXWindowLayout.Client;	//olWebViewPane
				case SelveRenExplorerLayout.DockTop:
					// Each Dock layout keeps its own dock value; GetExplorerObdelixItemType
					// reports all four as OfficeTaskPane.
					return OBDELIXWindowLayout.DockTop;	//Office.OfficeTaskPane
				case SelveRenExplorerLayout.DockBottom:
					return OBDELIXWindowLayout.DockBottom;	//Office.OfficeTaskPane
				case SelveRenExplorerLayout.DockRight:
					return OBDELIXWindowLayout.DockRight;	//Office.OfficeTaskPane
				case SelveRenExplorerLayout.DockLeft:
					return OBDELIXWindowLayout.DockLeft;	//Office.OfficeTaskPane
				// The raw values 1065, 1066 and 1067 have no named member here; 1065 and 1067
				// always sit on the Right.
				case (SelveRenExplorerLayout)1065:
					return OBDELIXWindowLayout.Right;
				case (SelveRenExplorerLayout)1066:
					// For 1066 the reading pane goes Left and anything else goes Right. For
					// example, GetExplorerObdelixItemType gives OlReadingPane for 1066 when
					// ReadingPaneLayout is Right, so that pane lands Left here.
					if (ItemType == ObdelixItemType.OlReadingPane)
						return OBDELIXWindowLayout.Left;
					return OBDELIXWindowLayout.Right;
				case (SelveRenExplorerLayout)1067:
					return OBDELIXWindowLayout.Right;
				default:
					throw new Exception("GetExplorerObdelixLayout: The ExplorerLayout is not found.");
			}
		}

		/// <summary>
		/// Same mapping as the overload above, keyed on a single drop-region value instead of a
		/// form item. It has no raw-number cases, so only the named regions resolve, and any value
		/// not listed, such as Unknown, throws.
		/// </summary>
		internal OBDELIXWindowLayout GetExplorerObdelixLayout(SelveRenExplorerAllowedDropRegions ExplorerAllowedDropRegion)
		{
			switch(ExplorerAllowedDropRegion)
			{
				case SelveRenExplorerAllowedDropRegions.TopSubpane:
					return OBDELIXWindowLayout.Top;
				case SelveRenExplorerAllowedDropRegions.BottomSubpane:
					return OBDELIXWindowLayout.Bottom;
				case SelveRenExplorerAllowedDropRegions.RightSubpane:
					return OBDELIXWindowLayout.Right;
				case SelveRenExplorerAllowedDropRegions.LeftSubpane:
					return OBDELIXWindowLayout.Left;
				case SelveRenExplorerAllowedDropRegions.FolderView:
					return OBDELIXWindowLayout.Client;
				case SelveRenExplorerAllowedDropRegions.BottomNavigationPane:
					return OBDELIXWindowLayout.Bottom;
				case SelveRenExplorerAllowedDropRegions.BottomTodoBar:
					return OBDELIXWindowLayout.Bottom;
				case SelveRenExplorerAllowedDropRegions.BottomReadingPane:
					return OBDELIXWindowLayout.Bottom;
				case SelveRenExplorerAllowedDropRegions.TopReadingPane:
					return OBDELIXWindowLayout.Top;
				case SelveRenExplorerAllowedDropRegions.RightReadingPane:
					return OBDELIXWindowLayout.Right;
				case SelveRenExplorerAllowedDropRegions.LeftReadingPane:
					return OBDELIXWindowLayout.Left;
				case SelveRenExplorerAllowedDropRegions.ReadingPane:
					return OBDELIXWindowLayout.Client;
				case SelveRenExplorerAllowedDropRegions.DockTop:
					return OBDELIXWindowLayout.DockTop;
				case SelveRenExplorerAllowedDropRegions.DockBottom:
					return OBDELIXWindowLayout.DockBottom;
				case SelveRenExplorerAllowedDropRegions.DockRight:
					return OBDELIXWindowLayout.DockRight;
				case SelveRenExplorerAllowedDropRegions.DockLeft:
					return OBDELIXWindowLayout.DockLeft;
				default:
					throw new Exception("GetExplorerObdelixLayout: The ExplorerLayout is not found.");
			}
		}

		/// <summary>
		/// Inspector regions are the four subpanes plus InspectorRegion, which fills Client; there
		/// is no dock case, so any other value throws.
		/// </summary>
		internal OBDELIXWindowLayout GetInspectorObdelixLayout(SelveRenInspectorAllowedDropRegions InspectorAllowedDropRegion)
		{
			switch(InspectorAllowedDropRegion)
			{
				case SelveRenInspectorAllowedDropRegions.TopSubpane:
					return OBDELIXWindowLayout.Top;
				case SelveRenInspectorAllowedDropRegions.BottomSubpane:
					return OBDELIXWindowLayout.Bottom;
				case SelveRenInspectorAllowedDropRegions.RightSubpane:
					return OBDELIXWindowLayout.Right;
				case SelveRenInspectorAllowedDropRegions.LeftSubpane:
					return OBDELIXWindowLayout.Left;
				case SelveRenInspectorAllowedDropRegions.InspectorRegion:
					return OBDELIXWindowLayout.Client;
				default:
					throw new Exception("GetInspectorObdelixLayout: The InspectorObdelixLayout is not found.");
			}
		}

		
		/// <summary>
		/// Works out which kind of content sits in an explorer layout. Subpanes and folder view
		/// take it from the explorer's current item type, while the pane layouts map straight to
		/// their own types. The result starts as OlUnknown and stays so, without any log entry, for
		/// layouts not listed such as Unknown.
		/// </summary>
		internal ObdelixItemType GetExplorerObdelixItemType(SelveRenExplorerLayout ExplorerLayout, SelveRenExplorerArguments ExplorerArgs)
		{
			ObdelixItemType ResultObdelixItemType = ObdelixItemType.OlUnknown;
			switch(ExplorerLayout)
			{
				case SelveRenExplorerLayout.TopSubpane:
				case SelveRenExplorerLayout.BottomSubpane:
				case SelveRenExplorerLayout.RightSubpane:
				case SelveRenExplorerLayout.LeftSubpane:
				case SelveRenExplorerLayout.FolderView:
					// An unrecognised folder item type is only logged as a message, not a warning,
					// and leaves the result OlUnknown.
					switch (ExplorerArgs.ExplorerItemType)
					{
						case SelveRenExplorerItemTypes.olMailItem:
							ResultObdelixItemType = ObdelixItemType.OlMail;
							break;
						case SelveRenExplorerItemTypes.olAppointmentItem:
							ResultObdelixItemType = ObdelixItemType.OlAppointment;
							break;
						case SelveRenExplorerItemTypes.olContactItem:
							ResultObdelixItemType = ObdelixItemType.OlContact;
							break;
						case SelveRenExplorerItemTypes.olTaskItem:
							ResultObdelixItemType = ObdelixItemType.OlTask;
							break;
						case SelveRenExplorerItemTypes.olJournalItem:
							ResultObdelixItemType = ObdelixItemType.OlJournal;
							break;
						case SelveRenExplorerItemTypes.olNoteItem:
							ResultObdelixItemType = ObdelixItemType.OlNote;
							break;
						case SelveRenExplorerItemTypes.olDistributionListItem:
							// Distribution-list and post folders count as mail, so
							// GetExplorerLayout maps them back to the same subpane layouts as mail
							// folders.
							ResultObdelixItemType = ObdelixItemType.OlMail;
							break;
						case SelveRenExplorerItemTypes.olPostItem:
							ResultObdelixItemType = ObdelixItemType.OlMail;
							break;
						default:
							Log.AddMessage("GetExplorerObdelixItemType: The ExplorerLayout is not found. See ExplorerItemTypes (" + ExplorerArgs.ExplorerItemType.ToString() + ")");
							break;
					}
					break;
				case SelveRenExplorerLayout.WebViewPane:
					ResultObdelixItemType = ObdelixItemType.OlWebViewPane;
					break;
				case SelveRenExplorerLayout.BottomNavigationPane:
					// The navigation pane reports OlFolderList for the two versions named here and
					// OlNavigationPane when the version's integer value is 11 or more; any other
					// version leaves OlUnknown.
					if (OutlookVersion == OBDELIXOutlookVersion.v2000 || OutlookVersion == OBDELIXOutlookVersion.v2002)
					{
						ResultObdelixItemType = ObdelixItemType.OlFolderList;
					}
					else if ((int)OutlookVersion >= 11)
					{
						ResultObdelixItemType = ObdelixItemType.OlNavigationPane;
					}
					break;
				case SelveRenExplorerLayout.BottomTodoBar:
					ResultObdelixItemType = ObdelixItemType.OlTodoBar;
					break;
				case SelveRenExplorerLayout.ReadingPane:
				case SelveRenExplorerLayout.TopReadingPane:
				case SelveRenExplorerLayout.BottomReadingPane:
				case SelveRenExplorerLayout.LeftReadingPane:
				case SelveRenExplorerLayout.RightReadingPane:
					ResultObdelixItemType = ObdelixItemType.OlReadingPane;
					break;
				case SelveRenExplorerLayout.DockTop:
				case SelveRenExplorerLayout.DockBottom:
				case SelveRenExplorerLayout.DockRight:
				case SelveRenExplorerLayout.DockLeft:
					ResultObdelixItemType = ObdelixItemType.OfficeTaskPane;
					break;
				// The raw layouts depend on ReadingPaneLayout. 1065 always gives Ol10651066. 1066
				// is the reading pane only when that pane is on the Right, and 1067 gives Ol1067
				// only when it is at the Bottom. All other cases give Ol10651066.
				case (SelveRenExplorerLayout)1065:
					ResultObdelixItemType = ObdelixItemType.Ol10651066;
					break;
				case (SelveRenExplorerLayout)1066:
					if (ExplorerArgs.ReadingPaneLayout == SelveRenReadingPaneLayout.Right)
						ResultObdelixItemType = ObdelixItemType.OlReadingPane;
					else
						ResultObdelixItemType = ObdelixItemType.Ol10651066;
					break;
				case (SelveRenExplorerLayout)1067:
					if (ExplorerArgs.ReadingPaneLayout == SelveRenReadingPaneLayout.Bottom)
						ResultObdelixItemType = ObdelixItemType.Ol1067;
					else
						ResultObdelixItemType = ObdelixItemType.Ol10651066;
					break;
			}
			return ResultObdelixItemType;
		}

		/// <summary>
		/// Rebuilds an explorer layout from an item type and the side it occupies, reversing the
		/// two forward mappings. Example: LeftReadingPane gives OlReadingPane and Left, and that
		/// pair comes back here as LeftReadingPane. Pairs without a layout give Unknown rather than
		/// throwing. These include OlOutlookBar in every position, the folder list or navigation
		/// pane anywhere but Bottom, and unlisted types such as OlWebViewPane, the raw-number types
		/// and the inspector types.
		/// </summary>
		internal SelveRenExplorerLayout GetExplorerLayout (ObdelixItemType ItemType, OBDELIXWindowLayout WindowLayout)
		{
			switch (ItemType)
			{
				case ObdelixItemType.OlFolderList:
					switch (WindowLayout)
					{
						case OBDELIXWindowLayout.Client:
							return SelveRenExplorerLayout.Unknown;
						case OBDELIXWindowLayout.Bottom:
							return SelveRenExplorerLayout.BottomNavigationPane;
						case OBDELIXWindowLayout.Left:
							return SelveRenExplorerLayout.Unknown;
						case OBDELIXWindowLayout.Right:
							return SelveRenExplorerLayout.Unknown;
						case OBDELIXWindowLayout.Top:
							return SelveRenExplorerLayout.Unknown;
						default:
							return SelveRenExplorerLayout.Unknown;
					}
				case ObdelixItemType.OlOutlookBar:
					switch (WindowLayout)
					{
						case OBDELIXWindowLayout.Client:
							return SelveRenExplorerLayout.Unknown;
						case OBDELIXWindowLayout.Left:
							return SelveRenExplorerLayout.Unknown;
						case OBDELIXWindowLayout.Right:
							return SelveRenExplorerLayout.Unknown;
						case OBDELIXWindowLayout.Top:
							return SelveRenExplorerLayout.Unknown;
						default:
							return SelveRenExplorerLayout.Unknown;
					}
				case ObdelixItemType.OlNavigationPane:
					switch (WindowLayout)
					{
						case OBDELIXWindowLayout.Client:
							return SelveRenExplorerLayout.Unknown;
						case OBDELIXWindowLayout.Bottom:
							return SelveRenExplorerLayout.BottomNavigationPane;
						case OBDELIXWindowLayout.Left:
							return SelveRenExplorerLayout.Unknown;
						case OBDELIXWindowLayout.Right:
							return SelveRenExplorerLayout.Unknown;
						case OBDELIXWindowLayout.Top:
							return SelveRenExplorerLayout.Unknown;
						default:
							return SelveRenExplorerLayout.Unknown;
					}
				case ObdelixItemType.OlTodoBar:
					switch (WindowLayout)
					{
						case OBDELIXWindowLayout.Client:
							return SelveRenExplorerLayout.Unknown;
						case OBDELIXWindowLayout.Bottom:
							return SelveRenExplorerLayout.BottomTodoBar;
						case OBDELIXWindowLayout.Left:
							return SelveRenExplorerLayout.Unknown;
						case OBDELIXWindowLayout.Right:
							return SelveRenExplorerLayout.Unknown;
						case OBDELIXWindowLayout.Top:
							return SelveRenExplorerLayout.Unknown;
						default:
							return SelveRenExplorerLayout.Unknown;
					}
				case ObdelixItemType.OlMail:
				case ObdelixItemType.OlAppointment:
				case ObdelixItemType.OlContact:
				case ObdelixItemType.OlJournal:
				case ObdelixItemType.OlNote:
				case ObdelixItemType.OlTask:
					// Folder content types differ only by side. Client is the folder view and each
					// side is its subpane, so OlMail with Right gives RightSubpane.
					switch (WindowLayout)
					{
						case OBDELIXWindowLayout.Client:
							return SelveRenExplorerLayout.FolderView;
						case OBDELIXWindowLayout.Bottom:
							return SelveRenExplorerLayout.BottomSubpane;
						case OBDELIXWindowLayout.Left:
							return SelveRenExplorerLayout.LeftSubpane;
						case OBDELIXWindowLayout.Right:
							return SelveRenExplorerLayout.RightSubpane;
						case OBDELIXWindowLayout.Top:
							return SelveRenExplorerLayout.TopSubpane;
						default:
							return SelveRenExplorerLayout.Unknown;
					}
				case ObdelixItemType.OlReadingPane:
					switch (WindowLayout)
					{
						case OBDELIXWindowLayout.Client:
							return SelveRenExplorerLayout.ReadingPane;
						case OBDELIXWindowLayout.Bottom:
							return SelveRenExplorerLayout.BottomReadingPane;
						case OBDELIXWindowLayout.Left:
							return SelveRenExplorerLayout.LeftReadingPane;
						case OBDELIXWindowLayout.Right:
							return SelveRenExplorerLayout.RightReadingPane;
						case OBDELIXWindowLayout.Top:
							return SelveRenExplorerLayout.TopReadingPane;
						default:
							return SelveRenExplorerLayout.Unknown;
					}
				// A task pane has only the four Dock sides; Client or any plain side gives Unknown
				// here.
				case ObdelixItemType.OfficeTaskPane:
					switch (WindowLayout)
					{
						case OBDELIXWindowLayout.DockBottom:
							return SelveRenExplorerLayout.DockBottom;
						case OBDELIXWindowLayout.DockLeft:
							return SelveRenExplorerLayout.DockLeft;
						case OBDELIXWindowLayout.DockRight:
							return SelveRenExplorerLayout.DockRight;
						case OBDELIXWindowLayout.DockTop:
							return SelveRenExplorerLayout.DockTop;
						default:
							return SelveRenExplorerLayout.Unknown;
					}
			}
			// Reached only for item types not matched above.
			return SelveRenExplorerLayout.Unknown;
		}

		/// <summary>
		/// Inspector counterpart of GetExplorerLayout. Every inspector item type shares one mapping
		/// from side to layout, with Client as the InspectorRegion. Dock sides give Unknown, while
		/// a non-inspector item type, OlUnknown included, throws.
		/// </summary>
		internal SelveRenInspectorLayout GetInspectorLayout(ObdelixItemType ItemType, OBDELIXWindowLayout WindowLayout)
		{
			switch(ItemType)
			{
				case ObdelixItemType.OlMailInspector:
				case ObdelixItemType.OlWordMailInspector:
				case ObdelixItemType.OlAppointmentInspector:
				case ObdelixItemType.OlTaskInspector:
				case ObdelixItemType.OlContactInspector:
				case ObdelixItemType.OlJournalInspector:
				case ObdelixItemType.OlReportInspector:
				case ObdelixItemType.OlMeetingInspector:
				case ObdelixItemType.OlDistributionListInspector:
				case ObdelixItemType.OlSharingInspector:
				case ObdelixItemType.OlMobileInspector:
				case ObdelixItemType.OlDefaultInspector:
					switch(WindowLayout)
					{
						case OBDELIXWindowLayout.Client:
							return SelveRenInspectorLayout.InspectorRegion;
						case OBDELIXWindowLayout.Bottom:
							return SelveRenInspectorLayout.BottomSubpane;
						case OBDELIXWindowLayout.Left:
							return SelveRenInspectorLayout.LeftSubpane;
						case OBDELIXWindowLayout.Right:
							return SelveRenInspectorLayout.RightSubpane;
						case OBDELIXWindowLayout.Top:
							return SelveRenInspectorLayout.TopSubpane;
						default:
							return SelveRenInspectorLayout.Unknown;
					}
				default:
					throw new Exception("GetInspectorLayout: The InspectorLayout is not found.");
			}
		}

		/// <summary>
		/// Turns an explorer layout into the drop-region value of the same name. WebViewPane has no
		/// drop region and yields Unknown, as do Unknown and every unlisted value, including the
		/// raw 1065 to 1067. None of these throw.
		/// </summary>
		internal static SelveRenExplorerAllowedDropRegions ConvertLayoutToAllowedDropRegion(SelveRenExplorerLayout Layout)
		{	
			switch (Layout)
			{
				case SelveRenExplorerLayout.BottomNavigationPane:
					return SelveRenExplorerAllowedDropRegions.BottomNavigationPane;
				case SelveRenExplorerLayout.BottomReadingPane:
					return SelveRenExplorerAllowedDropRegions.BottomReadingPane;
				case SelveRenExplorerLayout.BottomSubpane:
					return SelveRenExplorerAllowedDropRegions.BottomSubpane;
				case SelveRenExplorerLayout.BottomTodoBar:
					return SelveRenExplorerAllowedDropRegions.BottomTodoBar;
				case SelveRenExplorerLayout.FolderView:
					return SelveRenExplorerAllowedDropRegions.FolderView;
				case SelveRenExplorerLayout.LeftReadingPane:
					return SelveRenExplorerAllowedDropRegions.LeftReadingPane;
				case SelveRenExplorerLayout.LeftSubpane:
					return SelveRenExplorerAllowedDropRegions.LeftSubpane;
				case SelveRenExplorerLayout.ReadingPane:
					return SelveRenExplorerAllowedDropRegions.ReadingPane;
				case SelveRenExplorerLayout.RightReadingPane:
					return SelveRenExplorerAllowedDropRegions.RightReadingPane;
				case SelveRenExplorerLayout.RightSubpane:
					return SelveRenExplorerAllowedDropRegions.RightSubpane;
				case SelveRenExplorerLayout.TopReadingPane:
					return SelveRenExplorerAllowedDropRegions.TopReadingPane;
				case SelveRenExplorerLayout.TopSubpane:
					return SelveRenExplorerAllowedDropRegions.TopSubpane;
				case SelveRenExplorerLayout.Unknown:
					return SelveRenExplorerAllowedDropRegions.Unknown;
				case SelveRenExplorerLayout.WebViewPane:
					return SelveRenExplorerAllowedDropRegions.Unknown;
				case SelveRenExplorerLayout.DockTop:
					return SelveRenExplorerAllowedDropRegions.DockTop;
				case SelveRenExplorerLayout.DockBottom:
					return SelveRenExplorerAllowedDropRegions.DockBottom;
				case SelveRenExplorerLayout.DockLeft:
					return SelveRenExplorerAllowedDropRegions.DockLeft;
				case SelveRenExplorerLayout.DockRight:
					return SelveRenExplorerAllowedDropRegions.DockRight;
				default:
					return SelveRenExplorerAllowedDropRegions.Unknown;
			}
		}

		/// <summary>
		/// Inspector version of the conversion above; CompleteReplacement has no drop region and
		/// gives Unknown, as do Unknown and any unlisted value.
		/// </summary>
		internal static SelveRenInspectorAllowedDropRegions ConvertLayoutToAllowedDropRegion(SelveRenInspectorLayout Layout)
		{
			switch (Layout)
			{
				case SelveRenInspectorLayout.BottomSubpane:
					return SelveRenInspectorAllowedDropRegions.BottomSubpane;
				case SelveRenInspectorLayout.InspectorRegion:
					return SelveRenInspectorAllowedDropRegions.InspectorRegion;
				case SelveRenInspectorLayout.LeftSubpane:
					return SelveRenInspectorAllowedDropRegions.LeftSubpane;
				case SelveRenInspectorLayout.RightSubpane:
					return SelveRenInspectorAllowedDropRegions.RightSubpane;
				case SelveRenInspectorLayout.TopSubpane:
					return SelveRenInspectorAllowedDropRegions.TopSubpane;
				case SelveRenInspectorLayout.Unknown:
					return SelveRenInspectorAllowedDropRegions.Unknown;
				case SelveRenInspectorLayout.CompleteReplacement:
					return SelveRenInspectorAllowedDropRegions.Unknown;
				default:
					return SelveRenInspectorAllowedDropRegions.Unknown;
			}
		}

		/// <summary>
		/// Maps a dock position to the matching Dock explorer layout; any other position gives
		/// Unknown rather than throwing.
		/// </summary>
		internal static SelveRenExplorerLayout ConvertObdelixDockPositionToSelveRenExplorerLayout(ObdelixDockPosition position)
		{
			switch(position)
			{
				case ObdelixDockPosition.dockLeft:
					return SelveRenExplorerLayout.DockLeft;
				case ObdelixDockPosition.dockTop:
					return SelveRenExplorerLayout.DockTop;
				case ObdelixDockPosition.dockRight:
					return SelveRenExplorerLayout.DockRight;
				case ObdelixDockPosition.dockBottom:
					return SelveRenExplorerLayout.DockBottom;
				default:
					return SelveRenExplorerLayout.Unknown;
			}
		}

		/// <summary>
		/// Inverse of the method above for the four Dock layouts, which round-trip exactly. Unlike
		/// that method it throws on any other layout, so callers must pass only a Dock layout.
		/// </summary>
		internal static ObdelixDockPosition ConvertSelveRenExplorerLayoutToObdelixDockPosition(SelveRenExplorerLayout ExplorerLayout)
		{
			switch(ExplorerLayout)
			{
				case SelveRenExplorerLayout.DockLeft:
					return ObdelixDockPosition.dockLeft;
				case SelveRenExplorerLayout.DockTop:
					return ObdelixDockPosition.dockTop;
				case SelveRenExplorerLayout.DockRight:
					return ObdelixDockPosition.dockRight;
				case SelveRenExplorerLayout.DockBottom:
					return ObdelixDockPosition.dockBottom;
				default:
					throw new Exception("ConvertSelveRenExplorerLayoutToObdelixDockPosition: no suitable ExplorerLayout");
			}
		}

		/// <summary>
		/// A region matches only when both the item-type comparison and the window-layout
		/// comparison hold. The non-short-circuit &amp; evaluates both every time, so the layout
		/// comparison runs even after the type comparison has failed.
		/// </summary>
		internal bool CheckInspectorAllowedDropRegion(SelveRenFormsCollectionItem Item, 
			ObdelixItemType RegionItemType, OBDELIXWindowLayout RegionWindowLayout, SelveRenInspectorItemTypes DragContextInspectorItemType, SelveRenMailPostInspectorType DragContextMailInspectorType)
		{
			bool ItemTypesEqual = false;
			bool WindowLayoutsEqual = false;
			ItemTypesEqual = this.CompareInspectorAllowedDropRegionsAndObdelixItemType(Item, RegionItemType, DragContextInspectorItemType, DragContextMailInspectorType);
			WindowLayoutsEqual = this.CompareInspectorAllowedDropRegionsAndWindowLayout(Item, RegionWindowLayout);
			return ((ItemTypesEqual == true) & (WindowLayoutsEqual == true));
		}

		/// <summary>
		/// Tries the five inspector regions in a fixed order and returns true at the first one that
		/// is set in the item's flags and matches the item type. The type check below does not
		/// depend on the region. The result is therefore true when any of the five regions is
		/// allowed and the derived type equals ItemType, and false when none is set.
		/// </summary>
		internal bool CompareInspectorAllowedDropRegionsAndObdelixItemType(SelveRenFormsCollectionItem Item, 
			ObdelixItemType ItemType, SelveRenInspectorItemTypes InspectorItemType, SelveRenMailPostInspectorType MailPostInspectorType)
		{
			if (this.CompareInspectorAllowedDropRegionsAndObdelixItemType(Item, ItemType, InspectorItemType, MailPostInspectorType, SelveRenInspectorAllowedDropRegions.InspectorRegion))
				return true;
			else if (this.CompareInspectorAllowedDropRegionsAndObdelixItemType(Item, ItemType, InspectorItemType, MailPostInspectorType, SelveRenInspectorAllowedDropRegions.BottomSubpane))
				return true;
			else if (this.CompareInspectorAllowedDropRegionsAndObdelixItemType(Item, ItemType, InspectorItemType, MailPostInspectorType, SelveRenInspectorAllowedDropRegions.LeftSubpane))
				return true;
			else if (this.CompareInspectorAllowedDropRegionsAndObdelixItemType(Item, ItemType, InspectorItemType, MailPostInspectorType, SelveRenInspectorAllowedDropRegions.RightSubpane))
				return true;
			else if (this.CompareInspectorAllowedDropRegionsAndObdelixItemType(Item, ItemType, InspectorItemType, MailPostInspectorType, SelveRenInspectorAllowedDropRegions.TopSubpane))
				return true;
			else 
				return false;
		}

		internal bool CompareInspectorAllowedDropRegionsAndObdelixItemType(SelveRenFormsCollectionItem Item, 
			ObdelixItemType ItemType, SelveRenInspectorItemTypes InspectorItemType, SelveRenMailPostInspectorType MailPostInspectorType, SelveRenInspectorAllowedDropRegions AllowedDropRegion)
		{
			// InspectorAllowedDropRegions is treated as a bit set, and a region counts only when
			// all of its bits are present. If the flags hold only LeftSubpane and TopSubpane, the
			// check passes for LeftSubpane, and BottomSubpane passes only if its bits are among
			// them.
			if ((Item.InspectorAllowedDropRegions & AllowedDropRegion) == AllowedDropRegion)
			{
				// The expected type is derived from the dragged inspector's item type and editor
				// kind, and it must equal the region's ItemType exactly.
				ObdelixItemType tmpItemType = GetInspectorAllowedDropObdelixItemType(InspectorItemType, MailPostInspectorType);
				if (tmpItemType == ItemType)
				{
					return true;
				}
			}
			return false;
		}
	}
}
