using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
    /// <summary>
    /// Represents a pane that has the Outlook Express 2003-like task pane UI
    /// </summary>
    /// <remarks>
    /// <para class="Remarks">ObdelixContainerPaneOE is a visual container that belongs to a Outlook Express region and supports
    /// Outlook Express 2003 like task panes </para>
    /// <seealso cref="ObdelixOutExAddinModule"/>
    /// </remarks>
    class ObdelixContainerPaneOE : ObdelixContainerPane
    {

        /// <summary>
        /// The ObdelixContainerPaneOE class constructor
        /// </summary>
        public ObdelixContainerPaneOE(ObdelixContainer owner)
            : base(owner)
        {
        }

        internal override IntPtr PositionInZOrder
        {
            get { return (IntPtr)1; }
        }

        /// <summary>
        /// Initializes a new task pane with the hostVersion and itemType
        /// </summary>
        /// <param name="AppVersion">Outlook Application version</param>
        /// <param name="ItemType">Window type</param>
        /// <param name="AHostHandle">Host window handle</param>
        internal override void Initialize(int AppVersion, int ItemType, IntPtr AHostHandle)
        {
            base.Initialize(AppVersion, ItemType, AHostHandle);
            Preset = (this.AppVersion == OBDELIXHostVersion.vOEVista) ? ObdelixTaskPanePreset.tpsDefault : ObdelixTaskPanePreset.tpsXP;
        }

        /// <summary>
        /// Calculates the 'dots-per-inch' ratio for the tasklist
        /// </summary>
        /// <returns>A 'dots-per-inch' ratio</returns>
        internal override double GetDPIratio()
        {
            double expandValue = 0.93;
            double lessValue = 0.85;
            double result = 1;
            if (PixelsPerInch == 96)
                return result;
            else
            {
                if (AppVersion == OBDELIXHostVersion.vOEVista)
                {
                    expandValue = 0.89;
                }

                result = PixelsPerInch / 96d;
                if (result < 1)
                    result /= lessValue;
                else
                    result *= expandValue;
                return result;
            }
        }

        /// <summary>
        /// Retrieves the zero-based height of the individual Task pane buttons.
        /// </summary>
        internal override int TaskButtonHeight
        {
            get
            {
                if (AppVersion == OBDELIXHostVersion.vOEVista)
                    return HeaderHeight;
                else
                    return base.TaskButtonHeight;
            }
        }

        /// <summary>
        /// Retrieves the zero-based x-coordinate of a Task Pane button that lies at the far left edge of the Task Pane.
        /// </summary>
        internal override int TaskButtonOffset
        {
            get
            {
                if (AppVersion == OBDELIXHostVersion.vOEVista)
                    return 0;
                else
                    return base.TaskButtonOffset;
            }
        }

        /// <summary>
        /// Retrieves the zero-based width of a Task Pane button.
        /// </summary>
        internal override int TaskButtonWidth
        {
            get
            {
                if (AppVersion == OBDELIXHostVersion.vOEVista)
                    return 21;
                else
                    return base.TaskButtonWidth;
            }
        }

        /// <summary>
        /// Retrieves a value indicating the zero-based height of the specified button in 96-dpi, such as an old monitor,
        /// in high dpi ratio this value will be strech to point size
        /// </summary>
        internal override int ScaledButtonHeight
        {
            get
            {
                if (AppVersion == OBDELIXHostVersion.vOEVista)
                    return 23;
                else
                    return base.ScaledButtonHeight;
            }
        }

        /// <summary>
        /// Draws the Pane background area in the minimize state of the panel 
        /// </summary>
        /// <param name="dc">The background graphics</param>
        /// <param name="rect">A rectangle that describe the painting area</param>
        /// <param name="mode">A drawing mode for the task pane</param>
        /// <param name="BorderSize">A border size</param>
        internal override void DrawPaneMinimize(Graphics dc, Rectangle rect, DrawMode mode, int BorderSize)
        {
            DrawBackGround(dc, rect, mode);
            SolidBrush br = new SolidBrush(fItemColor.Background);
            Pen pn = new Pen(fItemColor.Border);
            try
            {
                if (mode == DrawMode.drwThemed)
                {
                    dc.FillRectangle(br, rect);
                    pn.Color = Color.White;
                    dc.DrawRectangle(pn, new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1));
                }
                else
                {
                    br.Color = SystemColors.Control;
                    dc.FillRectangle(br, rect);
                    pn.Color = Utils.GetSystemColor(WindowsAPI.COLOR_3DSHADOW);
                    dc.DrawRectangle(pn, new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1));
                    pn.Color = Color.White;
                    dc.DrawRectangle(pn, new Rectangle(rect.Left + 1, rect.Top + 1, rect.Width - 3, rect.Height - 3));
                }
            }
            finally
            {
                br.Dispose();
                pn.Dispose();
            }

        }

        /// <summary>
        /// Draws a border of a task pane button with the specified rectangle in the specified state
        /// </summary>
        /// <param name="dc">The background graphics</param>
        /// <param name="rect">A button rectangular area</param>
        /// <param name="state">A button state</param>
        internal override void DrawPaneButtonFrame(Graphics dc, Rectangle rect, ObdelixTaskPaneButtonState state)
        {
            if (AppVersion == OBDELIXHostVersion.vOEVista)
            {
                Rectangle btnRect = new Rectangle(rect.Location, rect.Size);
                switch (state)
                {
                    case ObdelixTaskPaneButtonState.isFocused:
                        btnRect.Inflate(0, 1);
                        DrawFrame(dc, btnRect, 1, fBtnColor.Border);
                        break;
                    case ObdelixTaskPaneButtonState.isPressed:
                        DrawFrame(dc, btnRect, 1, fBtnColor.BorderShadow);
                        btnRect.Inflate(-1, 1);
                        DrawFrame(dc, btnRect, 1, fBtnColor.Border);
                        break;
                }
            }
            else
                base.DrawPaneButtonFrame(dc, rect, state);
        }

        /// <summary>
        /// Draws a frame around a task pane
        /// </summary>
        /// <param name="dc">A background graphics</param>
        /// <param name="rect">A rectangular area</param>
        /// <param name="width">A border width</param>
        /// <param name="mode">A drawing mode for the task pane</param>
        internal override void DrawPaneFrame(Graphics dc, Rectangle rect, int width, DrawMode mode)
        {
            if (ObdelixControl != null)
            {
                switch (mode)
                {
                    case DrawMode.drwThemed:

                        switch (ObdelixControl.ObdelixLayout)
                        {
                            case OBDELIXWindowLayout.Left:
                                DrawFrame(dc, rect, width, fWndColor.Border, Border3DSide.Right);
                                break;
                            case OBDELIXWindowLayout.Right:
                                DrawFrame(dc, rect, width, fWndColor.Border, Border3DSide.Left);
                                break;
                        }
                        break;
                    default:
                        base.DrawPaneFrame(dc, rect, width, mode);
                        break;
                }
            }
        }

    }
}
