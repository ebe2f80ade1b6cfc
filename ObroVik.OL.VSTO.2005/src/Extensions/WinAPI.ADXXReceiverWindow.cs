/*
 * Hidden native window that receives registered custom messages and passes them to the
 * CustomWindowMessage handlers in its list. WndProc first checks whether any handler owns the
 * message ID. If one does, it runs every handler with that ID in list order; all other messages
 * get default processing. A flag marks a dispatch in progress, so a matching message that arrives
 * during a handler is answered with NoRealized instead of running the handlers again.
 */
using System;
using System.Collections;
using System.Windows.Forms;


namespace ObroVik.Extensions 
{
    internal class ADXXReceiverWindow : NativeWindow, IDisposable
    {
        /// <summary>
        /// Result returned for a matching message that arrives while another one is still being
        /// handled.
        /// </summary>
        private const int NoRealized = 10;
        private ArrayList customMessages = null;
        internal string ReceiverClassName = string.Empty;
        internal string ReceiverWindowName = string.Empty;
        private bool _execute = false;
        private int LastExecutedMessage = 0;

        public ADXXReceiverWindow(string caption)
        {
            CreateParams cp = new CreateParams();
            cp.Parent = WindowsAPI.GetDesktopWindow();
            cp.Style = 0x40000000;
            cp.Caption = caption;
            CreateHandle(cp);
            // The list is created only after CreateHandle. Any message delivered during creation
            // finds a null list, is treated as unregistered and goes to default processing.
            customMessages = new ArrayList();
            if (Handle != IntPtr.Zero)
            {
                // The class name and window text are read back from the new handle, and both stay
                // empty if creation produced no handle.
                ReceiverClassName = WindowsAPI.GetClassName(Handle);
                ReceiverWindowName = WindowsAPI.GetWindowText(Handle);
            }
            else
            {
                ReceiverClassName = string.Empty;
                ReceiverWindowName = string.Empty;
            }
        }

        public void Dispose()
        {
            for (int i = 0; i < customMessages.Count; i++)
            {
                if (customMessages[i] != null)
                {
                    (customMessages[i] as CustomWindowMessage).Dispose();
                }
            }
            customMessages.Clear();

            customMessages = null;
            DestroyHandle();
        }

        /// <summary>
        /// Compares exact runtime types, so an instance of a subclass does not count as a match.
        /// </summary>
        public bool Exists(Type customWindowMessageType)
        {
            for (int i = 0; i < customMessages.Count; i++)
            {
                if (customMessages[i].GetType() == customWindowMessageType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A null argument is ignored, and a second handler of the same type is accepted, so
        /// callers use Exists first if they want only one.
        /// </summary>
        public void AddReceiverCustomMessage(CustomWindowMessage customWindowMessage)
        {
            if (customWindowMessage == null)
            {
                return;
            }
            customMessages.Add(customWindowMessage);
        }


        internal bool Execute
        {
            get { return _execute; }
            set
            {
                _execute = value;
            }
        }

            // регистрация определенных пользователем сообщений
        private bool RegisterMessage(int Msg)
        {
            // Only tests membership: it returns true when any listed handler has this ID, and
            // false when the list is null.
            bool ret = false;
            if (customMessages != null)
            {
                for (int i = 0; i < customMessages.Count; i++)
                {
                    if ((customMessages[i] as CustomWindowMessage).MessageID == Msg)
                    {
                        ret = true;
                    }
                }
            }
            return ret;
        }
        // обработка поступающих сообщений
        protected override void WndProc(ref Message m)
        {
            // A matching message never reaches base.WndProc, even when it is answered with
            // NoRealized.
            if (RegisterMessage(m.Msg))
            {
                if (Execute)
                {
                    m.Result = (IntPtr)NoRealized;
                }
                else
                {
                    LastExecutedMessage = m.Msg;
                    // The index advances only when the current entry is kept, because RemoveAt
                    // moves the next entry into slot i. StopProcess is checked on every handler,
                    // not only those whose ID matched. When two handlers share an ID, m.Result
                    // keeps the return value of the later one.
                    for (int i = 0; i >= 0 && i < customMessages.Count; )
                    {
                        if ((customMessages[i] as CustomWindowMessage).MessageID == m.Msg)
                        {
                            try
                            {
                                // The finally block clears the flag even if ProcessMessage throws,
                                // so later messages are not all answered with NoRealized.
                                Execute = true;
                                m.Result = (customMessages[i] as CustomWindowMessage).ProcessMessage(m.WParam, m.LParam);
                            }
                            finally
                            {
                                Execute = false;
                            }
                        }
                        if ((customMessages[i] as CustomWindowMessage).StopProcess)
                        {
                            (customMessages[i] as CustomWindowMessage).Dispose();
                            customMessages[i] = null;
                            customMessages.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
