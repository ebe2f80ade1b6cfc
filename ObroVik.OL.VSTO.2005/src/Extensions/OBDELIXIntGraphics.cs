/*
 * Keeps an off-screen memory DC with a compatible bitmap that is reused across paints. ResetDC
 * grows the buffer only when a larger size is requested. UpdateDC copies the source DC into it
 * once per ResetDC with the stored raster operation. ReleaseGraphics frees both GDI objects.
 */
using System;

namespace ObroVik.Extensions
{
	internal class OBDELIXIntGraphics
	{
		private int width = 0;
		private int height = 0;
		private IntPtr dc = System.IntPtr.Zero;
		private IntPtr bitmap = System.IntPtr.Zero;
		private int rop = 0;
		private bool enableUpdate = false;

		internal OBDELIXIntGraphics()
		{
		}

		/// <summary>
		/// Does nothing when no DC exists, so calling it again, or calling Dispose twice, has no
		/// effect.
		/// </summary>
		private void ReleaseGraphics()
		{
			if (dc != IntPtr.Zero)
			{
				WindowsAPI.SelectObject(dc, IntPtr.Zero);
				if (bitmap != IntPtr.Zero)
					WindowsAPI.DeleteObject(bitmap);
				bitmap = IntPtr.Zero;
				WindowsAPI.DeleteDC(dc);
				dc = IntPtr.Zero;
			}
		}

		internal void Dispose()
		{
			ReleaseGraphics();
		}

		internal IntPtr DC
        {
            get
            {
				return dc;
            }
        }

		/// <summary>
		/// Reallocates only when there is no DC yet or the request is larger in either dimension,
		/// and the stored size then becomes the request. For example, an 800x600 buffer serves a
		/// 640x480 request unchanged, while a 900x500 request replaces it with a 900x500 buffer. In
		/// every case the next UpdateDC is armed.
		/// </summary>
		internal IntPtr ResetDC(IntPtr Handle, IntPtr SourceDC, int AWidth, int AHeight, int ARop)
		{
			rop = ARop;
			enableUpdate = true;

			bool reset = true;
			if (dc != IntPtr.Zero)
				reset = width < AWidth || height < AHeight;

			if (reset)
			{
				width = AWidth;
				height = AHeight;
				ReleaseGraphics();

				dc = WindowsAPI.CreateCompatibleDC(SourceDC);
				bitmap = WindowsAPI.CreateCompatibleBitmap(SourceDC, width, height);

				WindowsAPI.ReleaseDC(Handle, SourceDC);

				WindowsAPI.SelectObject(dc, bitmap);
			}
			return dc;
		}

		/// <summary>
		/// Copies at most once per ResetDC, because the flag is cleared after the first call; later
		/// calls before the next ResetDC do nothing.
		/// </summary>
		internal void UpdateDC(IntPtr SourceDC)
		{
			if (enableUpdate)
				WindowsAPI.BitBlt(dc, 0, 0, width, height, SourceDC, 0, 0, rop);
			enableUpdate = false;
		}
	}
}
