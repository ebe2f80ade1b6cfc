/*
 * Gathers the toolkit's private window messages as public static WinAPIMessage fields, each built
 * from a fixed name string, so every part of the toolkit refers to the same object through one
 * field. All fields are created together, in the order written, when the class is first used.
 */
using ObroVik.Extensions;

namespace ObroVik.Extensions {
	/// <summary>
	/// Holds no instance state; the empty public constructor adds nothing, and all use goes through
	/// the static fields.
	/// </summary>
	internal class SubclassMessages {
		public SubclassMessages() {}
		/// <summary>
		/// What a window that handled one of these messages returns (msgResultValue), and what an
		/// unhandled message returns (msgNoneValue).
		/// </summary>
		public const int msgResultValue = 77;
		public const int msgNoneValue = 0;
		/// <summary>
		/// The fields are not readonly, so assigning one anywhere changes the message for every
		/// later user of that field. These four names put underscores between their words, unlike
		/// most of the others. Keep each string exactly as written when editing.
		/// </summary>
		public static WinAPIMessage msgObdelixDestroyEmbededWindow = new WinAPIMessage("WM_OBDELIX_DESTROY_EMBEDED_WINDOW");
		public static WinAPIMessage msgReadingPaneHideFromSbcls = new WinAPIMessage("WM_OBDELIX_READING_PANE_HIDE_FROM_SBCLS");
		public static WinAPIMessage msgReadingPaneShow = new WinAPIMessage("WM_OBDELIX_READING_PANE_SHOW");
		public static WinAPIMessage msgReadingPaneHide = new WinAPIMessage("WM_OBDELIX_READING_PANE_HIDE");

		/// <summary>
		/// Field names and their strings do not always agree: msgExists is built from WM_ADXEXIST,
		/// and msgHostVisibleChanging from WM_ADXHOSTVISIBLE. When tracing a message, search for
		/// the string as well as the field.
		/// </summary>
		public static WinAPIMessage msgDelProc = new WinAPIMessage("WM_ADXDELPROC");
		public static WinAPIMessage msgSetOldProc = new WinAPIMessage("WM_ADXSETOLDPROC");
		public static WinAPIMessage msgSetNewProc = new WinAPIMessage("WM_ADXSETNEWPROC");
		public static WinAPIMessage msgGetContainerForm = new WinAPIMessage("WM_ADXGETCONTAINERFORM");
		public static WinAPIMessage msgAddForm = new WinAPIMessage("WM_ADXADDFORM");
		public static WinAPIMessage msgDeleteForm = new WinAPIMessage("WM_ADXDELETEFORM");
		public static WinAPIMessage msgSetContainer = new WinAPIMessage("WM_ADXSETCONTAINER");
		public static WinAPIMessage msgGetAppWindowPos = new WinAPIMessage("WM_ADXGETAPPWINDOWPOS");
		public static WinAPIMessage msgGetRegionParam = new WinAPIMessage("WM_ADXGETREGIONPARAM");
		public static WinAPIMessage msgGetRegionSize = new WinAPIMessage("WM_ADXGETREGIONSIZE");
		public static WinAPIMessage msgSetRegionParam = new WinAPIMessage("WM_ADXSETREGIONPARAM");
		public static WinAPIMessage msgUpdateFormParam = new WinAPIMessage("WM_ADXUPDATEFORMPARAM");
		public static WinAPIMessage msgSetMainPos = new WinAPIMessage("WM_ADXSETMAINPOS");
		public static WinAPIMessage msgCloseAppWindow = new WinAPIMessage("WM_ADXCLOSEAPPWINDOW");
		public static WinAPIMessage msgSetLatestProc = new WinAPIMessage("WM_ADXSETLATESTPROC");
		public static WinAPIMessage msgExists = new WinAPIMessage("WM_ADXEXIST");
		public static WinAPIMessage msgExistsLayout = new WinAPIMessage("WM_ADXEXISTLAYOUT");
		public static WinAPIMessage msgExistServiceForm = new WinAPIMessage("WM_ADXEXISTSERVICEFORM");

