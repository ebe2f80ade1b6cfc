/*
 * Holds one region object per known pane of a top-level window and fans calls out to them.
 * UpdateParam routes a region's position and handle by type. IsUpdating reports whether any region
 * lies within an update rectangle. HandleBitBlt asks each region to handle a blit into the shared
 * graphics buffer. All regions are created in the constructor with this object as parent, and they
 * use its Handle to measure the parent window.
 */
using System;
using Microsoft.Win32;

namespace ObroVik.Extensions
{
	internal class OBDELIXIntOlExplorer
	{
		private OBDELIXIntOlRegion superGrid = null;
		private OBDELIXIntOLReadingPane readingPane = null;
		private OBDELIXIntOlRegion taskView = null;
		private OBDELIXIntOlRegion navigationPane = null;
		private OBDELIXIntOlRegion notes = null;
		private OBDELIXIntOlRegion journal = null;
		private OBDELIXIntOlRegion webView = null;
		private OBDELIXIntOlTodoBar todoBar = null;

		private IntPtr handle = System.IntPtr.Zero;

		/// <summary>
		/// AHandle is the window whose window and client rectangles the regions offset their
		/// coordinates against in OBDELIXIntOlRegion.HandleBitBlt.
		/// </summary>
		internal OBDELIXIntOlExplorer(IntPtr AHandle)
		{
			handle = AHandle;

			superGrid = new OBDELIXIntOlRegion(this);
			readingPane = new OBDELIXIntOLReadingPane(this);
			taskView = new OBDELIXIntOlRegion(this);
			navigationPane = new OBDELIXIntOlRegion(this);
			notes = new OBDELIXIntOlRegion(this);
			journal = new OBDELIXIntOlRegion(this);
			webView = new OBDELIXIntOlRegion(this);
			todoBar = new OBDELIXIntOlTodoBar(this);
		}

		/// <summary>
		/// Disposes each region and nulls the field, so the null checks in the other methods turn
		/// later calls into no-ops that return false.
		/// </summary>
		internal void Dispose()
		{
			if (superGrid != null)
			{
				superGrid.Dispose();
				superGrid = null;
			}
			if (readingPane != null)
			{
				readingPane.Dispose();
				readingPane = null;
			}
			if (taskView != null)
			{
				taskView.Dispose();
				taskView = null;
			}
			if (navigationPane != null)
			{
				navigationPane.Dispose();
				navigationPane = null;
			}
			if (notes != null)
			{
				notes.Dispose();
				notes = null;
			}
			if (journal != null)
			{
				journal.Dispose();
				journal = null;
			}
			if (webView != null)
			{
				webView.Dispose();
				webView = null;
			}
			if (todoBar != null)
			{
				todoBar.Dispose();
				todoBar = null;
			}
		}

		/// <summary>
		/// Returns true as soon as one region, checked in field order, reports that URect covers
		/// it; later regions are not asked.
		/// </summary>
		internal bool IsUpdating(System.Drawing.Rectangle URect)
		{
			bool retVal = false;
			if (superGrid != null)
				retVal = superGrid.IsUpdating(URect);
			if (!retVal && readingPane != null)
				retVal = readingPane.IsUpdating(URect);
			if (!retVal && taskView != null)
				retVal = taskView.IsUpdating(URect);
			if (!retVal && navigationPane != null)
				retVal = navigationPane.IsUpdating(URect);
			if (!retVal && notes != null)
				retVal = notes.IsUpdating(URect);
			if (!retVal && journal != null)
				retVal = journal.IsUpdating(URect);
			if (!retVal && webView != null)
				retVal = webView.IsUpdating(URect);
			if (!retVal && todoBar != null)
				retVal = todoBar.IsUpdating(URect);
			return retVal;
		}

		internal IntPtr Handle
        {
            get 
            {
				return handle;
            }
		}

		/// <summary>
		/// Types with no matching case, such as Unknown, are ignored, and a region that has already
		/// been disposed receives nothing.
		/// </summary>
		internal void UpdateParam(OBDELIXIntRegionType ARegionType, WindowsAPI.WINDOWPOS ARegionPos, IntPtr ARegionHandle)
		{
			switch (ARegionType)
			{
				case OBDELIXIntRegionType.Supergrid:
					if (superGrid != null)
						superGrid.UpdateParam(ARegionPos, ARegionHandle);
					break;
				case OBDELIXIntRegionType.ReadingPane:
					if (readingPane != null)
						readingPane.UpdateParam(ARegionPos, ARegionHandle);
					break;
				case OBDELIXIntRegionType.TaskView:
					if (taskView != null)
						taskView.UpdateParam(ARegionPos, ARegionHandle);
					break;
				case OBDELIXIntRegionType.NavigationPane:
					if (navigationPane != null)
						navigationPane.UpdateParam(ARegionPos, ARegionHandle);
					break;
				case OBDELIXIntRegionType.Notes:
					if (notes != null)
						notes.UpdateParam(ARegionPos, ARegionHandle);
					break;
				case OBDELIXIntRegionType.Journal:
					if (journal != null)
						journal.UpdateParam(ARegionPos, ARegionHandle);
					break;
				case OBDELIXIntRegionType.WebView:
					if (webView != null)
						webView.UpdateParam(ARegionPos, ARegionHandle);
					break;
				case OBDELIXIntRegionType.TodoBar:
					if (todoBar != null)
						todoBar.UpdateParam(ARegionPos, ARegionHandle);
					break;
			}
		}

		/// <summary>
		/// Unlike IsUpdating, every region is asked even after one returns true, because in
		/// `region.HandleBitBlt(...) || retVal` the call is evaluated first. Each handler may
		/// therefore draw into graphics, and the result is true if any of them handled the blit.
		/// </summary>
		internal bool HandleBitBlt(OBDELIXIntGraphics graphics, IntPtr SourceDC, ref IntPtr UpdateRgn)
		{
			bool retVal = false;
			if (superGrid != null)
				retVal = superGrid.HandleBitBlt(graphics, SourceDC, ref UpdateRgn) || retVal;
			if (readingPane != null)
				retVal = readingPane.HandleBitBlt(graphics, SourceDC, ref UpdateRgn) || retVal;
			if (taskView != null)
				retVal = taskView.HandleBitBlt(graphics, SourceDC, ref UpdateRgn) || retVal;
			if (navigationPane != null)
				retVal = navigationPane.HandleBitBlt(graphics, SourceDC, ref UpdateRgn) || retVal;
			if (notes != null)
				retVal = notes.HandleBitBlt(graphics, SourceDC, ref UpdateRgn) || retVal;
			if (journal != null)
				retVal = journal.HandleBitBlt(graphics, SourceDC, ref UpdateRgn) || retVal;
			if (webView != null)
				retVal = webView.HandleBitBlt(graphics, SourceDC, ref UpdateRgn) || retVal;
			if (todoBar != null)
				retVal = todoBar.HandleBitBlt(graphics, SourceDC, ref UpdateRgn) || retVal;
			return retVal;
		}
	}
}
