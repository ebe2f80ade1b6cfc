/*
 * Pairs a message name with its ID. The one-argument constructor registers the name and logs the
 * ID, while the other accepts a known ID as given. The implicit int conversion lets an instance
 * stand wherever a raw message number is expected. The helper methods send or post the message to
 * whatever window handle the caller supplies.
 */
using System;

namespace ObroVik.Extensions 
{
    internal class WinAPIMessage 
    {
        private int _messageID = 0;
        private string _messageName = string.Empty;

        public WinAPIMessage(string MessageName)
        {
            _messageName = MessageName;
            _messageID = WindowsAPI.RegisterMessage(_messageName);
            Log.AddSystemInfo(string.Format("Registered message {0}={1} ", _messageName, _messageID));
        }

        /// <summary>
        /// No registration takes place and nothing is logged; the ID is stored exactly as passed.
        /// </summary>
        public WinAPIMessage(string MessageName, int ID)
        {
            _messageName = MessageName;
            _messageID = ID;
        }

        public override String ToString()
        {
            return _messageName;
        }

        public String Name 
        {
            get { return _messageName; }
        }
        
        public static implicit operator int(WinAPIMessage message)
        {
            return message._messageID;
        }

        public bool CheckMessageResult(IntPtr WindowHandle, IntPtr wParam, IntPtr lParam, int resultValue)
        {
            IntPtr retVal = new IntPtr();
            retVal = WindowsAPI.SendMessage(WindowHandle, _messageID, wParam, lParam);
            // Returns true only when the handler's reply, narrowed to int, equals resultValue.
            return ( (int)retVal == resultValue );
        }

        public IntPtr SendMessage(IntPtr WindowHandle, IntPtr wParam, IntPtr lParam)
        {
            return WindowsAPI.SendMessage(WindowHandle, _messageID, wParam, lParam);
        }

        public void PostMessage(IntPtr WindowHandle, IntPtr wParam, IntPtr lParam)
        {
            WindowsAPI.PostMessage(WindowHandle, _messageID, wParam, lParam);
        }
    }
}
