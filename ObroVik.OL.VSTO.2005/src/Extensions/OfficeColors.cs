/*
 * Holds fixed colors for drawing window frames and backs, panes, buttons and items, grouped by
 * name prefix: clVistaAero, the clXP groups, and the cl2007, cl2010, cl2013 and cl2016 groups with
 * their variants. Every entry is an instance field set when an OfficeColors is constructed, so
 * each instance carries its own copy, and a field reassigned on one instance leaves others
 * unchanged. Most entries are opaque RGB values; a few take system or named colors.
 */
using System.Drawing;
using Microsoft.Win32;
using System.CodeDom.Compiler;
using System.Windows.Forms;

namespace ObroVik.Extensions
{
    internal class OfficeColors
    {
        /// <summary>
        /// Color.FromArgb with three components gives alpha 255, so the color is opaque; (153, 180,
        /// 209) is red 153, green 180, blue 209.
        /// </summary>
        internal Color clVistaAeroWndFrame = Color.FromArgb(153, 180, 209);
        /// <summary>
        /// Unlike the fixed entries, the window back here comes from the system Control color
        /// rather than an RGB triple.
        /// </summary>
        internal Color clVistaAeroWndBack = SystemColors.Control;
        internal Color clVistaAeroBtnFrame = Color.FromArgb(105, 187, 227);
        internal Color clVistaAeroBtnFrameShadow = Color.FromArgb(79, 143, 174);
        internal Color clVistaAeroItemFrame = Color.FromArgb(213, 213, 213);
        internal Color clVistaAeroItemBack = Color.FromArgb(247, 247, 247);

        /// <summary>
        /// The clXPClassic frame and back follow system colors, while its pane, button and item
        /// entries are fixed RGB values.
        /// </summary>
        internal Color clXPClassicWndFrame = SystemColors.ControlDark;
        internal Color clXPClassicWndBack = SystemColors.ControlLightLight;
        /// <summary>
        /// Pane colors come as Begin/End pairs giving the start and end colors of a pane.
        /// </summary>
        internal Color clXPClassicPaneBegin = Color.FromArgb(247, 243, 247);
        internal Color clXPClassicPaneEnd = Color.FromArgb(214, 211, 206);
        internal Color clXPClassicBtnFrame = Color.FromArgb(8, 36, 107);
        /// <summary>
        /// Both focused entries hold (181, 190, 214) and both select entries (247, 247, 247), so
        /// each of these pairs yields a single color from start to end.
        /// </summary>
        internal Color clXPClassicBtnFocusedBegin = Color.FromArgb(181, 190, 214);
        internal Color clXPClassicBtnFocusedEnd = Color.FromArgb(181, 190, 214);
        internal Color clXPClassicBtnSelectBegin = Color.FromArgb(247, 247, 247);
        internal Color clXPClassicBtnSelectEnd = Color.FromArgb(247, 247, 247);
        /// <summary>
        /// Items take four entries, frame, selected, pressed and back, a pattern most later groups
        /// repeat.
        /// </summary>
        internal Color clXPClassicItemFrame = Color.FromArgb(166, 166, 166);
        internal Color clXPClassicItemSelected = Color.FromArgb(182, 189, 210);
        internal Color clXPClassicItemPressed = Color.FromArgb(133, 146, 181);
        internal Color clXPClassicItemBack = Color.FromArgb(236, 234, 231);

        /// <summary>
        /// The clXPStyle group holds only a focused button pair, (255, 235, 189) to (255, 211,
        /// 148), with no frame, pane or item entries.
        /// </summary>
        internal Color clXPStyleBtnFocusedBegin = Color.FromArgb(255, 235, 189);
        internal Color clXPStyleBtnFocusedEnd = Color.FromArgb(255, 211, 148);

        /// <summary>
        /// The clXPBlue window frame and button frame share (0, 44, 148).
        /// </summary>
        internal Color clXPBlueWndFrame = Color.FromArgb(0, 44, 148);
        internal Color clXPBlueWndBack = Color.FromArgb(214, 227, 247);
        internal Color clXPBluePaneBegin = Color.FromArgb(216, 233, 253);
        internal Color clXPBluePaneEnd = Color.FromArgb(123, 164, 224);
        internal Color clXPBlueBtnFrame = Color.FromArgb(0, 44, 148);
        internal Color clXPBlueBtnSelectBegin = Color.FromArgb(231, 239, 255);
        internal Color clXPBlueBtnSelectEnd = Color.FromArgb(156, 190, 239);
        internal Color clXPBlueItemFrame = Color.FromArgb(95, 138, 208);
        /// <summary>
        /// Selected (239, 231, 162) and pressed (237, 158, 47) are identical in clXPBlue,
        /// clXPHomeStead and clXPMetallic; only frames, panes, button selects and backs differ
        /// among the three.
        /// </summary>
        internal Color clXPBlueItemSelected = Color.FromArgb(239, 231, 162);
        internal Color clXPBlueItemPressed = Color.FromArgb(237, 158, 47);
        internal Color clXPBlueItemBack = Color.FromArgb(204, 225, 252);

