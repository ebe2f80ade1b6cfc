/*
 * Shows a borderless layered window that stays out of the taskbar and gets its pixels from
 * UpdateLayeredWindow instead of normal painting. Callers pass a WINDOWPOS to UpdatePos. If the
 * size differs from the current one, Draw renders into a fresh bitmap, and UpdateLayer blends it
 * onto the window with the constant Alpha. The window is then moved and shown without taking
 * activation. Subclasses supply the content by overriding Draw and Alpha.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
	internal class OBDELIXLayeredForm: Form
	{
		private IntPtr obdelixHandle = IntPtr.Zero;
		private byte alpha = 255;

		internal OBDELIXLayeredForm(): base()
		{
			ShowInTaskbar = false;
		}

        public IntPtr ObdelixHandle
        {
            get{ 
              // The first read caches Handle, which creates the window if it does not exist yet;
              // later reads reuse the stored value.
              if (this.obdelixHandle == IntPtr.Zero) this.obdelixHandle = this.Handle;
              return this.obdelixHandle;
            }
        }

        public virtual byte Alpha
        {
          get{ return alpha; }
        }

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams result = base.CreateParams;
				result.Style = 0x04000000; // WS_CLIPSIBLINGS
				// WS_EX_TRANSPARENT lets mouse input pass through to the windows below.
				result.ExStyle = 0x000800A0; // WS_EX_LAYERED | WS_EX_TOOLWINDOW | WS_EX_TRANSPARENT
				return result;
			}
		}

		internal virtual void Draw(Graphics canvas, Rectangle rect)
		{
		}

		internal virtual void UpdatePos(WindowsAPI.WINDOWPOS wPos)
		{
			int uFlags = 0x50; // SWP_SHOWWINDOW | SWP_NOACTIVATE
			// A move that keeps the same size skips redrawing and only repositions the window.
			if (wPos.cx != Width || wPos.cy != Height)
			{
				Bitmap bitmap = new Bitmap(wPos.cx, wPos.cy);
				Graphics g = Graphics.FromImage(bitmap);
				Draw(g, new Rectangle(0, 0, wPos.cx, wPos.cy));
				// The background passed here is fully transparent, so pixels that Draw leaves
				// untouched stay see-through.
				IntPtr bmp = bitmap.GetHbitmap(Color.FromArgb(0, 0, 0, 0));
				UpdateLayer(wPos, bmp);
				WindowsAPI.DeleteObject(bmp);
				g.Dispose();
				bitmap.Dispose();
			}
            WindowsAPI.SetWindowPosAndRestoreStyle(this.ObdelixHandle, IntPtr.Zero, wPos.x, wPos.y, wPos.cx, wPos.cy, uFlags);
		}

		private void UpdateLayer(WindowsAPI.WINDOWPOS wPos, IntPtr bitmap)
		{
			IntPtr dc = WindowsAPI.GetDC(WindowsAPI.GetDesktopWindow());
			IntPtr newDc = WindowsAPI.CreateCompatibleDC(dc);
			IntPtr oldBitmap = WindowsAPI.SelectObject(newDc, bitmap);
			Point pos = new Point(wPos.x, wPos.y);
			Size size = new Size(wPos.cx, wPos.cy);
			Point zero = new Point(0, 0);
			// The last argument is AC_SRC_ALPHA, so per-pixel alpha from the bitmap is combined
			// with the constant Alpha.
			WindowsAPI.BLENDFUNCTION blend = new WindowsAPI.BLENDFUNCTION(0, 0, this.Alpha, 1);
			WindowsAPI.UpdateLayeredWindow(this.ObdelixHandle, dc, 
                ref pos, ref size, newDc, ref zero, 0, ref blend, WindowsAPI.ULW_ALPHA);
			// The previous bitmap must be selected back before DeleteDC, and the caller deletes
			// the passed bitmap afterwards.
			WindowsAPI.SelectObject(newDc, oldBitmap);
			WindowsAPI.DeleteDC(newDc);
			WindowsAPI.ReleaseDC(WindowsAPI.GetDesktopWindow(), dc);
		}
	}
}
