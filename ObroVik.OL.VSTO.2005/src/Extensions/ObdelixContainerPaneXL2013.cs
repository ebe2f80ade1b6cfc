/*
 * Turns ObdelixContainerPaneXL into a flat design: fNewDesign is always on, frame, border,
 * separator and minimize painting are off, and the parent's one-pixel position nudges are
 * disabled. The background is a solid fill edged with border lines. Buttons, gallery items, menu
 * items and a highlighted header are solid fills in the fixed green button colours set by
 * InitThemeColor. Header height and pane offsets are fixed values, and pane text is always black.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Attribute = System.Attribute;

namespace ObroVik.Extensions
{
	internal class ObdelixContainerPaneXL2013 : ObdelixContainerPaneXL
	{
		public ObdelixContainerPaneXL2013(ObdelixContainer owner)
			: base(owner)
		{
		}

		internal override void Initialize(int AAppVersion, int ItemType, IntPtr AHostHandle)
		{
			base.Initialize(AAppVersion, ItemType, AHostHandle);
			// Assigned after the base call, overriding the parent's version and visual-style test.
			fNewDesign = true;
		}

		protected override void InitThemeColor(ThemeColorIndex index)
		{
			base.InitThemeColor(index);

            // Equal Begin and End colours make the focused and selected states single solid
            // colours.
            fBtnColor.FocusedBegin = Color.FromArgb(211, 240, 224);
            fBtnColor.FocusedEnd = Color.FromArgb(211, 240, 224);
            fBtnColor.SelectedBegin = Color.FromArgb(159, 213, 183);
            fBtnColor.SelectedEnd = Color.FromArgb(159, 213, 183);
		}

        /// <summary>
        /// Empty, replacing the parent's per-version one-pixel shifts of ScreenPos.
        /// </summary>
        internal override void OffsetPanePosition()
        {
        }

		internal override OBDELIXRect PaneOffset
		{
			get
            {
                OBDELIXRect orv;

                // Each layout gets margins of 5 or 6 with a 2 on one side, and the 2 falls in a
                // different component for each layout. Any other layout gets no offset.
                switch (FormLayout)
                {
                    case OBDELIXWindowLayout.Left:
                        orv = new OBDELIXRect(5, 5, 2, 6);
                        break;

                    case OBDELIXWindowLayout.Right:
                        orv = new OBDELIXRect(2, 5, 5, 6);
                        break;

                    case OBDELIXWindowLayout.Top:
                        orv = new OBDELIXRect(5, 5, 5, 2);
                        break;

                    case OBDELIXWindowLayout.Bottom:
                        orv = new OBDELIXRect(5, 2, 5, 6);
                        break;

                    default:
                        orv = new OBDELIXRect(0, 0, 0, 0);
                        break;
                }

                return orv;
            }
		}

        internal override void DrawBackGround(Graphics dc, Rectangle rect, DrawMode mode)
        {
            // Fills with the window background first, then draws the border lines on top.
            DrawBackGround(dc, rect, fWndColor.Background);

            // The Office2016_DarkGray theme gets the fill with no border lines.
            if (ThemeIndex != ThemeColorIndex.Office2016_DarkGray)
            {
                OBDELIXWindowLayout tmpFormLayout = FormLayout;
                Pen pen = new Pen(fWndColor.Border);

                switch (tmpFormLayout)
                {
                    case OBDELIXWindowLayout.Left:
                        // Right and Bottom are exclusive, so the right and bottom lines sit at
                        // Right - 1 and Bottom - 1 to stay inside rect. Every layout gets a top
                        // line, and Left, Right and Top each add the edge opposite their side.
                        dc.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom); // right
                        dc.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top); // top
                        break;
                    case OBDELIXWindowLayout.Right:
                        dc.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom); // left
                        dc.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top); // top
                        break;
                    case OBDELIXWindowLayout.Top:
                        dc.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1); // bottom
                        dc.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top); // top
                        break;
                    case OBDELIXWindowLayout.Bottom:
                        dc.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top); // top
                        break;
                }

                pen.Dispose();
            }
        }

        internal override void DrawPane(Graphics dc, Rectangle rect, DrawMode mode, int BorderSize)
		{
            // Only a highlighted header is filled; otherwise nothing is painted here.
            if (IsHeaderHighlight())
                DrawBackGround(dc, rect, fBtnColor.FocusedBegin);
        }

        internal override void DrawPaneMinimize(Graphics dc, Rectangle rect, DrawMode mode, int BorderSize)
        {
        }

        internal override void DrawPaneFrame(Graphics dc, Rectangle rect, int width, DrawMode mode)
        {
        }

        internal override void DrawBorder(Graphics dc, Rectangle rect, int depth)
        {
        }

        internal override void DrawPaneButton(Graphics dc, Rectangle btnRect, int btnImage, 
            ObdelixTaskPaneButtonState state, DockStyle style, float alpha)
        {
            // Focused gets the light fill, and selected and pressed get the darker one. Other
            // states get no fill before the skin image is drawn.
            switch (state)
            {
                case ObdelixTaskPaneButtonState.isFocused:
                    DrawBackGround(dc, btnRect, fBtnColor.FocusedBegin);
                    break;
                case ObdelixTaskPaneButtonState.isSelected:
                case ObdelixTaskPaneButtonState.isPressed:
                    DrawBackGround(dc, btnRect, fBtnColor.SelectedBegin);
                    break;
            }

            Rectangle rect = GetSkinRect((ObdelixTaskPaneButton)btnImage, state);
            // Disabled buttons are drawn at half opacity.
            if (state == ObdelixTaskPaneButtonState.isDisabled)
                DrawImage(dc, GetImageRect(btnRect, rect), rect, 0.5f);
            else
                DrawImage(dc, GetImageRect(btnRect, rect), rect);
        }

        internal override void DrawGalleryItem(Graphics dc, Rectangle rect, int itemIndex,
            ObdelixTaskPaneButtonState state, float alpha)
        {
            // Items in other states are filled only when IsItemHighlight reports them.
            switch (state)
            {
                case ObdelixTaskPaneButtonState.isFocused:
                    DrawBackGround(dc, rect, fBtnColor.FocusedBegin);
                    break;
                case ObdelixTaskPaneButtonState.isSelected:
                case ObdelixTaskPaneButtonState.isPressed:
                    DrawBackGround(dc, rect, fBtnColor.SelectedBegin);
                    break;
                default:
                    if (IsItemHighlight(itemIndex))
                        DrawBackGround(dc, rect, fBtnColor.FocusedBegin);
                    break;
            }
        }

		internal override void DrawMenuItem(Graphics dc, MenuItem menuItem, Rectangle rect, DrawItemState state)
		{
			// Width of the icon column. A TaskMenuItemHeight of 20 gives 24, so a 16-pixel icon
			// sits (24 - 16) / 2 = 4 pixels in, and the caption starts after the column plus
			// TaskButtonOffset.
			int iconOffset = (int)Math.Round(TaskMenuItemHeight * 1.2);
			bool highlight = IsItemHighlight(menuItem.Index);
			Graphics tmp = dc;
			SolidBrush Brush = new SolidBrush(Color.Black);

			// Selected or highlighted items get the focus fill, and all others are filled white
			// rather than with the window background.
			if ((state & DrawItemState.Selected) == DrawItemState.Selected || highlight)
				DrawBackGround(dc, rect, fBtnColor.FocusedBegin);
			else
				DrawBackGround(dc, rect, Color.White);

			// A negative index leaves only the background. Only forms with a nonzero AppHandle get
			// an icon and a caption.
			int nItemIndex = menuItem.Index;
			if (nItemIndex >= 0)
			{
				ObdelixContainerForm frm = (ObdelixContainerForm)this.ContainerForm[nItemIndex];
				if ((IntPtr.Zero != frm.Param.AppHandle))
				{
					if (frm.Glyph is Image)
					{
						int imageWidth = TaskIconWidth;
						int imageHeight = TaskIconHeight;
						Rectangle iconRect = new Rectangle(rect.Left + (iconOffset - imageWidth) / 2,
							rect.Top + (TaskMenuItemHeight - imageHeight) / 2, imageWidth, imageHeight);
						tmp.DrawImage((Image)frm.Glyph, iconRect);
					}
					string cpt = frm.Param.Caption;
					WindowsAPI.LogFontStyles fs = WindowsAPI.LogFontStyles.FW_NORMAL;
					FontStyle fst = FontStyle.Regular;
					if (menuItem.DefaultItem)
					{
						fs = WindowsAPI.LogFontStyles.FW_BOLD;
						fst = FontStyle.Bold;
					}
					Font fnt = null;
					try
					{
						// Uses the system menu font, bold for the default item. If getting it
						// throws, the pane's Font in the matching style is used.
						fnt = Font.FromLogFont(WindowsAPI.GetSystemFont(WindowsAPI.NCFont.ncMenuFont, fs));
					}
					catch
					{
						fnt = new Font(this.Font, fst);
					}
					SizeF sz = dc.MeasureString(cpt, fnt);
					Brush.Color = Color.FromArgb(59, 59, 59);
					// The caption is centred vertically using its measured height.
					tmp.DrawString(cpt, fnt, Brush, new PointF(TaskButtonOffset + rect.Left + iconOffset, rect.Top + (rect.Height - sz.ToSize().Height) / 2));
					fnt.Dispose();
				}
			}
			if (Brush != null)
				Brush.Dispose();
		}

        internal override int HeaderHeight
        {
            get
            {
                // Fixed at 23 pixels scaled by DPIratio, ignoring any value given to the setter. A
                // DPIratio of 1.5 gives 34.5, which Math.Round takes to the even value 34.
                int height = (int)Math.Round(23.0 * DPIratio);
                return height;
            }
            set
            {
                base.HeaderHeight = value;
            }
        }

        internal override void DrawSeparator(Graphics dc, Rectangle rect)
        {
        }

		protected override void OnPrint(PaintEventArgs e)
		{
			// Printing paints the themed background over the clip rectangle only.
			DrawBackGround(e.Graphics, e.ClipRectangle, DrawMode.drwThemed);
		}

		internal override ObdelixSplitMotion GetSplitMotion()
		{
			return ObdelixSplitMotion.frame;
		}

		internal override Font GetTextFont()
		{
			// Creates a new Font on every call.
			return new Font(this.Font, FontStyle.Regular);
		}

        internal override Color GetPaneTextColor(ObdelixTaskPaneButtonState state)
        {
            // Returns black for every button state.
            return Color.Black;
        }

		internal override Point GetSkinPartOffset(ObdelixSkinPartKind kind)
        {
            switch (kind)
            {
                case ObdelixSkinPartKind.Header:
                    // Header parts move one pixel along x in horizontal layout and along y
                    // otherwise. Other kinds use the base offset.
                    return this.PaneLayout == ObdelixPaneLayout.plHorizontal ? new Point(1, 0) : new Point(0, 1);
            }

			return base.GetSkinPartOffset(kind);
        }
	}
}
