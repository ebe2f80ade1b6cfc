/*
 * Creates a zero-width window with no caption under the desktop, only so that it receives
 * messages. On a system color change, a theme change, or the custom broadcast with wParam 72 or
 * 118, it has the associated ObdelixTheme recompute its theme and repaints it if visible.
 */
using System.Windows.Forms;

namespace ObroVik.Extensions
{
    /// <summary>
    /// Represents a control that acts sensitive to a theme changed
    /// on Microsoft Outlook UI.
    /// </summary>
    internal class ObdelixMSOTheme : NativeWindow
    {
        private ObdelixTheme fObdelixTheme = null;
        private OBDELIXHostVersion fAppVersion = OBDELIXHostVersion.vUnknown;
        /// <summary>
        /// Creates and initializes a new instance of the ObdelixMSOTheme class.
        /// </summary>
        public ObdelixMSOTheme(ObdelixTheme AObdelixTheme, OBDELIXHostVersion AAppVersion)
        {
            fObdelixTheme = AObdelixTheme;
            fAppVersion = AAppVersion;

            CreateParams cParams = new CreateParams();
            cParams.Parent = WindowsAPI.GetDesktopWindow();
            cParams.Width = 0;
            cParams.Caption = "";
            CreateHandle(cParams);
        }

        internal ThemeColorIndex ThemeIndex
        {
            get
            {
                // Derived only from the host version given at construction, not from the current
                // theme state.
                return ObdelixTheme.GetThemeIndex((int)fAppVersion);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Default processing runs first, and the theme refresh follows for the selected
            // messages only.
            base.WndProc(ref m);
            if (((m.Msg == (int)SubclassMessages.msgMSOBroadcastChange &&
                (((int)m.WParam == 72) ||
                ((int)m.WParam == 118)))) ||
                (m.Msg == WindowsAPI.WM_SYSCOLORCHANGE) ||
                (m.Msg == WindowsAPI.WM_THEMECHANGED))
            {
                if (fObdelixTheme != null)
                {
                    fObdelixTheme.DoThemeChanged();
                    if(fObdelixTheme.Visible)
                        fObdelixTheme.Invalidate();
                }
            }
        }

    }
}
