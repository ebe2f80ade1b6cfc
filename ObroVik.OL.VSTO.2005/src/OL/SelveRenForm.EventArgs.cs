using System;

namespace ObroVik.OL
{
	public partial class SelveRenForm
	{
		/// <summary>
		/// Provides data for the OBDELIXSplitterMove event.
		/// </summary>
		public class OBDELIXSplitterMoveEventArgs : IDisposable
		{
			/// <summary>
			/// Gets the new size of the region.
			/// </summary>
			public System.Drawing.Size NewRegionSize
			{ 
				get 
				{ 
					return this.newRegionSize; 
				} 
			}

			/// <summary>
			/// Gets or sets a value indicating whether the changing of the size of the region is allowed or denied.
			/// </summary>
			public bool Cancel
			{
				get
				{
					return this.cancel;
				}
				set 
				{ 
					this.cancel = value; 
				}
			}
			private System.Drawing.Size newRegionSize = new System.Drawing.Size();
			private bool cancel = false;

			internal OBDELIXSplitterMoveEventArgs(System.Drawing.Size ARegionSize, bool ACancel) 
			{
				this.newRegionSize = ARegionSize;
				this.cancel = ACancel;
			}

			#region IDisposable Members

			void IDisposable.Dispose()
			{
			}

			#endregion
		}

		/// <summary>
		/// Provides data for the OBDELIXAfterFormHide event.
		/// </summary>
		public class OBDELIXAfterFormHideEventArgs : IDisposable
		{
			public OBDELIXAfterFormHideEventArgs() 
			{
			}

			#region IDisposable Members

			void IDisposable.Dispose()
			{
			}
			#endregion
		}

		/// <summary>
		/// Provides data for the Outlook form event. A Close button is displayed on the form if the ShowCloseButton property is true.
		/// </summary>
		public class OBDELIXCloseButtonClickEventArgs : IDisposable
		{
			/// <summary>
			/// Gets or sets a value indicating whether to close the form when the Close button is clicked.
			/// </summary>
			public bool CloseForm
			{
				get 
				{ 
					return this._closeForm; 
				}
				set 
				{ 
					if (value != this._closeForm)
						this._closeForm = value;
				}
			}
			/// <summary>
			/// Gets or sets a value indicating whether to disable a region after the Close button is clicked and the CloseForm property is set to true. If this property is set to false the region will be enabled again the next time you re-display an Outlook item that contains SelveRenForm. 
			/// </summary>
			public bool DisableItem
			{
				get 
				{ 
					return this._disableItem; 
				}
				set 
				{
					if (value != this._disableItem)
						this._disableItem = value; 
				}
			}

			internal OBDELIXCloseButtonClickEventArgs()
			{
			}

			#region IDisposable Members

			void IDisposable.Dispose()
			{
			}
			#endregion

			#region Private fields
			private bool _closeForm = true;
			private bool _disableItem = false;
			#endregion
		}

		/// <summary>
		/// Provides data for the DragOverMinimized event.
		/// </summary>
		public class OBDELIXDragOverMinimizedEventArgs : System.Windows.Forms.DragEventArgs, IDisposable
		{
			/// <summary>
			/// Gets or sets a value indicating whether expand form or not
			/// </summary>    
			public bool Expand
			{
				get
				{
					return this._expand;
				}
				set
				{
					this._expand = value;
				}
			}

			private bool _expand = false;


			/// <summary>
			/// Initializes a new instance.
			/// </summary>
			/// <param name="data">An object that implements the System.Windows.Forms.IDataObject interface containing the data being dragged. </param>
			/// <param name="keyState">The current state of the shift, ctrl, and alt keys. </param>
			/// <param name="x">The x-coordinate of the mouse pointer, in screen coordinates. </param>
			/// <param name="y">The y-coordinate of the mouse pointer, in screen coordinates. </param>
			/// <param name="allowedEffect">The drop effects that the drag source allows. </param>
			/// <param name="effect">The drop effect that is selected. </param>
			/// <param name="expand">A value indicating whether to expand the region and perform drag-and-drop operation or not.</param>
			internal OBDELIXDragOverMinimizedEventArgs(System.Windows.Forms.IDataObject data, int keyState, int x, int y, System.Windows.Forms.DragDropEffects allowedEffect, System.Windows.Forms.DragDropEffects effect, bool expand)
				: base(data, keyState, x, y, allowedEffect, effect)
			{
				this._expand = expand;
			}

			#region IDisposable Members

			void IDisposable.Dispose()
			{
			}
			#endregion
		}

		/// <summary>
		/// Provides data for the Outlook.NewInspector event.
		/// </summary>
		public class OBDELIXNewInspectorEventArgs : System.EventArgs, IDisposable
		{
			private IntPtr _outlookWindowHandle = IntPtr.Zero;

			/// <summary>
			/// Initializes a new instance.
			/// </summary>
			/// <param name="OutlookWindowHandle">The window handle of the Outlook view associated with the SelveRenForm.</param>
			internal OBDELIXNewInspectorEventArgs(IntPtr OutlookWindowHandle) : base()
			{
				this._outlookWindowHandle = OutlookWindowHandle;
			}

			/// <summary>
			/// Gets the window handle of the Outlook view associated with the SelveRenForm.
			/// </summary>
			public IntPtr OutlookWindowHandle
			{
				get 
				{ 
					return this._outlookWindowHandle; 
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
			}

			#endregion
		}

		/// <summary>
		/// Provides data for the Outlook.InspectorActivate event.
		/// </summary>
		public class OBDELIXInspectorActivateEventArgs : System.EventArgs, IDisposable
		{
			private IntPtr _outlookWindowHandle = IntPtr.Zero;

			/// <summary>
			/// Initializes a new instance.
			/// </summary>
			/// <param name="OutlookWindowHandle">The window handle of the Outlook view associated with the SelveRenForm.</param>
			internal OBDELIXInspectorActivateEventArgs(IntPtr OutlookWindowHandle) : base()
			{
				this._outlookWindowHandle = OutlookWindowHandle;
			}

			/// <summary>
			/// Gets the window handle of the Outlook view associated with the SelveRenForm.
			/// </summary>
			public IntPtr OutlookWindowHandle
			{
				get 
				{ 
					return this._outlookWindowHandle; 
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
			}

			#endregion
		}

		/// <summary>
		/// Provides data for the Outlook.FolderSwitch event.
		/// </summary>
		public class OBDELIXFolderSwitchEventArgs : System.EventArgs, IDisposable
		{
			private IntPtr _outlookWindowHandle = IntPtr.Zero;

			/// <summary>
			/// Initializes a new instance.
			/// </summary>
			/// <param name="OutlookWindowHandle">The window handle of the Outlook view associated with the SelveRenForm.</param>
			internal OBDELIXFolderSwitchEventArgs(IntPtr OutlookWindowHandle) : base()
			{
				this._outlookWindowHandle = OutlookWindowHandle;
			}

			/// <summary>
			/// Gets the window handle of the Outlook view associated with the SelveRenForm.
			/// </summary>
			public IntPtr OutlookWindowHandle
			{
				get 
				{ 
					return this._outlookWindowHandle; 
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
			}

			#endregion
		}
	}
}
