/*
 * Specializes the base container pane by host version: AppVersion picks the pane offset, how the
 * splitter is painted, how the frame is drawn and whether window updates are locked. Initialize
 * calls the base setup first. It then derives Preset and fNewDesign, and only after that calls
 * InitSkinColors.
 */
namespace ObroVik.Extensions
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Windows.Forms;

    #endregion Using Directives

    internal class ObdelixContainerPanePP : ObdelixContainerPane
    {
        public ObdelixContainerPanePP(ObdelixContainer owner)
            : base(owner)
        {
        }

        internal override OBDELIXRect PaneOffset
        {
            get
            {
                // Below v2007, every layout except Bottom gets a 2 in the offset's second
                // component. At v2007 and later, or with Bottom, the base offset is used.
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

        internal override bool EnableSeparator()
        {
            return true;
        }

        /// <summary>
        /// The checkIgnore argument is ignored, and the base resize always receives true.
        /// </summary>
        internal override void DoResize(bool checkIgnore)
        {
            base.DoResize(true);
        }

        internal override void DrawSplitter(Graphics dc, Rectangle rect)
        {
            // At v2007 the splitter gets a gradient, at v2010 the themed background, and every
            // other version uses the base splitter.
            switch (AppVersion)
            {
                case OBDELIXHostVersion.v2007:
                    DrawGradient(dc, rect);
                    break;
                case OBDELIXHostVersion.v2010:
                    DrawBackGround(dc, rect, DrawMode.drwThemed);
                    break;
                default:
                    base.DrawSplitter(dc, rect);
                    break;
            }
        }

        /// <summary>
        /// Draws nothing when width is zero or negative. The frame is one pixel narrower than rect,
        /// and in non-simple mode v2003 gets no frame at all.
        /// </summary>
        internal override void DrawPaneFrame(Graphics dc, Rectangle rect, int width, DrawMode mode)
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

        internal override bool ObdelixLockWindowUpdate(IntPtr HwndLock)
        {
            // Only versions below v2010 lock window updates. Newer versions skip the call and
            // report success by returning true.
            if (AppVersion < OBDELIXHostVersion.v2010)
                return WindowsAPI.APILockWindowUpdate(HwndLock);
            else
                return true;
        }

        internal override void Initialize(int AAppVersion, int ItemType, IntPtr AHostHandle)
        {
            base.Initialize(AAppVersion, ItemType, AHostHandle);

            Preset = AppVersion < OBDELIXHostVersion.v2003 ? ObdelixTaskPanePreset.tpsDefault : ObdelixTaskPanePreset.tpsXP;
            // fNewDesign is true only from v2007 onward, and then only if the control reports the
            // Office2007Plus visual style. With no control, the version test alone decides.
            fNewDesign = AAppVersion >= (int)OBDELIXHostVersion.v2007;
            if (fNewDesign && ObdelixControl != null)
                fNewDesign = (ObdelixControl.GetVisualStyle() == ObdelixVisualStyle.Office2007Plus);
            InitSkinColors();
        }
    }
}
