/*
 * Specializes the base container pane by host version: AppVersion decides the pane offset,
 * one-pixel screen position nudges, splitter and frame painting, and whether window updates are
 * locked. OffsetPanePosition edits ScreenPos and AppWindow's ScreenPos in place, so each call
 * shifts them again. Initialize runs the base setup, then sets fNewDesign and Preset before
 * calling InitSkinColors.
 */
namespace ObroVik.Extensions
{
	#region Using Directives

	using System.Drawing;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using System;

	#endregion Using Directives

	internal class ObdelixContainerPaneXL : ObdelixContainerPane
	{
		public ObdelixContainerPaneXL(ObdelixContainer owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Empty, so requests to enable or disable the host window have no effect for this pane.
		/// </summary>
		internal override void HostEnableWindow(bool enabled)
		{
		}

		internal override bool EnableSeparator()
		{
			return true;
		}

        internal override OBDELIXRect PaneOffset
        {
            get
            {
                // Below v2007, any layout except Bottom gets a 2 in the offset's second component;
                // otherwise the base offset applies.
                if (AppVersion < OBDELIXHostVersion.v2007
                    && FormLayout != OBDELIXWindowLayout.Bottom)
                    return new OBDELIXRect(0, 2, 0, 0);
                else
                return base.PaneOffset;
            }
        }

        internal override IntPtr PositionInZOrder
        {
            get
            {
                return (IntPtr)1;
            }
        }

		internal override void OffsetPanePosition()
		{
			// Each branch moves edges by a single pixel, and nothing changes when AppWindow is
			// null or the layout has no case. At v2007, Right and Top change something only while
			// IsHiddenState() is true.
			if (AppVersion == OBDELIXHostVersion.v2007)
			{
				if (AppWindow != null)
				{
					switch (FormLayout)
					{
						case OBDELIXWindowLayout.Left:
							ScreenPos.x = ScreenPos.x + 1;
							AppWindow.ScreenPos.x = AppWindow.ScreenPos.x + 1;
							AppWindow.ScreenPos.cx = AppWindow.ScreenPos.cx - 1;
							break;
						case OBDELIXWindowLayout.Right:
							if (this.IsHiddenState())
							{
								ScreenPos.x = ScreenPos.x - 1;
								AppWindow.ScreenPos.cx = AppWindow.ScreenPos.cx - 1;
							}
							break;
						case OBDELIXWindowLayout.Top:
							if (this.IsHiddenState())
							{
								ScreenPos.y = ScreenPos.y + 1;
								AppWindow.ScreenPos.y = AppWindow.ScreenPos.y + 1;
								AppWindow.ScreenPos.cy = AppWindow.ScreenPos.cy - 1;
							}
							break;
					}

                }
			}
			else if (AppVersion == OBDELIXHostVersion.v2010)
			{
				if (AppWindow != null)
				{
					switch (FormLayout)
					{
						case OBDELIXWindowLayout.Left:
							ScreenPos.x = ScreenPos.x - 1;
							AppWindow.ScreenPos.x = AppWindow.ScreenPos.x - 1;
							AppWindow.ScreenPos.cx = AppWindow.ScreenPos.cx + 1;
							// With ScreenPos.y at 100 and cy at 300, this gives y 99 and cy 302,
							// so the pane extends one pixel above and one below.
							ScreenPos.y = ScreenPos.y - 1;
							ScreenPos.cy = ScreenPos.cy + 2;
							break;
						case OBDELIXWindowLayout.Right:
							ScreenPos.x = ScreenPos.x + 1;
							AppWindow.ScreenPos.cx = AppWindow.ScreenPos.cx + 1;
							ScreenPos.y = ScreenPos.y - 1;
							ScreenPos.cy = ScreenPos.cy + 2;
							break;
						case OBDELIXWindowLayout.Top:
							ScreenPos.y = ScreenPos.y - 1;
							AppWindow.ScreenPos.y = AppWindow.ScreenPos.y - 1;
							AppWindow.ScreenPos.cy = AppWindow.ScreenPos.cy + 1;
							break;
						case OBDELIXWindowLayout.Bottom:
							ScreenPos.y = ScreenPos.y + 1;
							AppWindow.ScreenPos.cy = AppWindow.ScreenPos.cy + 1;
							break;
					}
				}
			}
			else
			{
				// Versions other than v2007 and v2010 mostly adjust the pane's own ScreenPos; only
				// Right also narrows the AppWindow.
				if (AppWindow != null)
				{
					switch (FormLayout)
					{
						case OBDELIXWindowLayout.Left:
							ScreenPos.x = ScreenPos.x + 1;
							ScreenPos.y = ScreenPos.y + 1;
							ScreenPos.cy = ScreenPos.cy - 1;
							break;
						case OBDELIXWindowLayout.Right:
							ScreenPos.x = ScreenPos.x - 1;
							AppWindow.ScreenPos.cx = AppWindow.ScreenPos.cx - 1;
							ScreenPos.y = ScreenPos.y + 1;
							ScreenPos.cy = ScreenPos.cy - 1;
							break;
						case OBDELIXWindowLayout.Top:
							ScreenPos.x = ScreenPos.x + 1;
							ScreenPos.cx = ScreenPos.cx - 1;
							ScreenPos.y = ScreenPos.y + 1;
							break;
						case OBDELIXWindowLayout.Bottom:
							ScreenPos.x = ScreenPos.x + 1;
							ScreenPos.cx = ScreenPos.cx - 1;
							break;
					}
				}
			}
		}

        internal override bool ObdelixLockWindowUpdate(IntPtr HwndLock)
        {
            // Locks updates only below v2010. Newer versions skip the call and return true.
            if (AppVersion < OBDELIXHostVersion.v2010)
                return WindowsAPI.APILockWindowUpdate(HwndLock);
            else
                return true;
        }

        internal override void DrawSplitter(Graphics dc, Rectangle rect)
        {
            // v2007 and v2010 paint the splitter as themed background, and other versions use the
            // base splitter.
            switch(AppVersion)
            {
                case OBDELIXHostVersion.v2007:
                case OBDELIXHostVersion.v2010:
                    DrawBackGround(dc, rect, DrawMode.drwThemed);
                    break;
                default:
                    base.DrawSplitter(dc, rect);
                    break;
            }
        }

        internal override void DrawPaneFrame(Graphics dc, Rectangle rect, int width, DrawMode mode)
        {
            // With NewDesign the base frame is drawn. Otherwise the frame is one pixel narrower
            // than rect, nothing is drawn for a width of 0 or less, and nothing is drawn in
            // non-simple mode at v2003.
            if (this.NewDesign)
                base.DrawPaneFrame(dc, rect, width, mode);
            else
            {
                if (width > 0)
                {
                    Rectangle rcFrame = new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height);
                    if (mode == DrawMode.drwSimple)
                        DrawFrame3D(dc, rcFrame, width, Border3DStyle.RaisedInner,
                            Border3DSide.Left | Border3DSide.Top | Border3DSide.Right | Border3DSide.Bottom);
                    else
                        if (AppVersion != OBDELIXHostVersion.v2003)
                            DrawFrame(dc, rcFrame, width, fWndColor.Border);
                }
            }
        }

        internal override void Initialize(int AAppVersion, int ItemType, IntPtr AHostHandle)
        {
            base.Initialize(AAppVersion, ItemType, AHostHandle);

            // True from v2007 onward, and then only if the control reports Office2007Plus; with no
            // control, the version test alone decides. Both this and Preset are set before
            // InitSkinColors.
            fNewDesign = AppVersion >= OBDELIXHostVersion.v2007;
            if (fNewDesign && ObdelixControl != null)
                fNewDesign = (ObdelixControl.GetVisualStyle() == ObdelixVisualStyle.Office2007Plus);

            Preset = AppVersion < OBDELIXHostVersion.v2003 ? ObdelixTaskPanePreset.tpsDefault : ObdelixTaskPanePreset.tpsXP;
            InitSkinColors();
        }
	}
}
