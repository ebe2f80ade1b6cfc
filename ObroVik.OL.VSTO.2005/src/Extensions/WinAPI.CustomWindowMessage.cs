/*
 * Base class for one named window message tied to a fixed receiver window. The constructor asks
 * the derived class for the name, registers it with the system and logs the returned ID as system
 * info. Senders use SendMessage, PostMessage or SendMessageSync with that ID. On the receiving
 * side, ADXXReceiverWindow matches the ID and calls ProcessMessage.
 */
using System;


namespace ObroVik.Extensions 
{
    internal abstract class CustomWindowMessage : IDisposable
    {
        private IntPtr _receiverHandle = IntPtr.Zero;
        private string _messageName = string.Empty;
        private int _messageID = 0;
        /// <summary>
        /// The receiver window checks this after each dispatch pass. When it is true, the receiver
        /// disposes this object and removes it from its list.
        /// </summary>
        public bool StopProcess = false;

        public CustomWindowMessage(IntPtr receiverHandle)
        {
            _receiverHandle = receiverHandle;
            // This runs inside the base constructor, so GetMessageName executes before the derived
            // constructor's body and must not rely on fields assigned there.
            RegisterMessage(GetMessageName());
        }

        protected abstract string GetMessageName();

        // имя добавляемого определяемого сообщения для наблюдения соответствующего окна в системе Windows
        public string MessageName
        {
            get { return _messageName; }
        }

        // id регистируемого сообщения
        public int MessageID
        {
            get { return _messageID; }
        }
        // регистрация определяемого сообщения
        private void RegisterMessage(string messageName)
        {
            _messageName = messageName;
            // The same name yields the same ID in every process of the session, which lets sender
            // and receiver agree without sharing a constant.
            _messageID = WindowsAPI.RegisterMessage(_messageName);
            Log.AddSystemInfo(string.Format("Registered message {0}={1} ", _messageName, _messageID));
        }

        public IntPtr SendMessage(IntPtr wParam, IntPtr lParam)
        {
            if (_receiverHandle == IntPtr.Zero)
            {
                throw new Exception(this.GetType().Name + ". ReceiverHandle shoud be define.");
            }
            return WindowsAPI.SendMessage(_receiverHandle, MessageID, wParam, lParam);
        }

        /// <summary>
        /// When the hook engine is in use, the message is sent directly. Otherwise it is sent only
        /// when the mutex block reports exclusive access. Failing that, a warning is logged and
        /// zero is returned without sending anything.
        /// </summary>
        public IntPtr SendMessageSync(IntPtr wParam, IntPtr lParam, System.Threading.Mutex hSynchronizationMutex, bool WatchEngineIsHook)
        {
            if (WatchEngineIsHook)
            {
                return SendMessage(wParam, lParam);
            }
            else
            {
                if (_receiverHandle == IntPtr.Zero)
                {
                    throw new Exception(this.GetType().Name + ". ReceiverHandle shoud be define.");
                }
                if (hSynchronizationMutex == null)
                {
                    throw new ArgumentException("hSynchronizationMutex is null");
                }
                using (LogEvent logEvent = new LogEvent(string.Format("{0}.SendMessageSync", this.GetType().Name)))
                {
                    using (WindowsAPI.MutexBlock SynchronizationMutex = WindowsAPI.MutexBlock.GetInstance(hSynchronizationMutex
                    , this.GetType().Name))
                    {
                        // A null block also counts as free access, so only a non-null block
                        // without exclusive access suppresses the send.
                        if (SynchronizationMutex == null || SynchronizationMutex != null && SynchronizationMutex.IsExclusiveAccess)
                        {
                            return WindowsAPI.SendMessage(_receiverHandle, MessageID, wParam, lParam);
                        }
                        else
                        {
                            Log.AddWarning(this.GetType().Name + ".SendMessageSync.WaitForSingleObject != WAIT_OBJECT_0");
                            return (IntPtr)0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns as soon as the message is queued, so the handler's result is never available to
        /// the caller.
        /// </summary>
        public void PostMessage(IntPtr wParam, IntPtr lParam)
        {
            if (_receiverHandle == IntPtr.Zero)
            {
                throw new Exception(this.GetType().Name + ". ReceiverHandle shoud be define.");
            }
            WindowsAPI.PostMessage(_receiverHandle, MessageID, wParam, lParam);
        }

        public abstract IntPtr ProcessMessage(IntPtr wParam, IntPtr lParam);
        
        public virtual void Dispose()
        {
        }
    }
}