        /// <summary>
        /// clXPHomeStead repeats the eleven entries of clXPBlue, from window frame to item back,
        /// with its own values.
        /// </summary>
        internal Color clXPHomeSteadWndFrame = Color.FromArgb(99, 130, 90);
        internal Color clXPHomeSteadWndBack = Color.FromArgb(239, 239, 231);
        internal Color clXPHomeSteadPaneBegin = Color.FromArgb(239, 243, 214);
        internal Color clXPHomeSteadPaneEnd = Color.FromArgb(181, 199, 140);
        internal Color clXPHomeSteadBtnFrame = Color.FromArgb(57, 93, 57);
        internal Color clXPHomeSteadBtnSelectBegin = Color.FromArgb(239, 239, 214);
        internal Color clXPHomeSteadBtnSelectEnd = Color.FromArgb(198, 211, 165);
        internal Color clXPHomeSteadItemFrame = Color.FromArgb(166, 177, 137);
        internal Color clXPHomeSteadItemSelected = Color.FromArgb(239, 231, 162);
        internal Color clXPHomeSteadItemPressed = Color.FromArgb(237, 158, 47);
        internal Color clXPHomeSteadItemBack = Color.FromArgb(232, 231, 204);

        /// <summary>
        /// clXPMetallic repeats the same eleven entries once more.
        /// </summary>
        internal Color clXPMetallicWndFrame = Color.FromArgb(123, 125, 148);
        internal Color clXPMetallicWndBack = Color.FromArgb(247, 243, 247);
        internal Color clXPMetallicPaneBegin = Color.FromArgb(247, 243, 255);
        internal Color clXPMetallicPaneEnd = Color.FromArgb(148, 146, 181);
        internal Color clXPMetallicBtnFrame = Color.FromArgb(74, 73, 107);
        internal Color clXPMetallicBtnSelectBegin = Color.FromArgb(231, 235, 247);
        internal Color clXPMetallicBtnSelectEnd = Color.FromArgb(198, 195, 214);
        internal Color clXPMetallicItemFrame = Color.FromArgb(171, 171, 189);
        internal Color clXPMetallicItemSelected = Color.FromArgb(239, 231, 162);
        internal Color clXPMetallicItemPressed = Color.FromArgb(237, 158, 47);
        internal Color clXPMetallicItemBack = Color.FromArgb(229, 229, 238);

        /// <summary>
        /// clXPRoyale defines only a pane pair, nothing for windows, buttons or items.
        /// </summary>
        internal Color clXPRoyalePaneBegin = Color.FromArgb(247, 247, 247);
        internal Color clXPRoyalePaneEnd = Color.FromArgb(239, 235, 239);

        /// <summary>
        /// Button colors for this group sit under a Style prefix with no Blue, Silver or Black
        /// variant, while Blue, Silver and Black each define pane, window and item entries, with
        /// the window back as a Begin/End pair.
        /// </summary>
        internal Color cl2007StyleBtnFocusedBegin = Color.FromArgb(255, 245, 204);
        internal Color cl2007StyleBtnFocusedEnd = Color.FromArgb(255, 220, 122);
        internal Color cl2007StyleBtnSelectedBegin = Color.FromArgb(252, 151, 61);
        internal Color cl2007StyleBtnSelectedEnd = Color.FromArgb(255, 184, 94);
        internal Color cl2007StyleBtnFrameFocused = Color.FromArgb(255, 189, 105);
        internal Color cl2007StyleBtnFrameSelected = Color.FromArgb(251, 203, 60);
        internal Color cl2007BluePaneBegin = Color.FromArgb(227, 239, 255);
        internal Color cl2007BluePaneEnd = Color.FromArgb(179, 212, 255);
        internal Color cl2007BlueWndFrame = Color.FromArgb(101, 147, 207);
        internal Color cl2007BlueWndBackBegin = Color.FromArgb(227, 239, 255);
        internal Color cl2007BlueWndBackEnd = Color.FromArgb(101, 145, 205);
        internal Color cl2007BlueItemSelected = Color.FromArgb(239, 231, 162);
        /// <summary>
        /// Pressed (251, 140, 60) is the same for cl2007Blue, cl2007Silver and cl2007Black;
        /// selected is shared by Blue and Black, while Silver uses (255, 238, 194).
        /// </summary>
        internal Color cl2007BlueItemPressed = Color.FromArgb(251, 140, 60);
        internal Color cl2007BlueItemBack = Color.FromArgb(213, 228, 242);
        internal Color cl2007SilverPaneBegin = Color.FromArgb(242, 242, 249);
        internal Color cl2007SilverPaneEnd = Color.FromArgb(153, 151, 181);
        internal Color cl2007SilverWndFrame = Color.FromArgb(111, 112, 116);
        internal Color cl2007SilverWndBackBegin = Color.FromArgb(240, 241, 242);
        internal Color cl2007SilverWndBackEnd = Color.FromArgb(155, 159, 166);
        internal Color cl2007SilverItemSelected = Color.FromArgb(255, 238, 194);
        internal Color cl2007SilverItemPressed = Color.FromArgb(251, 140, 60);
        internal Color cl2007SilverItemBack = Color.FromArgb(230, 230, 237);
        internal Color cl2007BlackPaneBegin = Color.FromArgb(255, 255, 255);
        internal Color cl2007BlackPaneEnd = Color.FromArgb(189, 193, 200);
        internal Color cl2007BlackWndFrame = Color.FromArgb(76, 83, 92);
        internal Color cl2007BlackWndBackBegin = Color.FromArgb(240, 241, 242);
        /// <summary>
        /// The cl2007Black window back runs from (240, 241, 242), the same start as Silver, down to
        /// the near-black (15, 15, 15).
        /// </summary>
        internal Color cl2007BlackWndBackEnd = Color.FromArgb(15, 15, 15);
        internal Color cl2007BlackItemSelected = Color.FromArgb(239, 231, 162);
        internal Color cl2007BlackItemPressed = Color.FromArgb(251, 140, 60);
        internal Color cl2007BlackItemBack = Color.FromArgb(235, 235, 235);

