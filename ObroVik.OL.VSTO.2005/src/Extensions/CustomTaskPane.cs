/*
 * The Office custom task pane as the runtime sees it through COM: the pane interface (its
 * properties in IMSOCustomTaskPane), the source interface whose events the pane raises, and the
 * sink that _CustomTaskPaneEvents_EventProvider advises for each added handler.
 */
using System;
using System.Runtime.InteropServices;
using ObroVik.Outlook.MSO;

namespace ObroVik.Extensions
{
	[ComImport, Guid("000C033B-0000-0000-C000-000000000046")]
	public interface CustomTaskPane : IMSOCustomTaskPane, CustomTaskPaneEvents_Event
	{
	}

	/// <summary>
	/// Receives the pane's events and passes each to the one delegate this sink was advised for.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	internal sealed class _CustomTaskPaneEvents_SinkHelper : _CustomTaskPaneEvents
	{
		public int m_dwCookie = 0;
		public VisibleStateChangeEventHandler m_VisibleStateChangeDelegate = null;
		public DockPositionStateChangeEventHandler m_DockPositionStateChangeDelegate = null;

		public void VisibleStateChange(CustomTaskPane CustomTaskPaneInst)
		{
			if (m_VisibleStateChangeDelegate != null)
				m_VisibleStateChangeDelegate(CustomTaskPaneInst);
		}

		public void DockPositionStateChange(CustomTaskPane CustomTaskPaneInst)
		{
			if (m_DockPositionStateChangeDelegate != null)
				m_DockPositionStateChangeDelegate(CustomTaskPaneInst);
		}
	}
}

namespace ObroVik.Outlook.MSO
{
	using ObroVik.Extensions;

	/// <summary>The events of a custom task pane, routed through _CustomTaskPaneEvents_EventProvider.</summary>
	[ComEventInterface(typeof(_CustomTaskPaneEvents), typeof(_CustomTaskPaneEvents_EventProvider))]
	public interface CustomTaskPaneEvents_Event
	{
		event VisibleStateChangeEventHandler VisibleStateChange;
		event DockPositionStateChangeEventHandler DockPositionStateChange;
	}
}
