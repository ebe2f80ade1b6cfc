using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;

namespace ObroVik.Extensions
{
    internal class ObdelixSplitterRuler
    {
        private Point oldPos = new Point(0, 0);
        private Rectangle fClipRect;
        private Rectangle fMoveRect;
        private bool fMouseDown;
        private bool fSplitMove;
        private bool fSplitterDragging;

        private Point fDownPos;
        private ObdelixContainerPane fOwner = null;
        private Rectangle fBounds = new Rectangle(0, 0, 0, 0);
        private ObdelixSplitMotion fSplitMotion = ObdelixSplitMotion.traverse;
        private OBDELIXWindowLayout fLayout = OBDELIXWindowLayout.Left;

        private ObdelixSplitterFrame frame = null;
        private WindowsAPI.WINDOWPOS framePos = new WindowsAPI.WINDOWPOS();
        private bool isVertical = true;
        
        public ObdelixSplitterRuler(ObdelixContainerPane AOwner, Rectangle ASplitBounds)
        {
            fOwner = AOwner;
            fBounds = ASplitBounds;
            fLayout = fOwner.FormLayout;
            fSplitMotion = fOwner.GetSplitMotion();
            isVertical = ((fLayout == OBDELIXWindowLayout.Left)|| (fLayout == OBDELIXWindowLayout.Right));
        }

        public void Dispose()
        {
            if (this.frame != null)
            {
                this.frame.Hide();
                this.frame.Dispose();
                this.frame = null;
            }
        }


        internal bool VerifyConstrains(Point ASplitPos)
        {
            bool result = true;
		    if (fOwner.ObdelixControl != null)
			    result = fOwner.ObdelixControl.VerifyConstraints(ASplitPos);
		    if (result && fOwner.AppWindow != null)
		    {
			    IntPtr prevLayoutWindow = fOwner.AppWindow.Handle;
			    IntPtr wParam = Marshal.AllocHGlobal(IntPtr.Size);
			    try
			    {
				    if ((int) SubclassMessages.msgExistsLayout.SendMessage(prevLayoutWindow, (IntPtr) 16, wParam).ToInt32() == 0x4D)
					    prevLayoutWindow = (IntPtr) Marshal.ReadIntPtr(wParam);
			    } 
                finally 
                {
				    Marshal.FreeHGlobal(wParam);
			    }
			    WindowsAPI.RECT recLayoutWindow;
			    WindowsAPI.GetWindowRect(prevLayoutWindow, out recLayoutWindow);
			    WindowsAPI.RECT recLayout;
			    WindowsAPI.GetWindowRect(fOwner.Handle, out recLayout);
			    WindowsAPI.RECT recParent;
			    WindowsAPI.GetWindowRect(fOwner.AppWindow.Parent, out recParent);
			    WindowsAPI.OffsetRect(ref recLayoutWindow, -recParent.Left, -recParent.Top);
			    WindowsAPI.OffsetRect(ref recLayout, -recParent.Left, -recParent.Top);
			    WindowsAPI.WINDOWPOS wp = fOwner.ScreenPos;

                switch (fOwner.FormLayout)
                {
                    case OBDELIXWindowLayout.Left:
					    recLayoutWindow.Left -= wp.cx;
					    recLayoutWindow.Top = recLayout.Top;
					    recLayoutWindow.Bottom = recLayout.Bottom;
					    WindowsAPI.InflateRect(ref recLayoutWindow, -10, 0); // deflate rect on 10 from horizontal bounds
					    break;
				    case OBDELIXWindowLayout.Right:
					    recLayoutWindow.Right += wp.cx;
					    recLayoutWindow.Top = recLayout.Top;
					    recLayoutWindow.Bottom = recLayout.Bottom;
					    WindowsAPI.InflateRect(ref recLayoutWindow, -10, 0);
					    break;
				    case OBDELIXWindowLayout.Top:
					    recLayoutWindow.Top -= wp.cy;
					    if ((fOwner).IsHeaderVisible())
					    {
						    recLayoutWindow.Top += fOwner.HeaderHeight - 10;
					    }
					    WindowsAPI.InflateRect(ref recLayoutWindow, 0, -10);
					    break;
				    case OBDELIXWindowLayout.Bottom:
					    recLayoutWindow.Bottom += wp.cy;
					    if ((fOwner).IsHeaderVisible())
					    {
						    recLayoutWindow.Bottom -= fOwner.HeaderHeight - 10;
					    }
					    WindowsAPI.InflateRect(ref recLayoutWindow, 0, -10);
					    break;
			    }

			    result = WindowsAPI.PtInRect(ref recLayoutWindow,
				    WindowsAPI.GetApiPoint(ASplitPos.X + fDownPos.X + recLayout.Left , ASplitPos.Y + fDownPos.Y + recLayout.Top));
		    }
		    return result;
        }

