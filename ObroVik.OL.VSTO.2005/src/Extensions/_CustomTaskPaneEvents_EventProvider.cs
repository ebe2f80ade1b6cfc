/*
 * Subscribes managed handlers to a COM task pane's dock-position and visibility events through the
 * standard connection-point mechanism. The constructor treats the given object as an
 * IConnectionPointContainer, and the first subscription looks up the connection point. Every added
 * handler gets its own advised sink, which keeps its cookie. Removing the last handler drops both
 * the connection point and the sink list, so the next add looks them up again. Dispose, which the
 * finalizer also runs, unadvises the remaining sinks and releases the connection point.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Collections;

using System.Runtime.InteropServices;
using ObroVik.Outlook.MSO;

namespace ObroVik.Extensions {
	internal sealed class _CustomTaskPaneEvents_EventProvider : CustomTaskPaneEvents_Event, IDisposable {
		/// <summary>
		/// Holds one sink per added handler, each carrying a single delegate and its Advise cookie;
		/// it stays null until Init runs.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
		private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
		private bool disposed = false;

		public event DockPositionStateChangeEventHandler DockPositionStateChange {
			add {
				// Add, remove and Dispose all lock this instance, so changes to the sink list and
				// the Advise/Unadvise calls never interleave.
				lock (this) {
					if (this.m_ConnectionPoint == null) this.Init();
					_CustomTaskPaneEvents_SinkHelper sinkHelper = new _CustomTaskPaneEvents_SinkHelper();
					int Cookie = 0;
					this.m_ConnectionPoint.Advise(sinkHelper, out Cookie);
					// The cookie is the only handle Unadvise accepts for this sink later.
					sinkHelper.m_dwCookie = Cookie;
					sinkHelper.m_DockPositionStateChangeDelegate = value;
					this.m_aEventSinkHelpers.Add(sinkHelper);
				}
			}
			remove {
				lock (this) {
					if (this.m_aEventSinkHelpers == null || this.m_aEventSinkHelpers.Count == 0) return;
					// Only the first sink whose delegate equals value is removed, so a handler
					// added twice has to be removed twice.
					for (int index = 0; index < this.m_aEventSinkHelpers.Count; index++) {
						_CustomTaskPaneEvents_SinkHelper sinkHelper = (_CustomTaskPaneEvents_SinkHelper)this.m_aEventSinkHelpers[index];

						if (sinkHelper.m_DockPositionStateChangeDelegate != null && sinkHelper.m_DockPositionStateChangeDelegate.Equals(value)) {
							this.m_aEventSinkHelpers.RemoveAt(index);
							this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (this.m_aEventSinkHelpers.Count == 0) {
								System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							};
							break;
						};

					};
				}
			}
		}

		public event VisibleStateChangeEventHandler VisibleStateChange {
			add {
				lock (this) {
					if (this.m_ConnectionPoint == null) this.Init();
					_CustomTaskPaneEvents_SinkHelper sinkHelper = new _CustomTaskPaneEvents_SinkHelper();
					int Cookie = 0;
					this.m_ConnectionPoint.Advise(sinkHelper, out Cookie);
					sinkHelper.m_dwCookie = Cookie;
					sinkHelper.m_VisibleStateChangeDelegate = value;
					this.m_aEventSinkHelpers.Add(sinkHelper);
				}
			}
			remove {
				lock (this) {
					if (this.m_aEventSinkHelpers == null || this.m_aEventSinkHelpers.Count == 0) return;
					for (int index = 0; index < this.m_aEventSinkHelpers.Count; index++) {
						_CustomTaskPaneEvents_SinkHelper sinkHelper = (_CustomTaskPaneEvents_SinkHelper)this.m_aEventSinkHelpers[index];

						if (sinkHelper.m_VisibleStateChangeDelegate != null && sinkHelper.m_VisibleStateChangeDelegate.Equals(value)) {
							this.m_aEventSinkHelpers.RemoveAt(index);
							this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							if (this.m_aEventSinkHelpers.Count == 0) {
								System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
							};
							break;
						};

					};
				}
			}
		}

		public _CustomTaskPaneEvents_EventProvider(Object obj)
			: base() {
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)obj;
		}
		~_CustomTaskPaneEvents_EventProvider() {
			Dispose();
		}

		public void Dispose() {
			if (!this.disposed) {
				// Setting the flag first makes any later call do nothing, such as the finalizer
				// running after an explicit Dispose.
				disposed = true;
				lock (this) {
					try {
						if (this.m_ConnectionPoint != null) {
							int count = this.m_aEventSinkHelpers.Count;
							for (int index = 0; index < count; index++) {
								_CustomTaskPaneEvents_SinkHelper sinkHelper = (_CustomTaskPaneEvents_SinkHelper)this.m_aEventSinkHelpers[index];
								this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
							}
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
						}
					}
					catch (Exception) {
						return;
					}
				}
			}
		}

		private void Init() {
			System.Runtime.InteropServices.ComTypes.IConnectionPoint aCP = null;
			Byte[] aGUID = { 0x3C, 0x03, 0x0C, 0x00, 0x00, 0x00, 0x00, 0x00, 0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46 };
			Guid GUID = new Guid(aGUID);
			// The outgoing event interface is looked up by the identifier built from the byte
			// array above.
			m_ConnectionPointContainer.FindConnectionPoint(ref GUID, out aCP);
			m_ConnectionPoint = aCP;
			this.m_aEventSinkHelpers = new ArrayList();
		}
	}
}
