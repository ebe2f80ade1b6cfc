using System;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
	/// <summary>
	/// Makes a pane a drop target for as long as this object lives, so that its DragOver and
	/// DragDrop handlers receive the OLE drag operations passing over it.
	/// </summary>
	internal sealed class DropTarget : IDisposable
	{
		private Control target;

		internal DropTarget(Control target)
		{
			this.target = target;
			target.AllowDrop = true;
		}

		public void Dispose()
		{
			if (target != null && !target.IsDisposed)
				target.AllowDrop = false;
			target = null;
		}
	}
}