        internal void DoMouseDown(int Param, Point mousePt)
        {
            oldPos = new Point(0, 0);

		    if (!fOwner.IsMinimizedState() && !fOwner.EnableSplitterResize())
		    {
			    fMouseDown = true;
			    fDownPos = mousePt;

			    fClipRect = fOwner.GetClipRect();
			    fMoveRect = this.fBounds;

			    OBDELIXWindowLayout fLayout = fOwner.FormLayout;
                bool isVertical = ((fLayout == OBDELIXWindowLayout.Left)|| (fLayout == OBDELIXWindowLayout.Right));
			    WindowsAPI.RECT frame;
			    WindowsAPI.RECT rec;
			    WindowsAPI.GetWindowRect(fOwner.AppWindow.Parent, out rec);
			    WindowsAPI.GetWindowRect(fOwner.ObdelixHandle, out frame);
			    fSplitMove = true;
			    switch (this.fSplitMotion)
			    { 
                    case ObdelixSplitMotion.traverse:
					    fMoveRect.X += frame.Left - rec.Left;
					    fMoveRect.Y += frame.Top - rec.Top;
					    if (isVertical)
					    {
						    fMoveRect.Width = 4;
						    fMoveRect.X = frame.Left - rec.Left + mousePt.X - 2;
					    }
					    else
					    {
						    fMoveRect.Height = 4;
						    fMoveRect.Y = frame.Top - rec.Top + mousePt.Y - 2;
					    }
					    fOwner.DrawMoveSplitter(oldPos, this.fMoveRect, false);
					    break;
				    case ObdelixSplitMotion.frame:
					    fMoveRect.X += frame.Left;
					    fMoveRect.Y += frame.Top;
					    WindowsAPI.RectToWindowPos(this.fMoveRect, ref this.framePos);
					    if (this.frame == null)
						    this.frame = new ObdelixSplitterFrame(fOwner);
					    if (isVertical)
					    {
						    framePos.cx = 4;
						    framePos.x = frame.Left + mousePt.X - 2;
					    }
					    else
					    {
						    framePos.cy = 4;
						    framePos.y = frame.Top + mousePt.Y - 2;
					    }
					    this.frame.UpdatePos(this.framePos);
					    break;
			    }
		    }
        }

        internal void DoMouseMove(int Param, Point mousePt)
        {
            if ((Param == 1) && fMouseDown && fSplitMove)
            {
			    Point newPos = new Point(mousePt.X - fDownPos.X, mousePt.Y - fDownPos.Y);
			    bool IsVerified = this.VerifyConstrains(newPos);
			    if (IsVerified)
			    {
				    switch (this.fSplitMotion)
				    {
					    case ObdelixSplitMotion.dragging:
						    if (! this.fSplitterDragging)
						    {
							    this.fSplitterDragging = true;
							    if (this.fLayout == OBDELIXWindowLayout.Right || this.fLayout == OBDELIXWindowLayout.Bottom)
								    this.fOwner.SetSplitterMove(newPos.X, newPos.Y);
							    else
								    this.fOwner.SetSplitterMove(newPos.X - this.oldPos.X, newPos.Y - this.oldPos.Y);
							    this.fOwner.SyncObdelixRefresh();
							    this.oldPos = newPos;
							    this.fOwner.SetSplitterMove(0, 0);
							    this.fSplitterDragging = false;
						    }
						    break;
					    case ObdelixSplitMotion.traverse:
						    this.fOwner.DrawMoveSplitter(oldPos, fMoveRect, false);
						    this.fOwner.DrawMoveSplitter(newPos, fMoveRect, false);
						    this.oldPos = newPos;
						    break;
					    case ObdelixSplitMotion.frame:
						    if (this.frame != null)
						    {
							    if (this.isVertical)
                                    this.framePos.x += newPos.X - this.oldPos.X;
							    else
                                    this.framePos.y += newPos.Y - this.oldPos.Y;
							    this.frame.UpdatePos(this.framePos);
						    }
						    this.oldPos = newPos;
						    break;
				    }
			    }
		    }
        }