        /// <summary>
        /// Pane Begin and End are both (219, 225, 231) for cl2010Blue and cl2010Silver, equal to
        /// each one's item back, so these panes have a single color throughout.
        /// </summary>
        internal Color cl2010BluePaneBegin = Color.FromArgb(219, 225, 231);
        internal Color cl2010BluePaneEnd = Color.FromArgb(219, 225, 231);
        /// <summary>
        /// The window back End values for the 2010 groups are declared here, while their Begin
        /// values come further down.
        /// </summary>
        internal Color cl2010BlueWndFrame = Color.FromArgb(187, 200, 216);
        internal Color cl2010BlueWndBackEnd = Color.FromArgb(194, 212, 232);
        internal Color cl2010BlueItemSelected = Color.FromArgb(253, 244, 183);
        internal Color cl2010BlueItemPressed = Color.FromArgb(255, 216, 108);
        internal Color cl2010BlueItemBack = Color.FromArgb(219, 225, 231);

        internal Color cl2010SilverPaneBegin = Color.FromArgb(219, 225, 231);
        internal Color cl2010SilverPaneEnd = Color.FromArgb(219, 225, 231);
        internal Color cl2010SilverWndFrame = Color.FromArgb(211, 215, 234);
        internal Color cl2010SilverWndBackEnd = Color.FromArgb(218, 222, 227);
        internal Color cl2010SilverItemSelected = Color.FromArgb(253, 244, 183);
        internal Color cl2010SilverItemPressed = Color.FromArgb(255, 216, 108);
        internal Color cl2010SilverItemBack = Color.FromArgb(219, 225, 231);

        internal Color cl2010BlackPaneBegin = Color.FromArgb(189, 189, 189);
        internal Color cl2010BlackPaneEnd = Color.FromArgb(145, 145, 145);
        internal Color cl2010BlackWndFrame = Color.FromArgb(117, 117, 117);
        internal Color cl2010BlackWndBackEnd = Color.FromArgb(72, 72, 72);
        internal Color cl2010BlackItemSelected = Color.FromArgb(189, 189, 189);
        internal Color cl2010BlackItemPressed = Color.FromArgb(128, 128, 128);
        /// <summary>
        /// Only cl2010Black has item and button border entries; the other 2010 groups define no
        /// button colors at all.
        /// </summary>
        internal Color cl2010BlackItemBorder = Color.FromArgb(106, 106, 106);
        internal Color cl2010BlackItemBack = Color.FromArgb(89, 89, 89);
        internal Color cl2010BlackBtnBorder = Color.FromArgb(53, 53, 53);

        /// <summary>
        /// The 2010 window back Begin values pair with the End values above; cl2010Blue, for
        /// example, runs from (207, 221, 238) to (194, 212, 232).
        /// </summary>
        internal Color cl2010BlueWndBackBegin = Color.FromArgb(207, 221, 238);
        internal Color cl2010SilverWndBackBegin = Color.FromArgb(233, 237, 241);
        internal Color cl2010BlackWndBackBegin = Color.FromArgb(131, 131, 131);

        /// <summary>
        /// Each 2013 group defines a single window back and no pane, button or item colors.
        /// </summary>
        internal Color cl2013WhiteWndBack = Color.White;

        internal Color cl2013LightWndBack = Color.FromArgb(241, 241, 241);

        internal Color cl2013DarkWndBack = Color.FromArgb(222, 222, 222);

        /// <summary>
        /// The cl2016 button colors sit under a Style prefix, focused (0, 114, 198) and selected
        /// (0, 103, 179), beside the cl2016ColorfulkWndBack window back.
        /// </summary>
        internal Color cl2016ColorfulkWndBack = Color.White;
        internal Color cl2016StyleBtnFocused = Color.FromArgb(0, 114, 198);
        internal Color cl2016StyleBtnSelected = Color.FromArgb(0, 103, 179);

        /// <summary>
        /// cl2016Dark and cl2016Black each add only a window back of their own.
        /// </summary>
        internal Color cl2016DarkWndBack = Color.FromArgb(106, 106, 106);
        internal Color cl2016BlackWndBack = Color.FromArgb(37, 37, 37);

    }
}
