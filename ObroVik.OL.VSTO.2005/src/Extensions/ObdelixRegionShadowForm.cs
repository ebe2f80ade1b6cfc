/*
 * Provides a base form that stays off the taskbar, is created with only the clip-siblings and
 * clip-children styles, and caches its window handle, plus a drag panel that derives from it,
 * tints itself semi-transparent blue, and is moved by a hide-then-show pair of window-position
 * calls placed in z-order after its drag container.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
    /// <summary>
    ///  OBDELIXRegionShadowForm container class
    /// </summary>
    class ObdelixRegionShadowForm : Form
    {
        private IntPtr obdelixHandle = IntPtr.Zero;
        private CreateParams fCreateParams = new CreateParams();

        internal ObdelixRegionShadowForm()
        {
            this.ShowInTaskbar = false;
        }

        public IntPtr ObdelixHandle
        {
            get
            {
                // Reading Handle creates the window if needed; the first non-zero handle is kept
                // and returned from then on.
                if (obdelixHandle == IntPtr.Zero)
                    obdelixHandle = Handle;
                return obdelixHandle;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                fCreateParams = base.CreateParams;
                // Assigns rather than combines, so every style bit set by the base is dropped.
                fCreateParams.Style = (int)(WindowsAPI.WindowStyles.WS_CLIPSIBLINGS | WindowsAPI.WindowStyles.WS_CLIPCHILDREN);
                return fCreateParams;
            }
        }
    }

    class ObdelixRegionDragPanel : ObdelixRegionShadowForm
    {
        private ObdelixRegionDragContainer dragContainer = null;

        public ObdelixRegionDragPanel(ObdelixRegionDragContainer AContainer)
        {
            dragContainer = AContainer;
            BackColor = Color.FromArgb(77, 122, 209);
            Opacity = 0.4;
        }

        internal void SetPosition(int ALeft, int ATop, int AWidth, int AHeight)
        {
            // Hides the panel at size 0 by 0, since SWP_NOSIZE is absent, with the container's
            // handle as the insert-after window; the next call then shows it at the requested
            // bounds.
            WindowsAPI.SetWindowPosAndRestoreStyle(ObdelixHandle, dragContainer.ObdelixHandle, 0, 0, 0, 0, WindowsAPI.SWP_NOMOVE | WindowsAPI.SWP_NOACTIVATE | WindowsAPI.SWP_HIDEWINDOW);
            WindowsAPI.SetWindowPosAndRestoreStyle(ObdelixHandle, dragContainer.ObdelixHandle, ALeft, ATop, AWidth, AHeight, WindowsAPI.SWP_NOACTIVATE | WindowsAPI.SWP_SHOWWINDOW);
        }
    }
}