        internal void DoMouseUp(int Param, Point mousePt)
        {
            if (this.fSplitMove && ! this.fOwner.EnableSplitterResize())
			{
				this.fMouseDown = false;
				switch (this.fSplitMotion)
				{
					case ObdelixSplitMotion.traverse:
						this.fOwner.DrawMoveSplitter(oldPos, fMoveRect, true);
						if (isVertical)
							fOwner.SetSplitterMove(oldPos.X, 0);
						else
							fOwner.SetSplitterMove(0, oldPos.Y);
						fOwner.SyncObdelixRefresh();
						break;
					case ObdelixSplitMotion.frame:
						if (this.frame != null)
						{
							this.frame.Hide();
							this.frame.Dispose();
							this.frame = null;
						}
						if (isVertical)
							this.fOwner.SetSplitterMove(oldPos.X, 0);
						else
							this.fOwner.SetSplitterMove(0, oldPos.Y);
						this.fOwner.SyncObdelixRefresh();
						break;
				}
				this.fOwner.SetSplitterMove(0, 0);
			}
        }
    }

	internal class ObdelixHighLightController
	{
        internal bool IsStoped
        {
            get{ 
                return isStoped; 
            }
        }

        internal IntPtr FormHandle
        {
            get{
                return this.formHandle;
            }
            set{
                this.formHandle = value;
            }
        }

        private void OnTimer(object sender, EventArgs e)
        {
            if (period == 0)
            {
                if (!owner.Highlighted)
                {
                    StopTimer();
                    owner.Highlighted = true;
                    WindowsAPI.PostMessage(owner.ObdelixHandle, WindowsAPI.WM_PAINT, IntPtr.Zero, IntPtr.Zero);
                    return;
                }
            }
            owner.Highlighted = !owner.Highlighted;
            if(period != 0)
                if (owner.Highlighted)
                    period--;
        }

        private void OnThreadTimer(object state)
        {
            OnTimer(null, new EventArgs());
        }

        private ObdelixContainerPane owner = null;
        private IntPtr formHandle = IntPtr.Zero;
        private uint startTickCount = 0;
        private uint interval = 0;
        private uint period = 0;
        private bool isStoped = true;
        private System.Threading.Timer threadTimer = null;
        private readonly object timerLock = new object();

		public ObdelixHighLightController(ObdelixContainerPane AOwner)
		{
			owner = AOwner;
            owner.fHighlighted = false;
		}
		
		public void Dispose()
		{
			StopTimer();
		}

        private void StartTimer() 
        { 
            isStoped = false;
            if (this.threadTimer == null)
            {
                this.threadTimer = new System.Threading.Timer(this.OnThreadTimer, null, this.interval, this.interval);
            } else {
                this.threadTimer.Change(this.interval, this.interval);
            }
	    }
		
		private void StopTimer()
		{
            lock (timerLock)
            {
                if (threadTimer != null)
                {
                    threadTimer.Dispose();
                    threadTimer = null;
                }
                isStoped = true;
            }
		}

        internal void Initialize(ObdelixBlinkingParam blinkParam)
		{
			lock (timerLock)
			{
				if (threadTimer == null || interval != blinkParam.Interval)
				{
					formHandle = blinkParam.FormHandle;
					interval = blinkParam.Interval;
					period = 1;
					if (blinkParam.Period > 1)
						period = blinkParam.Period - 1;
					owner.Highlighted = false;
					startTickCount = WindowsAPI.GetTickCount();
					StartTimer();
				}
			}
        }

	}	
}
