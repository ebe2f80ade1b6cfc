/*
 * Event data for a close-button click that carries one CloseForm flag. The flag starts true in
 * both the field initializer and the constructor, and the explicit Dispose does nothing.
 */
using System;

namespace ObroVik.Extensions
{
	internal class OBDELIXCloseButtonClickEventArgsInternal : EventArgs, IDisposable
	{
		#region Properties

		/// <summary>
		/// Specifies whether the form is closed 
		/// </summary>
		public bool CloseForm
		{
			get { return fCloseForm; }
			set
			{
				if (value != fCloseForm)
					fCloseForm = value;
			}
		}

		#endregion

		// properties
		private bool fCloseForm = true;

		internal OBDELIXCloseButtonClickEventArgsInternal()
		{
			fCloseForm = true;
		}

		#region IDisposable Members

		void IDisposable.Dispose()
		{
		}

		#endregion
	}
}
