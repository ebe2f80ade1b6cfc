/*
 * Defines an empty Windows Forms control that COM can reach by its fixed ProgID and GUID.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ObroVik.OL;
namespace ObroVik.Extensions
{
    [ProgId("ADXXServicePane.ProgID")]
    [ToolboxItem(false)]
    [Guid("21CA4241-B50A-47df-88AF-A20D07B404BE")]
    public class ADXCTPControl : Control
    {
        /// <summary>
        /// Adds nothing beyond the base Control setup.
        /// </summary>
        public ADXCTPControl() : base()
        {
        }
    }
}