		public static WinAPIMessage msgWMIGetControl = new WinAPIMessage("WM_ADXWMIGETCONTROL");
		public static WinAPIMessage msgWMIPosChange = new WinAPIMessage("WM_ADXWMIPOSCHANGE");
		public static WinAPIMessage msgWMISetPos = new WinAPIMessage("WM_ADXWMISETPOS");
		public static WinAPIMessage msgObdelixCommand = new WinAPIMessage("WM_ADXCOMMAND");
		public static WinAPIMessage msgObdelixManagerCommand = new WinAPIMessage("WM_ADXMANAGERCOMMAND");
		public static WinAPIMessage msgObdelixMouseLeave = new WinAPIMessage("WM_ADXMOUSELEAVE");
		/// <summary>
		/// This name, like the two built with numbers further down, lacks the OBDELIX part that its
		/// neighbours carry.
		/// </summary>
		public static WinAPIMessage msgMSOBroadcastChange = new WinAPIMessage("WM_MSO_BROADCASTCHANGE");
		public static WinAPIMessage msgSetActivate = new WinAPIMessage("WM_ADXSETACTIVATE");
		public static WinAPIMessage msgGetTypeSublass = new WinAPIMessage("WM_ADXGETTYPESUBCLASS");
		public static WinAPIMessage msgObdelixCloseButtonClick = new WinAPIMessage("WM_ADXCLOSEBUTTONCLICK");
		public static WinAPIMessage msgHideAllRegionForms = new WinAPIMessage("WM_ADXHIDEALLREGIONFORMS");
		public static WinAPIMessage msgGetPicture = new WinAPIMessage("WM_ADXGETPICTURE");
		
		public static WinAPIMessage msgSupportMinimize = new WinAPIMessage("WM_ADXSUPPORTMINIMIZE");
		public static WinAPIMessage msgContainerShowFloating = new WinAPIMessage("WM_ADXCONTAINERSHOWFLOATING");
		public static WinAPIMessage msgContainerHideFloating = new WinAPIMessage("WM_ADXCONTAINERHIDEFLOATING");
		public static WinAPIMessage msgShowFloating = new WinAPIMessage("WM_ADXSHOWFLOATING");
		public static WinAPIMessage msgHideFloating = new WinAPIMessage("WM_ADXHIDEFLOATING");
		public static WinAPIMessage msgSetFloatingPos = new WinAPIMessage("WM_ADXSETFLOATINGPOS");
		/// <summary>
		/// The field name is spelled differently from its string WM_ADXGETDRAGLAYOUTPARAMS, so code
		/// must refer to it by the field name exactly as written.
		/// </summary>
		public static WinAPIMessage msgGetDragLaoyoutParams = new WinAPIMessage("WM_ADXGETDRAGLAYOUTPARAMS");
		public static WinAPIMessage msgSetDragForm = new WinAPIMessage("WM_ADXSETDRAGFORM");
		public static WinAPIMessage msgSetDragItems = new WinAPIMessage("WM_ADXSETDRAGITEMS");
		public static WinAPIMessage msgGetFormDefaultSize = new WinAPIMessage("WM_ADXGETFORMDEFAULTSIZE");
		public static WinAPIMessage msgDragOverMinimized = new WinAPIMessage("WM_ADXDRAGOVERMINIMIZED");
		public static WinAPIMessage msgRedesignSupport = new WinAPIMessage("WM_ADXREDESIGNSUPPORT");
		public static WinAPIMessage msgUpdateClipRegion = new WinAPIMessage("WM_ADXUPDATECLIPREGION");

		public static WinAPIMessage msgCTPVisibleChanged = new WinAPIMessage("WM_ADXCTP_VISIBLECHANGED");
		public static WinAPIMessage msgMayBeWordViewWasChanged = new WinAPIMessage("WM_ADXMAYBEWORDVIEWWASCHANGED");
		public static WinAPIMessage msgStartTransaction = new WinAPIMessage("WM_ADXSTARTTRANSACTION");
		public static WinAPIMessage msgEndTransaction = new WinAPIMessage("WM_ADXENDTRANSACTION");
		/// <summary>
		/// Only these two fields use the two-argument constructor, each pairing its name with its
		/// own fixed number. Keep the name and the number together when changing either.
		/// </summary>
		public static WinAPIMessage msgNegotiateWindowPane = new WinAPIMessage("WM_NEGOTIATE_WINDOW_PANE", 33790);
		public static WinAPIMessage msgRemovingWndProc = new WinAPIMessage("WM_REMOVING_WNDPROC", 33789);
		public static WinAPIMessage msgSwapController = new WinAPIMessage("WM_ADXSWAPCONTROLLER");
		public static WinAPIMessage msgContainerRefresh = new WinAPIMessage("WM_ADXCONTAINERREFRESH");
		public static WinAPIMessage msgGetCaption = new WinAPIMessage("WM_ADXGETCAPTION");
		public static WinAPIMessage msgHostVisibleChanging = new WinAPIMessage("WM_ADXHOSTVISIBLE");
	}
}
