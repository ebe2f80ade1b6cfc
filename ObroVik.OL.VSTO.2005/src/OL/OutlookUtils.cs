/*
 * Wraps late-bound Outlook automation calls, made through reflection (InvokeMember) on plain
 * object references, so callers never bind to an Outlook interop type. Most helpers read one
 * property or call one method on an inspector, explorer, item, folder, namespace or application
 * object. They turn failures into a neutral value (null, empty string, false, 0 or -1) and often
 * log them; a few rethrow or let the exception propagate instead. Intermediate COM objects fetched
 * along the way are released with Marshal.ReleaseComObject in finally blocks, while any COM object
 * handed back to the caller is the caller's to release. Version-dependent paths read an
 * OBDELIXOutlookVersion argument or the static OutlookVersion field, and window handles come
 * either from IOLEWindow.GetWindow or, for older Word-based inspectors, from a window search keyed
 * by a temporary caption.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using WinAPI = ObroVik.Extensions.WindowsAPI;


namespace ObroVik.OL
{
	/// <summary>
	/// A class of static members only; the one piece of shared state is the static OutlookVersion
	/// field at the end.
	/// </summary>
	class OutlookUtils
	{
		/// <summary>
		/// Resolves the native window handle of an inspector, returning IntPtr.Zero when it can't.
		/// The IOLEWindow route is tried first and applies to any version. The window-search routes
		/// below apply only to Word mail inspectors on versions older than v2007, and only v2003
		/// and v2002 have a case, so other older versions fall through to zero. Visibility is used
		/// only by the v2003 search, to choose between a visible and a hidden matching window.
		/// </summary>
		public static IntPtr GetNewInspectorWindowHandle(object InspectorObj, 
			OBDELIXOutlookVersion version, bool Visibility)
		{
			// Written only by the v2003 search; every other path returns its own value or
			// IntPtr.Zero.
			IntPtr result = IntPtr.Zero;
			if (InspectorObj == null)
				return IntPtr.Zero;

			if (InspectorObj is WinAPI.IOLEWindow)
			{
                WinAPI.IOLEWindow iOLE = null;
                iOLE = InspectorObj as WinAPI.IOLEWindow;
				IntPtr d;

				// GetWindow gives the inspector's window directly, so no search is needed; the
				// value is returned as received, even if it is zero.
				iOLE.GetWindow(out d);
				return d;
			}

			else // InspectorObj is not instance of IOLEWindow
			{
				// IsWordMailInspector swallows errors and returns false, so an object without
				// IsWordMail skips the search and ends at IntPtr.Zero.
				if ((IsWordMailInspector(InspectorObj) == true) && (version < OBDELIXOutlookVersion.v2007))
				{
					WinAPI.FindWindowUtil fw = null;

					switch (version)
					{
                        // The caption of Word's active window is replaced by
                        // Globals.InspectorCaptionGuid so that the window search can pick out this
                        // inspector's window among others. The original caption is then put back
                        // before returning.
                        case OBDELIXOutlookVersion.v2003:
                            object WordEditor = null;
                            object activeWindow = null;
                            // Any exception in this block is swallowed by the empty catch, and the
                            // case breaks to return IntPtr.Zero. The caption restore below runs
                            // only when no earlier step throws.
                            try
                            {
                                // The word editor and the active window are COM objects fetched
                                // here and released in the finally block. This happens on the
                                // return path too, because finally runs before the return
                                // completes.
                                WordEditor = GetInspectorWordEditor(InspectorObj);
                                if (WordEditor != null)
                                {
                                    activeWindow = WordEditor.GetType().InvokeMember("ActiveWindow",
                                        System.Reflection.BindingFlags.GetProperty, null, WordEditor, new object[] { });
                                    if (activeWindow != null)
                                    {
                                        // The original caption is saved before it is overwritten
                                        // so it can be written back after the search.
                                        string s = Convert.ToString(activeWindow.GetType().InvokeMember("Caption",
                                            System.Reflection.BindingFlags.GetProperty, null, activeWindow, new object[] { }));

                                        activeWindow.GetType().InvokeMember("Caption",
                                            System.Reflection.BindingFlags.SetProperty,
                                            null, activeWindow, new object[] { Globals.InspectorCaptionGuid });

                                        // The search is given the temporary caption, so it has to
                                        // come after the SetProperty call above.
                                        fw = new WinAPI.FindWindowUtil(IntPtr.Zero, 0, "_WwB", Globals.InspectorCaptionGuid);

                                        // The first handle whose visibility equals Visibility
                                        // wins, and the value GetAppHandle gives for it becomes
                                        // the result. If none matches, result stays IntPtr.Zero,
                                        // and zero is returned after the caption is restored.
                                        foreach (Object item in fw.Handles)
                                        {
                                            IntPtr h = (IntPtr)item;
                                            if (WinAPI.IsWindowVisible(h) == Visibility)
                                            {
                                                result = WinAPI.GetAppHandle(h);
                                                break;
                                            }
                                        }

                                        // An empty original caption is not written back; the Word
                                        // document's Name is used in its place, so the window does
                                        // not keep the temporary caption.
                                        if (s == string.Empty)
                                        {
                                            string n = Convert.ToString(WordEditor.GetType().InvokeMember("Name",
                                                System.Reflection.BindingFlags.GetProperty, null, WordEditor, new object[] { }));
                                            s = n;
                                        }

                                        activeWindow.GetType().InvokeMember("Caption",
                                            System.Reflection.BindingFlags.SetProperty,
                                            null, activeWindow, new object[] { s });

                                        return result;
                                    }
                                }
                            }
                            catch
                            {
                            }
                            finally
                            {
                                // Both objects are released whether the search succeeded, found
                                // nothing or threw.
                                if (WordEditor != null) Marshal.ReleaseComObject(WordEditor);
                                if (activeWindow != null) Marshal.ReleaseComObject(activeWindow);
                            }
                            break;
                        // No caption change happens here. The handles found with the "_WwF" string
                        // and an empty caption are walked, and the first one whose app handle has
                        // non-empty window text is returned. Example: for handles A and B, where
                        // A's app window text is "" and B's is "Message", B's app handle is
                        // returned.
                        case OBDELIXOutlookVersion.v2002:

                            fw = new WinAPI.FindWindowUtil(IntPtr.Zero, 0, "_WwF", "");

                            foreach (Object item in fw.Handles)
                            {
                                IntPtr h = (IntPtr)item;
                                result = WinAPI.GetAppHandle(h);
                                string s = WinAPI.GetWindowText(result);
                                // When no handle has text, result ends up holding the last app
                                // handle checked, but the method still returns IntPtr.Zero after
                                // the break.
                                if (s.Length > 0)
                                {
                                    return result;
                                }
                            }

							break;

					}
				}
			}
			// Reached by non-Word-mail inspectors that are not IOLEWindow, by v2007 or later, by
			// older versions without a case, and by searches that fail or find nothing.
			return IntPtr.Zero;
		}
		/// <summary>
		/// Does the same IOLEWindow lookup as above without the Word fallback, so any object that
		/// isn't an IOLEWindow yields IntPtr.Zero. Entry and the IOLEWindow branch are logged.
		/// </summary>
		public static IntPtr GetNotWordInspectorWindowHandle(object InspectorObj)
		{
			Log.AddMessage("GetNotWordInspectorWindowHandle");
			if (InspectorObj == null)
				return IntPtr.Zero;

			if (InspectorObj is WinAPI.IOLEWindow)
			{
				Log.AddMessage("WindowsAPI.IOLEWindow");
                WinAPI.IOLEWindow iOLE = null;
                iOLE = InspectorObj as WinAPI.IOLEWindow;
				IntPtr d;

				iOLE.GetWindow(out d);
				return d;
			}
			return IntPtr.Zero;
		}
		/// <summary>
		/// Reports the reading pane position from the toggle states of a set of command bar
		/// controls. The path runs from CommandBars to FindControl(10, 31134), then to that
		/// control's CommandBar, then to FindControl(1, id) for ids 7221, 7222 and 7223 in that
		/// order. The first control whose State is -1 decides: 7221 gives Right, 7222 gives Bottom
		/// and 7223 gives Off. If no control reports -1, or any step yields null, Off is returned.
		/// </summary>
		public static SelveRenReadingPaneLayout ReadingPaneLayout_(object ExplorerObj)
		{
			try
			{
				object commandBars = null;
				object standardToolBar = null;
				object readingPaneToolbar = null;
				object rp_top = null;
				object rp_right = null;
				object rp_bottom = null;
				// All six references start null so the finally block releases exactly the objects
				// that were obtained. The early returns inside this try still pass through that
				// finally.
				try
				{	

					commandBars = ExplorerObj.GetType().InvokeMember("CommandBars",
						System.Reflection.BindingFlags.GetProperty, null, ExplorerObj, new object[] { });
				
					if (commandBars != null)
					{
						// Each later lookup is guarded by a null check on the previous object, so
						// a missing control ends the chain without an exception.
						standardToolBar = commandBars.GetType().InvokeMember("FindControl",
							System.Reflection.BindingFlags.InvokeMethod, null, commandBars, new object[] { 10, 31134 });
					}
							  
					if (standardToolBar != null)
					{
						readingPaneToolbar = standardToolBar.GetType().InvokeMember("CommandBar",
							System.Reflection.BindingFlags.GetProperty, null, standardToolBar, new object[] { });
					}	
	
					if (readingPaneToolbar != null)
					{
						int itemState = 0;


						rp_top = readingPaneToolbar.GetType().InvokeMember("FindControl",
							System.Reflection.BindingFlags.InvokeMethod, null, readingPaneToolbar, new object[] { 1, 7221 });
						if (rp_top != null)
						{
							// State comes back boxed and is converted to int before the comparison
							// with -1.
							itemState = Convert.ToInt32(rp_top.GetType().InvokeMember("State", 
								System.Reflection.BindingFlags.GetProperty, null, rp_top, new object[] { }));
	  
							if (itemState == -1)
							{
								return SelveRenReadingPaneLayout.Right;
							}
						} 					
		

						rp_right = readingPaneToolbar.GetType().InvokeMember("FindControl",
							System.Reflection.BindingFlags.InvokeMethod, null, readingPaneToolbar, new object[] { 1, 7222 });
						if (rp_right != null)
						{
							itemState = Convert.ToInt32(rp_right.GetType().InvokeMember("State", 
								System.Reflection.BindingFlags.GetProperty, null, rp_right, new object[] { }));
			  
							if (itemState == -1)
							{
								return SelveRenReadingPaneLayout.Bottom;
							}
						}	
		

						rp_bottom = readingPaneToolbar.GetType().InvokeMember("FindControl",
							System.Reflection.BindingFlags.InvokeMethod, null, readingPaneToolbar, new object[] { 1, 7223 });
						if (rp_bottom != null)
						{
							itemState = Convert.ToInt32(rp_bottom.GetType().InvokeMember("State", 
								System.Reflection.BindingFlags.GetProperty, null, rp_bottom, new object[] { }));
	   
							if (itemState == -1)
							{
								return SelveRenReadingPaneLayout.Off;
							}
						}
                    
					}	
				}
				finally
				{
					// Releases run in acquisition order, after whatever value the try block
					// returned has been computed.
					if (commandBars != null)
					{
						Marshal.ReleaseComObject(commandBars);
					}
					if (standardToolBar != null)
					{
						Marshal.ReleaseComObject(standardToolBar);
					}
					if (readingPaneToolbar != null)
					{
						Marshal.ReleaseComObject(readingPaneToolbar);
					}
					if (rp_top != null)
					{
						Marshal.ReleaseComObject(rp_top);
					}
					if (rp_right != null)
					{
						Marshal.ReleaseComObject(rp_right);
					}
					if (rp_bottom != null)
					{
						Marshal.ReleaseComObject(rp_bottom);
					}
				}
				// Reached when no control reported -1 or when the lookup chain stopped at a null
				// step.
				return SelveRenReadingPaneLayout.Off;
            }
            catch (Exception e)
            {
				// Failures, including a null ExplorerObj that fails on GetType, are logged and
				// rethrown. The inner finally has already released the COM objects by the time
				// this runs.
				Log.AddException(e.Message, "OutlookClass.Utils.ReadingPaneLayout");
                throw e;

            }
		}
		/// <summary>
		/// Uses the same command bar path as ReadingPaneLayout_. Only the State of the 7223 control
		/// decides the result: it returns true when that State is -1, and false otherwise or when
		/// any lookup step yields null.
		/// </summary>
		public static bool ReadingPaneOff(object ExplorerObj)
		{
			try
			{
				object commandBars = null;
				object standardToolBar = null;
				object readingPaneToolbar = null;
				object rp_top = null;
				object rp_right = null;
				object rp_bottom = null;
				// Uses the same release pattern as ReadingPaneLayout_: every object that was
				// obtained is released in the finally block, including on the early return.
				try
				{	

					commandBars = ExplorerObj.GetType().InvokeMember("CommandBars",
						System.Reflection.BindingFlags.GetProperty, null, ExplorerObj, new object[] { });
				
					if (commandBars != null)
					{
						standardToolBar = commandBars.GetType().InvokeMember("FindControl",
							System.Reflection.BindingFlags.InvokeMethod, null, commandBars, new object[] { 10, 31134 });
					}
							  
					if (standardToolBar != null)
					{
						readingPaneToolbar = standardToolBar.GetType().InvokeMember("CommandBar",
							System.Reflection.BindingFlags.GetProperty, null, standardToolBar, new object[] { });
					}	
	
					if (readingPaneToolbar != null)
					{
						int itemState = 0;


						rp_top = readingPaneToolbar.GetType().InvokeMember("FindControl",
							System.Reflection.BindingFlags.InvokeMethod, null, readingPaneToolbar, new object[] { 1, 7221 });
						if (rp_top != null)
						{
							itemState = Convert.ToInt32(rp_top.GetType().InvokeMember("State", 
								System.Reflection.BindingFlags.GetProperty, null, rp_top, new object[] { }));
						} 					
		

						rp_right = readingPaneToolbar.GetType().InvokeMember("FindControl",
							System.Reflection.BindingFlags.InvokeMethod, null, readingPaneToolbar, new object[] { 1, 7222 });
						if (rp_right != null)
						{
							itemState = Convert.ToInt32(rp_right.GetType().InvokeMember("State", 
								System.Reflection.BindingFlags.GetProperty, null, rp_right, new object[] { }));
						}	
		

						rp_bottom = readingPaneToolbar.GetType().InvokeMember("FindControl",
							System.Reflection.BindingFlags.InvokeMethod, null, readingPaneToolbar, new object[] { 1, 7223 });
						if (rp_bottom != null)
						{
							// itemState is assigned again for each control, so only this last read
							// reaches the test below.
							itemState = Convert.ToInt32(rp_bottom.GetType().InvokeMember("State", 
								System.Reflection.BindingFlags.GetProperty, null, rp_bottom, new object[] { }));
	   
							if (itemState == -1)
							{
								return true;

							}
						}
					}
				}
				finally
				{
					if (commandBars != null)
					{
						Marshal.ReleaseComObject(commandBars);
					}
					if (standardToolBar != null)
					{
						Marshal.ReleaseComObject(standardToolBar);
					}
					if (readingPaneToolbar != null)
					{
						Marshal.ReleaseComObject(readingPaneToolbar);
					}
					if (rp_top != null)
					{
						Marshal.ReleaseComObject(rp_top);
					}
					if (rp_right != null)
					{
						Marshal.ReleaseComObject(rp_right);
					}
					if (rp_bottom != null)
					{
						Marshal.ReleaseComObject(rp_bottom);
					}
				}
				// The false result also covers the case where the command bar chain could not be
				// followed.
				return false;
            }
            catch (Exception e)
            {
				// Logged and rethrown to the caller rather than mapped to a default.
				Log.AddException(e.Message, "OutlookClass.Utils.ReadingPaneOff");
                throw e;

            }
		}

		
		//Explorer
        public static bool IsExplorerPaneVisible(object ExplorerObj, SelveRenPane OLPane)
		{
			// Calls IsPaneVisible with the pane enum passed as its integer value. Unlike most
			// getters here, it logs failures and then rethrows them.
			try
			{
				return Convert.ToBoolean(ExplorerObj.GetType().InvokeMember("IsPaneVisible",
					System.Reflection.BindingFlags.InvokeMethod, null, ExplorerObj, new object[] { (int)OLPane }));
			}
			catch (Exception e)
			{
				Log.AddException(e.Message, "OutlookClass.Utils.IsExplorerPaneVisible");
				throw e;
			}
		}
		
		//Inspector
        public static object GetInspectorCurrentItem(object InspectorObj)
		{
			// Returns the inspector's CurrentItem, or null for a null inspector or a logged
			// failure. The item is a COM object the caller must release, as
			// GetInspectorMessageClass does.
			Log.AddMessage("GetInspectorCurrentItem");
			if (InspectorObj == null)
				return null;

			try
			{
				return InspectorObj.GetType().InvokeMember("CurrentItem",
					System.Reflection.BindingFlags.GetProperty, null, InspectorObj, new object[] { });
			}
			catch (Exception e)
			{
				Log.AddException(e.Message, "OutlookClass.Utils.GetInspectorCurrentItem");
				return null;
			}
		}
        /// <summary>
        /// Calls Item on the collection with the index as given; Outlook collections are 1-based.
        /// Any failure, such as an out-of-range index, is logged and gives null.
        /// </summary>
        public static object GetInspectorItem(object InspectorsObj, int index)
		{
			if (InspectorsObj == null)
                return null;

			try
			{
				return InspectorsObj.GetType().InvokeMember("Item",
					System.Reflection.BindingFlags.InvokeMethod, null, InspectorsObj, new object[] { index });
			}
			catch (Exception e)
			{
				Log.AddException(e.Message, "OutlookClass.Utils.GetInspectorItem");
				return null;
			}
		}
        /// <summary>
        /// Returns the caption as a string, or null (not empty) for a null inspector or a logged
        /// failure.
        /// </summary>
        public static string GetInspectorCaption(object InspectorObj)
		{
			if (InspectorObj == null)
				return null;

			try
			{
				return Convert.ToString(InspectorObj.GetType().InvokeMember("Caption",
					System.Reflection.BindingFlags.GetProperty, null, InspectorObj, new object[] { }));
			}
			catch (Exception e)
			{
				Log.AddException(e.Message, "OutlookClass.Utils.GetInspectorCaption");
				return null;
			}
		}
        /// <summary>
        /// Returns -1 for a null collection or a failed read, so a real count of 0 stays
        /// distinguishable.
        /// </summary>
        public static int GetInspectorsCount(object InspectorsObj)
		{
			if (InspectorsObj == null)
				return -1;

			try
			{
				return Convert.ToInt32(InspectorsObj.GetType().InvokeMember("Count",
					System.Reflection.BindingFlags.GetProperty, null, InspectorsObj, new object[] { }));
			}
			catch (Exception e)
			{
				Log.AddException(e.Message, "OutlookClass.Utils.GetInspectorsCount");
				return -1;
			}
		}
        /// <summary>
        /// Reads EditorType from the given object and returns true only when it equals 4. A null
        /// argument throws ArgumentNullException before the try, and a failed read is logged and
        /// gives false.
        /// </summary>
        public static bool IsWordPostInspector(object InspectorsObj)
		{
			if (InspectorsObj == null)
				throw new ArgumentNullException("InspectorsObj");
			try
			{
				int type = Convert.ToInt32(InspectorsObj.GetType().InvokeMember("EditorType",
					System.Reflection.BindingFlags.GetProperty, null, InspectorsObj, new object[] { }));
				return type == 4;
			}
			catch (Exception e)
			{
				Log.AddException(e.Message, "OutlookClass.Utils.IsWordPostInspector");
				return false;
			}
		}
        /// <summary>
        /// Returns the inspector's WordEditor object, or null. The empty finally changes nothing,
        /// so exceptions reach the outer catch, which logs them. The caller owns the returned
        /// object; GetNewInspectorWindowHandle releases it.
        /// </summary>
        public static object GetInspectorWordEditor(object InspectorObj)
		{
			if (InspectorObj == null)
				return null;

			try
			{
				object retObj = null;

				try
				{
					retObj = InspectorObj.GetType().InvokeMember("WordEditor",
						System.Reflection.BindingFlags.GetProperty, null, InspectorObj, new object[] { });
				}
				finally
				{
					
				}
				return retObj;
			}
			catch (Exception e)
			{
				Log.AddException(e.Message, "OutlookClass.Utils.GetInspectorWordEditor");
				return null;
			}
		}
        /// <summary>
        /// Follows the same pattern as GetInspectorWordEditor for the HTMLEditor property: null for
        /// a null inspector or a logged failure, and the caller owns the result.
        /// </summary>
        public static object GetInspectorHTMLEditor(object InspectorObj)
		{
			if (InspectorObj == null)
				return null;

			try
			{
				object retObj = null;

				try
				{
					retObj = InspectorObj.GetType().InvokeMember("HTMLEditor",
						System.Reflection.BindingFlags.GetProperty, null, InspectorObj, new object[] { });
				}
				finally
				{

				}
				return retObj;
			}
			catch (Exception e)
			{
				Log.AddException(e.Message, "OutlookClass.Utils.GetInspectorHTMLEditor");
				return null;
			}
		}
        /// <summary>
        /// Has no catch: a null argument throws ArgumentNullException, and a failed read propagates
        /// to the caller. ProtectionType is returned converted to int.
        /// </summary>
        public static int GetWordEditorProtectionType(object WordEditor)
		{
			if (WordEditor == null)
				throw new ArgumentNullException("WordEditor");

			return Convert.ToInt32(WordEditor.GetType().InvokeMember("ProtectionType",
				System.Reflection.BindingFlags.GetProperty, null, WordEditor, new object[] { }));
		}
        /// <summary>
        /// Follows the same unguarded pattern for designMode, returned as a string.
        /// </summary>
        public static string GetHTMLEditorDesignMode(object HTMLEditor)
		{
			if (HTMLEditor == null)
				throw new ArgumentNullException("HTMLEditor");

			return Convert.ToString(HTMLEditor.GetType().InvokeMember("designMode",
				System.Reflection.BindingFlags.GetProperty, null, HTMLEditor, new object[] { }));
		}
        /// <summary>
        /// Returns 0 for a null inspector or a logged failure, which is indistinguishable from an
        /// EditorType of 0.
        /// </summary>
        public static int GetInspectorEditorType(object InspectorObj)
		{
			if (InspectorObj == null)
				return 0;

			try
			{
				return Convert.ToInt32(InspectorObj.GetType().InvokeMember("EditorType",
					System.Reflection.BindingFlags.GetProperty, null, InspectorObj, new object[] { }));
			}
			catch (Exception e)
			{
				Log.AddException(e.Message, "OutlookClass.Utils.GetInspectorEditorType");
				return 0;
			}
		}
        /// <summary>
        /// Returns an empty string for a null item (logged as a warning) or for a failed read.
        /// Passing null as the argument array works like an empty array for a property get.
        /// </summary>
        public static string GetItemMessageClass(object ItemObj)
        {
            if (ItemObj == null)
            {
                Log.AddWarning("ItemObj is null");
                return string.Empty;
            }

            string MessageClass = string.Empty;

            try
            {
                MessageClass = Convert.ToString(ItemObj.GetType().InvokeMember("MessageClass",
                    System.Reflection.BindingFlags.GetProperty, null, ItemObj, null));
            }
            catch (Exception e)
            {
                Log.AddWarning("GetItemMessageClass error: " + e.Message);
                MessageClass = string.Empty;
            }
            return MessageClass;
        }
		
        /// <summary>
        /// Has no null guard: a null item throws inside the try and becomes an empty string, as
        /// does any other failure, without logging.
        /// </summary>
        public static string GetItemEntryID(object ItemObj)
        {
            string EntryID = string.Empty;

            try
            {
                EntryID = Convert.ToString(ItemObj.GetType().InvokeMember("EntryID",
                    System.Reflection.BindingFlags.GetProperty, null, ItemObj, null));
            }
            catch
            {
                EntryID = string.Empty;
            }
            return EntryID;
        }
		
        /// <summary>
        /// Follows the same silent pattern: a null item or any failure gives false.
        /// </summary>
        public static bool GetItemSent(object ItemObj)
        {
            bool sent = false;

            try
            {
                sent = Convert.ToBoolean(ItemObj.GetType().InvokeMember("Sent",
                    System.Reflection.BindingFlags.GetProperty, null, ItemObj, null));
            }
            catch
            {
                sent = false;
            }
            return sent;
        }
		
        /// <summary>
        /// Chains GetInspectorCurrentItem and GetItemMessageClass, then releases the item fetched
        /// here in finally. A null inspector or a missing item gives an empty string.
        /// </summary>
        public static string GetInspectorMessageClass(object InspectorObj)
        {
            string MessageClass = string.Empty;
            object itemObj = null;
            try
            {
                itemObj = GetInspectorCurrentItem(InspectorObj);
                if (itemObj != null)
                {
                    MessageClass = GetItemMessageClass(itemObj);
                }
            }
            catch
            {
                MessageClass = string.Empty;
            }
            finally
            {
                if (itemObj != null) Marshal.ReleaseComObject(itemObj);
            }

            return MessageClass;
        }

        /// <summary>
        /// A null inspector, or an object without IsWordMail, gives false instead of an exception;
        /// GetNewInspectorWindowHandle relies on this.
        /// </summary>
        public static bool IsWordMailInspector(object InspectorObj)
        {
            bool result = false;
            try
            {
                result = Convert.ToBoolean(InspectorObj.GetType().InvokeMember("IsWordMail",
                    System.Reflection.BindingFlags.GetProperty, null, InspectorObj, null));
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Builds a folder's path without leading backslashes. On v2003 or later it reads
        /// FolderPath. Otherwise it walks up the Parent chain, prepending a backslash and each
        /// folder's name. Failures are logged as warnings and keep whatever was built before the
        /// failure.
        /// </summary>
        public static string GetFullFolderName(object FolderObj)
        {
            if (FolderObj == null)
            {
                Log.AddWarning("GetFullFolderName: FolderObj is null");
                return string.Empty;
            }

            string fullName = string.Empty;

            // The branch depends on the static OutlookVersion field, so that field has to be set
            // before this is called.
            if (OutlookVersion >= OBDELIXOutlookVersion.v2003)
            {
                try
                {
                    fullName = Convert.ToString(FolderObj.GetType().InvokeMember("FolderPath",
                        System.Reflection.BindingFlags.GetProperty, null, FolderObj, null));
                }
                catch (Exception e)
                {
                    Log.AddWarning("GetFullFolderName.FolderPath Error: " + e.Message);
                }
            }
            else
            {
                try
                {
                    object outlookFolder = null;
                    object parentObj = null;
                    object currentObj = null;
                    IntPtr pUnk = IntPtr.Zero;
                    // The interface identifier queried on the folder and on each parent; a
                    // successful QueryInterface is what keeps the walk going.
                    Guid IID_IMAPIFolder = new Guid("00063006-0000-0000-C000-000000000046");
                    // GetIUnknownForObject adds a reference, which Marshal.Release balances after
                    // the QueryInterface call.
                    IntPtr unknown = Marshal.GetIUnknownForObject(FolderObj);
                    if (unknown == IntPtr.Zero)
                        return string.Empty;

                    try
                    {
                        currentObj = currentObj = Marshal.GetObjectForIUnknown(unknown);
                        outlookFolder = currentObj;
                        // A successful QueryInterface leaves an extra reference in pUnk, released
                        // at the top of the loop. A failed one leaves pUnk zero, so the loop does
                        // not run and the name stays empty.
                        Marshal.QueryInterface(unknown, ref IID_IMAPIFolder, out pUnk);
                        Marshal.Release(unknown);
                        while (pUnk != IntPtr.Zero)
                        {
                            // pUnk is cleared at once, so another pass happens only if the
                            // QueryInterface on a parent sets it again. An empty name leaves it
                            // zero and ends the walk.
                            Marshal.Release(pUnk);
                            pUnk = IntPtr.Zero;

                            string name = Convert.ToString(currentObj.GetType().InvokeMember("Name",
                                System.Reflection.BindingFlags.GetProperty, null, currentObj, null));
                            string enrtyID = Convert.ToString(currentObj.GetType().InvokeMember("EntryID",
                                System.Reflection.BindingFlags.GetProperty, null, currentObj, null));
                            if (!string.IsNullOrEmpty(name))
                            {
                                // Names are prepended, so the topmost folder comes first. Example:
                                // for Inbox whose parent is Mailbox, when the walk stops there,
                                // the passes give "\Inbox" and then "\Mailbox\Inbox", which is
                                // later trimmed to "Mailbox\Inbox".
                                fullName = "\\" + name + fullName;
                                try
                                {
                                    try
                                    {
                                        parentObj = currentObj.GetType().InvokeMember("Parent",
                                            System.Reflection.BindingFlags.GetProperty, null, currentObj, null);
                                    }
                                    catch
                                    {
                                        parentObj = null;
                                    }
                                }
                                finally
                                {
                                    // The folder just named is released before moving on; its
                                    // parent, if any, becomes the next currentObj.
                                    Marshal.ReleaseComObject(currentObj);
                                    currentObj = null;
                                }
                                if (parentObj != null)
                                {
                                    // The parent is queried for the same interface; the resulting
                                    // pUnk decides whether the next pass runs.
                                    unknown = Marshal.GetIUnknownForObject(parentObj);
                                    Marshal.QueryInterface(unknown, ref IID_IMAPIFolder, out pUnk);
                                    Marshal.Release(unknown);
                                    currentObj = parentObj;
                                }
                                if (currentObj != null)
                                {
                                    string enryntId2 = Convert.ToString(currentObj.GetType().InvokeMember("EntryID",
                                        System.Reflection.BindingFlags.GetProperty, null, currentObj, null));
                                    // When the parent reports the same EntryID as the folder just
                                    // named, pUnk is cleared so the walk stops instead of naming
                                    // the same folder again.
                                    if (Globals.CompareOBDELIXStrings(enrtyID, enryntId2))
                                    {
                                        pUnk = IntPtr.Zero;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Releases the last object the walk reached, normally the last parent
                        // obtained.
                        if (currentObj != null) Marshal.ReleaseComObject(currentObj);
                    }
                }
                catch (Exception e)
                {
                    Log.AddWarning("GetFullFolderName error: " + e.Message);
                }
            }

            // Strips every leading backslash. Example: "\\Mailbox\Inbox" from FolderPath becomes
            // "Mailbox\Inbox", and an empty string is left as is.
            while (fullName != string.Empty && fullName[0] == '\\')
            {
                fullName = fullName.Remove(0, 1);
            }
            return fullName;
        }

        /// <summary>
        /// Returns the folder's EntryID as a string; empty for a null folder or a failure, and
        /// failures are logged as warnings.
        /// </summary>
        internal static string GetFolderEntryID(object FolderObj)
        {
            try
            {
                if (FolderObj != null)
                    return Convert.ToString(FolderObj.GetType().InvokeMember("EntryID",
                        System.Reflection.BindingFlags.GetProperty, null, FolderObj, new object[] { }));
                return string.Empty;
            }
            catch (Exception e)
            {
                Log.AddWarning("GetFolderEntryID error: " + e.Message);
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns true when the folder yields a non-empty EntryID. A null folder, an empty ID or a
        /// failed read counts as not openable and logs a warning.
        /// </summary>
        internal static bool CheckPossibilityOpenFolder(object FolderObj)
        {
            string enrtyID = string.Empty;

            try
            {
                if (FolderObj != null)
                {
                    enrtyID = Convert.ToString(FolderObj.GetType().InvokeMember("EntryID",
                        System.Reflection.BindingFlags.GetProperty, null, FolderObj, new object[] { }));
                }
            }
            catch (Exception e)
            {
                enrtyID = string.Empty;
                Log.AddWarning("CheckPossibilityOpenFolder: " + e.Message);
            }
            if (enrtyID == string.Empty)
            {
                Log.AddWarning("It is not possible open the folder.");
            }
            return enrtyID != string.Empty;
        }
        /// <summary>
        /// Returns DefaultItemType as int; 0 for a null folder or any failure, without logging.
        /// </summary>
        internal static int GetDefaultItemType(object FolderObj)
        {
            try
            {
                if (FolderObj != null)
                    return Convert.ToInt32(FolderObj.GetType().InvokeMember("DefaultItemType",
                        System.Reflection.BindingFlags.GetProperty, null, FolderObj, new object[] { }));
                return 0;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Returns DefaultMessageClass; an empty string for a null folder or any failure.
        /// </summary>
        internal static string GetFolderMessageClass(object FolderObj)
        {
            try
            {
                if (FolderObj != null)
                    return Convert.ToString(FolderObj.GetType().InvokeMember("DefaultMessageClass",
                        System.Reflection.BindingFlags.GetProperty, null, FolderObj, new object[] { }));
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Passes the DefaultItemType result, 0 on failure, to
        /// Globals.ConvertItemTypeToOlExplorerItemType.
        /// </summary>
        internal static SelveRenExplorerItemTypes GetExplorerItemType(object FolderObj)
        {
            int itemType = 0;
            itemType = GetDefaultItemType(FolderObj);
            return Globals.ConvertItemTypeToOlExplorerItemType(itemType);
        }
        /// <summary>
        /// Returns WebViewURL; an empty string for a null folder or any failure.
        /// </summary>
        internal static string GetWebViewURL(object FolderObj)
        {
            try
            {
                if (FolderObj != null)
                    return Convert.ToString(FolderObj.GetType().InvokeMember("WebViewURL",
                        System.Reflection.BindingFlags.GetProperty, null, FolderObj, new object[] { }));
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns WebViewOn; false for a null folder or any failure.
        /// </summary>
        internal static bool GetWebViewOn(object FolderObj)
        {
            try
            {
                if (FolderObj != null)
                    return Convert.ToBoolean(FolderObj.GetType().InvokeMember("WebViewOn",
                        System.Reflection.BindingFlags.GetProperty, null, FolderObj, new object[] { }));
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fills all five outputs from the folder in one call. Each getter catches its own errors,
        /// so failures mostly show up as their defaults. With a null folder nothing is written and
        /// the caller's values stay as they were; FolderObj itself is never reassigned.
        /// </summary>
        internal static void GetFolderInfo(ref object FolderObj, ref string FullFolderName, ref int DefaultItemType, ref string WebViewURL, ref bool WebViewOn, ref string EntryID)
        {
            if (FolderObj != null)
            {
                try
                {
                    FullFolderName = OutlookUtils.GetFullFolderName(FolderObj);
                    DefaultItemType = OutlookUtils.GetDefaultItemType(FolderObj);
                    WebViewURL = OutlookUtils.GetWebViewURL(FolderObj);
                    WebViewOn = OutlookUtils.GetWebViewOn(FolderObj);
                    EntryID = OutlookUtils.GetFolderEntryID(FolderObj);
                }
                catch
                {
                    FullFolderName = string.Empty;
                    DefaultItemType = 0;
                    WebViewURL = string.Empty;
                    WebViewOn = false;
                    EntryID = string.Empty;
                }
            }

        }

        /// <summary>
        /// Returns the folder's Parent only when that parent's Class equals olFolder. A parent of
        /// any other class is released and null is returned, so callers walking up the tree get
        /// null once the parent is no longer a folder. A returned parent is the caller's to
        /// release; a null folder or a failed read gives null.
        /// </summary>
        internal static object GetParentFolder(object FolderObj)
        {
            if (FolderObj == null)
                return null;

            try
            {
                object parentObj = null;
                try
                {
                    parentObj = FolderObj.GetType().InvokeMember("Parent",
                        System.Reflection.BindingFlags.GetProperty, null, FolderObj, new object[] { });
                }
                catch
                {
                    parentObj = null;
                }

                if (parentObj != null)
                {
                    int folderClass = Convert.ToInt32(parentObj.GetType().InvokeMember("Class",
                        System.Reflection.BindingFlags.GetProperty, null, parentObj, new object[] { }));
                    if (folderClass != (int)SelveRenObjectClass.olFolder)
                    {
                        Marshal.ReleaseComObject(parentObj);
                        return null;
                    }
                }

                return parentObj;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the folder's Name; an empty string for a null folder or any failure.
        /// </summary>
        internal static string GetFolderName(object FolderObj)
        {
            try
            {
                if (FolderObj != null)
                    return Convert.ToString(FolderObj.GetType().InvokeMember("Name",
                        System.Reflection.BindingFlags.GetProperty, null, FolderObj, new object[] { }));
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns true only when both folders have non-empty EntryIDs that
        /// Globals.CompareOBDELIXStrings reports as equal. Null folders, empty IDs or failed reads
        /// give false, and the second ID is not read when the first is empty.
        /// </summary>
        internal static bool CompareFolders(object FolderObj1, object FolderObj2)
        {
            string entryID1 = string.Empty;
            string entryID2 = string.Empty;

            if ((FolderObj1 == null) || (FolderObj2 == null))
                return false;

            try
            {
                entryID1 = Convert.ToString(FolderObj1.GetType().InvokeMember("EntryID",
                    System.Reflection.BindingFlags.GetProperty, null, FolderObj1, new object[] { }));

                if (entryID1 == string.Empty)
                    return false;

                entryID2 = Convert.ToString(FolderObj2.GetType().InvokeMember("EntryID",
                    System.Reflection.BindingFlags.GetProperty, null, FolderObj2, new object[] { }));

                if (entryID2 == string.Empty)
                    return false;

            }
            catch
            {
                return false;
            }
            return Globals.CompareOBDELIXStrings(entryID1, entryID2);
        }

        /// <summary>
        /// Makes the same comparison against a stored EntryID string; an empty string gives false
        /// without reading the folder.
        /// </summary>
        internal static bool CompareFolders(object FolderObj, string FolderEntryID)
        {
            if ((FolderObj == null) || (FolderEntryID.Length == 0))
                return false;

            string entryID1 = string.Empty;
            string entryID2 = FolderEntryID;


            try
            {
                entryID1 = Convert.ToString(FolderObj.GetType().InvokeMember("EntryID",
                    System.Reflection.BindingFlags.GetProperty, null, FolderObj, new object[] { }));

                if (entryID1 == string.Empty)
                    return false;
            }
            catch
            {
                return false;
            }
            return Globals.CompareOBDELIXStrings(entryID1, entryID2);
        }

        /// <summary>
        /// Writes WebViewURL and then WebViewOn, and reads both back. If the URL read back differs
        /// from the one requested (per CompareOBDELIXStrings), both old values are written back and
        /// a warning names the folder. Only the URL decides this. Example: requesting "x" and
        /// reading back "" restores the previous URL and flag.
        /// </summary>
        internal static void SetWebView(object FolderObj, string WebViewURL, bool WebViewOn)
        {
            string oldWebViewURL;
            bool oldWebViewOn;
            string newWebViewURL;
            bool newWebViewOn;
            string folderName;
            string fullName;

            try
            {
                if (FolderObj != null)
                {
                    oldWebViewURL = GetWebViewURL(FolderObj);
                    oldWebViewOn = GetWebViewOn(FolderObj);
                    FolderObj.GetType().InvokeMember("WebViewURL",
                        System.Reflection.BindingFlags.SetProperty, null, FolderObj, new object[] { WebViewURL });
                    FolderObj.GetType().InvokeMember("WebViewOn",
                        System.Reflection.BindingFlags.SetProperty, null, FolderObj, new object[] { WebViewOn });
                    newWebViewURL = GetWebViewURL(FolderObj);
                    newWebViewOn = GetWebViewOn(FolderObj);
                    if (!Globals.CompareOBDELIXStrings(WebViewURL, newWebViewURL))
                    {
                        FolderObj.GetType().InvokeMember("WebViewURL",
                            System.Reflection.BindingFlags.SetProperty, null, FolderObj, new object[] { oldWebViewURL });
                        FolderObj.GetType().InvokeMember("WebViewOn",
                            System.Reflection.BindingFlags.SetProperty, null, FolderObj, new object[] { oldWebViewOn });
                        folderName = GetFolderName(FolderObj);
                        Log.AddWarning("Impossible to set the WebViewURL property for the '" + folderName + "' folder.");
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged with the folder's full path; a null folder never gets
                // here, because that case does nothing.
                fullName = GetFullFolderName(FolderObj);
                Log.AddWarning("Impossible to set the web view for the '" + fullName + "' folder: " + e.Message);
            }
        }

        /// <summary>
        /// Calls ActiveExplorer as a method and returns the explorer for the caller to release. A
        /// null app or a failure gives null, and the failure is reported through
        /// ExceptionManager.ProcessError.
        /// </summary>
        internal static object GetActiveExplorer(object OutlookAppObj)
        {
            try
            {
                if (OutlookAppObj != null)
                {
                    return OutlookAppObj.GetType().InvokeMember("ActiveExplorer",
                        System.Reflection.BindingFlags.InvokeMethod, null, OutlookAppObj, new object[] { });
                }
                return null;
            }
            catch (Exception e)
            {
                ObroVik.Extensions.ExceptionManager.ProcessError(e, null, "GetActiveExplorer");
                return null;
            }
        }
        /// <summary>
        /// Fetches the active explorer, calls Activate on it and releases it in finally. A null app
        /// does nothing, and errors go to ProcessError.
        /// </summary>
        internal static void ActiveExplorerActivate(object OutlookAppObj)
        {
            try
            {
                if (OutlookAppObj != null)
                {
                    object activeExplorer = OutlookUtils.GetActiveExplorer(OutlookAppObj);
                    try
                    {
                        if (activeExplorer != null)
                        {
                            Log.AddMessage("ActiveExplorerActivate");
                            activeExplorer.GetType().InvokeMember("Activate",
                                System.Reflection.BindingFlags.InvokeMethod, null, activeExplorer, new object[] { });
                        }
                    }
                    finally
                    {
                        if (activeExplorer != null)
                        {
                            Marshal.ReleaseComObject(activeExplorer);
                            activeExplorer = null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ObroVik.Extensions.ExceptionManager.ProcessError(e, null, "ActiveExplorerActivate");
            }
        }
        /// <summary>
        /// Follows the same pattern as GetActiveExplorer for ActiveInspector; the caller owns the
        /// inspector returned.
        /// </summary>
        internal static object GetActiveInspector(object OutlookAppObj)
        {
            try
            {
                if (OutlookAppObj != null)
                {
                    return OutlookAppObj.GetType().InvokeMember("ActiveInspector",
                        System.Reflection.BindingFlags.InvokeMethod, null, OutlookAppObj, new object[] { });
                }
                return null;
            }
            catch (Exception e)
            {
                ObroVik.Extensions.ExceptionManager.ProcessError(e, null, "GetActiveInspector");
                return null;
            }

        }
        /// <summary>
        /// Finds the explorer whose window handle, cast to int, equals the given handle. Explorers
        /// are read by index from 1 to Count. Each non-matching one is released at once, and the
        /// match is returned unreleased for the caller to own. A failure on any item releases that
        /// item and abandons the search with null. No match or a null app also gives null, and the
        /// collection is released in every case.
        /// </summary>
        internal static object GetExplorerByHandle(object OutlookAppObj, int ExploereWindowHandle)
        {
            try
            {
                object explorers = null;
                try
                {
                    explorers = OutlookAppObj.GetType().InvokeMember("Explorers",
                        System.Reflection.BindingFlags.GetProperty, null, OutlookAppObj, new object[] { });
                    if (explorers != null)
                    {
                        int n = 0;
                        n = Convert.ToInt32(explorers.GetType().InvokeMember("Count",
                            System.Reflection.BindingFlags.GetProperty, null, explorers, new object[] { }));
                        for (int i = 1; i <= n; i++)
                        {
                            object expl = null;
                            try
                            {
                                expl = explorers.GetType().InvokeMember("Item",
                                    System.Reflection.BindingFlags.GetProperty, null, explorers, new object[] { i });
                                if (expl != null)
                                {
                                    // Both handles are compared as int, so the caller passes the
                                    // handle already converted to int.
                                    int currentExploereWindowHandle = (int)WinAPI.GetExplorerWindowHandle(expl);
                                    if (currentExploereWindowHandle == ExploereWindowHandle)
                                    {
                                        return expl;
                                    }
                                    Marshal.ReleaseComObject(expl);
                                    expl = null;
                                }
                            }
                            catch
                            {
                                if (expl != null)
                                {
                                    Marshal.ReleaseComObject(expl);
                                    expl = null;
                                }
                                return null;
                            }
                        }
                    }
                }
                finally
                {
                    if (explorers != null)
                    {
                        Marshal.ReleaseComObject(explorers);
                    }
                }
            }
            catch (Exception e)
            {
                ObroVik.Extensions.ExceptionManager.ProcessError(e, null, "ExplorersByHandle");
            }
            return null;
        }
        /// <summary>
        /// Returns the Explorers collection for the caller to release; null for a null app or a
        /// failure reported to ProcessError.
        /// </summary>
        internal static object GetExplorers(object OutlookAppObj)
        {
            try
            {
                if (OutlookAppObj != null)
                {
                    return OutlookAppObj.GetType().InvokeMember("Explorers",
                        System.Reflection.BindingFlags.GetProperty, null, OutlookAppObj, new object[] { });
                }
            }
            catch (Exception e)
            {
                ObroVik.Extensions.ExceptionManager.ProcessError(e, null, "GetExplorersObj");
            }
            return null;
        }

        /// <summary>
        /// Returns 0 when the app is null, -1 when reading fails, and otherwise Explorers.Count.
        /// The collection is released through Globals.ReleaseComObject.
        /// </summary>
        internal static int ExplorersCount(object OutlookAppObj)
        {
            int n = 0;
            try
            {
                object explorers = null;
                try
                {
                    if (OutlookAppObj != null)
                    {
                        explorers = OutlookAppObj.GetType().InvokeMember("Explorers",
                            System.Reflection.BindingFlags.GetProperty, null, OutlookAppObj, new object[] { });
                        if (explorers != null)
                        {
                            n = Convert.ToInt32(explorers.GetType().InvokeMember("Count",
                                System.Reflection.BindingFlags.GetProperty, null, explorers, new object[] { }));
                        }
                    }
                }
                finally
                {
                    if (explorers != null)
                    {
                        Globals.ReleaseComObject(explorers);
                        explorers = null;
                    }
                }
            }
            catch (Exception e)
            {
                n = -1;
                ObroVik.Extensions.ExceptionManager.ProcessError(e, null, "ExplorersCount");
            }
            return n;
        }
        /// <summary>
        /// Follows the same pattern for the Inspectors collection: 0 for a null app, -1 on failure,
        /// otherwise its Count.
        /// </summary>
        internal static int InspectorsCount(object OutlookAppObj)
        {
            int n = 0;
            try
            {
                object inspectors = null;
                try
                {
                    if (OutlookAppObj != null)
                    {
                        inspectors = OutlookAppObj.GetType().InvokeMember("Inspectors",
                            System.Reflection.BindingFlags.GetProperty, null, OutlookAppObj, new object[] { });
                        if (inspectors != null)
                        {
                            n = Convert.ToInt32(inspectors.GetType().InvokeMember("Count",
                                System.Reflection.BindingFlags.GetProperty, null, inspectors, new object[] { }));
                        }
                    }
                }
                finally
                {
                    if (inspectors != null)
                    {
                        Globals.ReleaseComObject(inspectors);
                        inspectors = null;
                    }
                }
            }
            catch (Exception e)
            {
                n = -1;
                ObroVik.Extensions.ExceptionManager.ProcessError(e, null, "InspectorsCount");
            }
            return n;
        }
        /// <summary>
        /// GetExchangeConnectionMode casts the namespace's ExchangeConnectionMode result straight
        /// into this enum, so these values have to match the integers Outlook returns. A number
        /// with no member still casts and prints as a number. olOnline and olOffline also serve the
        /// v2002 mapping, and olUnknown is the starting value.
        /// </summary>
        [Flags]
        internal enum SelveRenExchangeConnectionMode
        {
            olUnknown = 10000,
            olNoExchange = 0,
            olOffline = 100,
            olCachedOffline = 200,
            olDisconnected = 300,
            olCachedDisconnected = 400,
            olCachedConnectedHeaders = 500,
            olCachedConnectedDrizzle = 600,
            olCachedConnectedFull = 700,
            olOnline = 800
        }
        /// <summary>
        /// Reads the Exchange connection mode through the MAPI namespace. On v2002 the Offline
        /// result maps to olOffline or olOnline; on v2003 or later ExchangeConnectionMode is cast
        /// to the enum; any other version keeps olUnknown. On failure a warning is logged and the
        /// value held so far is returned.
        /// </summary>
        internal static SelveRenExchangeConnectionMode GetExchangeConnectionMode(object OutlookAppObj, OBDELIXOutlookVersion OutlookVersion)
        {
            Log.AddMessage("GetExchangeConnectionMode");
            OutlookUtils.SelveRenExchangeConnectionMode currentConnectedMode = OutlookUtils.SelveRenExchangeConnectionMode.olUnknown;
            object nameSpace = null;
            try
            {
                // The indent is removed in finally, so log nesting stays balanced on the failure
                // path too.
                Log.AddIndent();
                nameSpace = OutlookAppObj.GetType().InvokeMember("GetNamespace",
                    System.Reflection.BindingFlags.GetProperty, null, OutlookAppObj, new object[] { "MAPI" });
                if (nameSpace != null)
                {
                    if (OutlookVersion == OBDELIXOutlookVersion.v2002)
                    {
                        bool outlookOffline = Convert.ToBoolean(nameSpace.GetType().InvokeMember("Offline",
                            System.Reflection.BindingFlags.InvokeMethod, null, nameSpace, new object[] { }));
                        if (outlookOffline)
                        {
                            currentConnectedMode = OutlookUtils.SelveRenExchangeConnectionMode.olOffline;
                        }
                        else
                        {
                            currentConnectedMode = OutlookUtils.SelveRenExchangeConnectionMode.olOnline;
                        }
                    }
                    if (OutlookVersion >= OBDELIXOutlookVersion.v2003)
                    {
                        // The boxed result is unboxed straight into the enum, which needs the
                        // returned value to be a boxed int.
                        currentConnectedMode = (OutlookUtils.SelveRenExchangeConnectionMode)nameSpace.GetType().InvokeMember("ExchangeConnectionMode",
                            System.Reflection.BindingFlags.InvokeMethod, null, nameSpace, new object[] { });
                    }
                }
                Log.AddMessage("ExchangeConnectionMode = " + currentConnectedMode.ToString());
            }
            catch (Exception e)
            {
                Log.AddWarning(e.Message);
                return currentConnectedMode;
            }
            finally
            {
                Log.RemoveIndent();
                // The namespace is released after the mode has been read, on success and on
                // failure.
                if (nameSpace != null)
                {
                    Marshal.ReleaseComObject(nameSpace);
                    nameSpace = null;
                }
            }
            return currentConnectedMode;
        }
        /// <summary>
        /// Gets the MAPI namespace, calls GetDefaultFolder with the enum value and returns that
        /// folder for the caller to release. The namespace is released in every case, and any
        /// failure, including a null app, gives null.
        /// </summary>
        internal static object GetDefaultFolder(object OutlookAppObj, SelveRenDefaultFolders DefaultFolder)
        {
            object ret = null;
            try
            {
                object nameSpace = null;
                try
                {
                    nameSpace = OutlookAppObj.GetType().InvokeMember("GetNamespace",
                        BindingFlags.GetProperty, null, OutlookAppObj, new object[] { "MAPI" });
                    if (nameSpace == null)
                        return null;

                    ret = nameSpace.GetType().InvokeMember("GetDefaultFolder",
                        BindingFlags.InvokeMethod, null, nameSpace, new object[] { DefaultFolder });
                    return ret;
                }
                catch
                {
                    return null;
                }
                finally
                {
                    if (nameSpace != null)
                    {
                        Marshal.ReleaseComObject(nameSpace);
                        nameSpace = null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Works recursively. It returns true when the folder's EntryID matches the root's;
        /// otherwise it climbs to the parent through GetParentFolder and asks again. The walk ends
        /// with false at a null parent (caught by the first guard), on a read failure, or when the
        /// folder's name equals the root's non-empty name without the EntryIDs matching. Example:
        /// for root Outbox and folder Outbox\Sub, the IDs and names differ, so the parent Outbox is
        /// checked, and its ID matches.
        /// </summary>
        internal static bool IsUnderFolder(object RootFolderObj, object FolderObj)
        {
            if ((RootFolderObj == null) || (FolderObj == null))
            {
                return false;
            }
            string linkedEntryID = string.Empty;
            string RootEntryID = string.Empty;
            string folderName = string.Empty;
            string RootFolderName = string.Empty;
            try
            {
                linkedEntryID = Convert.ToString(FolderObj.GetType().InvokeMember("EntryID",
                    System.Reflection.BindingFlags.GetProperty, null, FolderObj, new object[] { }));
                RootEntryID = Convert.ToString(RootFolderObj.GetType().InvokeMember("EntryID",
                    System.Reflection.BindingFlags.GetProperty, null, RootFolderObj, new object[] { }));

                folderName = Convert.ToString(FolderObj.GetType().InvokeMember("Name",
                        System.Reflection.BindingFlags.GetProperty, null, FolderObj, null));
                RootFolderName = Convert.ToString(RootFolderObj.GetType().InvokeMember("Name",
                    System.Reflection.BindingFlags.GetProperty, null, RootFolderObj, null));
            }
            catch
            {
                return false;
            }

            // An empty folder EntryID never counts as a match, even if the root's is empty too.
            if ((linkedEntryID != string.Empty) && (Globals.CompareOBDELIXStrings(linkedEntryID, RootEntryID) == true))
            {
                return true;
            }

            object parentFolderObj = null;
            try
            {
                try
                {
                    parentFolderObj = OutlookUtils.GetParentFolder(FolderObj);
                }
                catch
                {
                    return false;
                }

                // This test comes after the parent is fetched, so the finally block still releases
                // that parent when it returns false.
                if ((RootFolderName != string.Empty) && (RootFolderName == folderName))
                    return false;

                return IsUnderFolder(RootFolderObj, parentFolderObj);
            }
            finally
            {
                // Each level releases the parent it fetched once the deeper call returns; the two
                // folders passed in are never released here.
                if (parentFolderObj != null)
                {
                    Marshal.ReleaseComObject(parentFolderObj);
                    parentFolderObj = null;
                }
            }
        }
        /// <summary>
        /// Returns IsUnderFolder(outbox, folder) when all three arguments are non-null, otherwise
        /// false; entry is logged.
        /// </summary>
        internal static bool IsUnderOutbox(object OutlookAppObj, object FolderObj, object OutboxFolderObj)
        {
            Log.AddMessage("IsUnderOutbox");
            if ((FolderObj != null) && (OutlookAppObj != null) && (OutboxFolderObj != null))
            {
                return OutlookUtils.IsUnderFolder(OutboxFolderObj, FolderObj);
            }
            return false;
        }
        /// <summary>
        /// Applies the same check against the given public folders object.
        /// </summary>
        internal static bool IsUnderPublicFolders(object OutlookAppObj, object FolderObj, object PublicFolderObj)
        {
            Log.AddMessage("IsUnderPublicFolders");
            if ((FolderObj != null) && (OutlookAppObj != null) && (PublicFolderObj != null))
            {
                return OutlookUtils.IsUnderFolder(PublicFolderObj, FolderObj);
            }
            return false;
        }
        /// <summary>
        /// Returns the default Inbox through GetDefaultFolder; null for a null app, and the caller
        /// owns the result.
        /// </summary>
        internal static object GetInboxFolder(object OutlookAppObj)
        {
            if (OutlookAppObj ==null)
                return null;

            try
            {
                return GetDefaultFolder(OutlookAppObj, SelveRenDefaultFolders.olFolderInbox);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the default Outbox in the same way.
        /// </summary>
        internal static object GetOutboxFolder(object OutlookAppObj)
        {
            if (OutlookAppObj == null)
                return null;

            try
            {
                return GetDefaultFolder(OutlookAppObj, SelveRenDefaultFolders.olFolderOutbox);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the all-public-folders default folder in the same way.
        /// </summary>
        internal static object GetPublicFoldersAllPublicFolders(object OutlookAppObj)
        {
            if (OutlookAppObj == null)
                return null;

            try
            {
                return GetDefaultFolder(OutlookAppObj, SelveRenDefaultFolders.olPublicFoldersAllPublicFolders);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the parent of the all-public-folders default folder, which GetParentFolder
        /// yields only if that parent is a folder. The child is released in finally after the
        /// parent has been obtained.
        /// </summary>
        internal static object GetPublicFolders(object OutlookAppObj)
        {
            if (OutlookAppObj == null)
                return null;

            try
            {
                object publicFoldersAllPublicFolders = null;
                try
                {
                    publicFoldersAllPublicFolders = GetDefaultFolder(OutlookAppObj, SelveRenDefaultFolders.olPublicFoldersAllPublicFolders);
                    if (publicFoldersAllPublicFolders == null)
                        return null;
                    return GetParentFolder(publicFoldersAllPublicFolders);
                }
                finally
                {
                    if (publicFoldersAllPublicFolders != null)
                    {
                        Marshal.ReleaseComObject(publicFoldersAllPublicFolders);
                    }
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the folder's Items collection for the caller to release; null for a null folder
        /// or any failure.
        /// </summary>
        internal static object GetFolderItems(object FolderObj)
        {
            try
            {
                if (FolderObj == null)
                    return null;
                return FolderObj.GetType().InvokeMember("Items",
                    System.Reflection.BindingFlags.GetProperty, null, FolderObj, new object[] { });
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// GetIUnknownForObject adds a reference, which Release balances immediately. The pointer
        /// is then passed to GetObjectForIUnknown and that object is returned. Null in gives null
        /// out.
        /// </summary>
        internal static object NewRefObj(object Obj)
        {
            if (Obj != null)
            {
                IntPtr innerUnknown = Marshal.GetIUnknownForObject(Obj);
                Marshal.Release(innerUnknown);
                return Marshal.GetObjectForIUnknown(innerUnknown);
            }
            return null;
        }

        /// <summary>
        /// Opens a folder by EntryID through the namespace's GetFolderFromID, passing no store ID.
        /// A null app or any failure, including an unknown ID, gives null. The namespace is
        /// released, and the folder is the caller's.
        /// </summary>
        internal static object FolderFromEntryID(object OutlookAppObj, string EntryID)
        {
            try
            {
                if (OutlookAppObj != null)
                {
                    object nameSpace = null;
                    try
                    {
                        nameSpace = OutlookAppObj.GetType().InvokeMember("GetNamespace",
                            System.Reflection.BindingFlags.GetProperty, null, OutlookAppObj, new object[] { "MAPI" });
                        if (nameSpace != null)
                        {
                            return nameSpace.GetType().InvokeMember("GetFolderFromID",
                                System.Reflection.BindingFlags.InvokeMethod, null, nameSpace, new object[] { EntryID });
                        }
                        return null;
                    }
                    finally
                    {
                        if (nameSpace != null)
                        {
                            Marshal.ReleaseComObject(nameSpace);
                            nameSpace = null;
                        }
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// Sets the explorer's CurrentFolder. v2000, v2002 and v2003-or-later each make the same
        /// call, and any other version value sets nothing. Failures go to
        /// ExceptionManager.ProcessError.
        /// </summary>
        internal static void SetExplorerFolder(object ExplorerObj, object FolderObj, OBDELIXOutlookVersion OutlookVersion)
        {
            try
            {
                if (OutlookVersion == OBDELIXOutlookVersion.v2000)
                {
                    ExplorerObj.GetType().InvokeMember("CurrentFolder",
                         System.Reflection.BindingFlags.SetProperty,
                         null, ExplorerObj, new object[] { FolderObj });
                }
                if (OutlookVersion == OBDELIXOutlookVersion.v2002)
                {
                    ExplorerObj.GetType().InvokeMember("CurrentFolder",
                         System.Reflection.BindingFlags.SetProperty,
                         null, ExplorerObj, new object[] { FolderObj });
                }
                if (OutlookVersion >= OBDELIXOutlookVersion.v2003)
                {
                    ExplorerObj.GetType().InvokeMember("CurrentFolder",
                         System.Reflection.BindingFlags.SetProperty,
                         null, ExplorerObj, new object[] { FolderObj });
                }

            }
            catch (Exception e)
            {
                ObroVik.Extensions.ExceptionManager.ProcessError(e, null, "OutlookUtils.SetExplorerFolder");
            }
        }

        /// <summary>
        /// Returns the explorer's CurrentFolder for the caller to release. A null explorer or a
        /// failure gives null, and failures are logged with their stack trace.
        /// </summary>
        internal static object GetCurrentFolder(object ExplorerObj)
        {
            try
            {
                if (ExplorerObj != null)
                {
                    return ExplorerObj.GetType().InvokeMember("CurrentFolder",
                        System.Reflection.BindingFlags.GetProperty, null, ExplorerObj, new object[] { });
                }
                return null;
            }
            catch (Exception e)
            {
                Log.AddException("Suppressed exception (OutlookUtils.GetCurrentFolder):" + e.Message, e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Returns the explorer's caption, or null (not empty) for a null explorer or a failure
        /// reported to ProcessError.
        /// </summary>
        internal static string GetExplorerCaption(object ExplorerObj)
        {
            try
            {
                if (ExplorerObj != null)
                {
                    return Convert.ToString(ExplorerObj.GetType().InvokeMember("Caption",
                        System.Reflection.BindingFlags.GetProperty, null, ExplorerObj, new object[] { }));
                }
                return null;
            }
            catch (Exception e)
            {
                ObroVik.Extensions.ExceptionManager.ProcessError(e, null, "OutlookUtils.GetExplorerCaption");
                return null;
            }
        }

        /// <summary>
        /// Returns the EntryID of the explorer's current folder. It gives an empty string when
        /// there is no current folder, and null only if an exception reaches the catch. The folder
        /// fetched here is released in finally after its ID has been read.
        /// </summary>
        internal static string GetEntryIDCurrentFolder(object ExplorerObj)
        {
            object currentFolderObj = null;
            try
            {
                currentFolderObj = GetCurrentFolder(ExplorerObj);
                if (currentFolderObj != null)
                {
                    return GetFolderEntryID(currentFolderObj);
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                ObroVik.Extensions.ExceptionManager.ProcessError(e, null, "OutlookUtils.GetEntryIDCurrentFolder");
                return null;
            }
            finally
            {
                if (currentFolderObj != null)
                {
                    Marshal.ReleaseComObject(currentFolderObj);
                }
            }

        }

        /// <summary>
        /// A process-wide setting read by GetFullFolderName; it stays vUnknown until something
        /// assigns it.
        /// </summary>
        public static OBDELIXOutlookVersion OutlookVersion = OBDELIXOutlookVersion.vUnknown;
    }
}
