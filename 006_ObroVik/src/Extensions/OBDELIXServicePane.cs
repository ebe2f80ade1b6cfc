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
        public ADXCTPControl() : base()
        {
        }
    }

    #region implementations
    internal class SelveRenServiceForm : OBDELIXForm
    {
        public SelveRenServiceForm() : base()
        {
            using (new LogIndent("SelveRenServiceForm"))
            {
                fIsClientLayout = true;
                fObdelixLayout = OBDELIXWindowLayout.Client;
            }
        }
        internal override void CreateObdelixObjectInstances()
        {
            this.fFormRegion = new ObdelixFormRegion(this);
            this.fTheme = new ObdelixTheme();
            this.fAppWindow = new ObdelixAppWindow(this);
            this.fContainer = new ObdelixContainer(this);
            if (this.HostVersion == 15)
                this.fContainerPane = new ObdelixContainerPaneOL2013(this.fContainer);
            else
                this.fContainerPane = new ObdelixContainerPaneOL(this.fContainer);
        }
        internal override void OffsetFormPosition(OBDELIXWindowLayout layout)
        {
            if (this.HostVersion == 11 && this.IsInspector() && this.fItemType != 13)
            {
                if (this.ObdelixLayout == OBDELIXWindowLayout.Client)
                {
                    this.ScreenPos.y--;
                    this.AppWindow.ScreenPos.y--;
                    this.AppWindow.ScreenPos.cy++;
                }
            }
        }
        internal override void DrawBorder()
        {
        }
        internal override bool OSCConnected
        {
            get { return this.SocialConnectorAddinConnected; }
        }
        internal override bool ObdelixLockWindowUpdate(IntPtr HwndLock)
        {
            if (this.HostVersion >= 14)
                return true;

            return WindowsAPI.APILockWindowUpdate(HwndLock);
        }
        public override void Hide()
        {
            using (LogIndent logIndent = new LogIndent("SelveRenServiceForm.Hide"))
            {
                if (!this.DesignMode)
                {
                    if (!this.fVisible)
                        return;

                    bool useDefaultHide = this.fInjected ? (this.fContainer.Count <= 1) : WindowsAPI.SendMessage(this.fAppHandle, (int)SubclassMessages.msgExistsLayout, (IntPtr)16, IntPtr.Zero) != (IntPtr)77;
                    if (useDefaultHide)
                    {
                        this.ReleaseFloating();
                        this.ObdelixReject();
                        base.Hide();
                        this.fVisible = false;
                       
                        WindowsAPI.SetParent(this.ObdelixHandle, IntPtr.Zero);

                        if (this.fContainerPane != null)
                            this.fContainerPane.Hide();
                    }
                }
                else
                    base.Hide();
            }
        }
    }
    #endregion
}
