/*
 * Gives the toolkit one shared diagnostic log. The static Log class forwards every call to a
 * single InfoLog created when Log is first used, so indentation and stored messages are common to
 * all callers. AddAddinsInfo reads the host application's COM add-ins collection by late binding
 * and writes one line per add-in. LogIndent and LogEvent tie an indent level to a using block,
 * raising it on construction and lowering it on Dispose.
 */
using System;
using System.Drawing.Design;
using System.Reflection;

namespace ObroVik.Extensions {
    internal class Log {
        public static void AddException(string mes, string detailedInfo) {
            _infoLog.AddException(mes, detailedInfo);
        }

        /// <summary>
        /// Late binding through InvokeMember accepts any object that exposes COMAddIns, with Count,
        /// Item, Connect, ProgID and Description on its parts. A null application writes nothing.
        /// An exception from any step is caught and logged as a warning, and the remaining add-ins
        /// are then skipped.
        /// </summary>
        public static void AddAddinsInfo(object outlookApplication) {
            if (outlookApplication != null) {
                AddMessage("CheckAddins");
                AddIndent();

                try {
                    object curCOMAddIns = null;
                    curCOMAddIns = outlookApplication.GetType().InvokeMember("COMAddIns", BindingFlags.GetProperty, null, outlookApplication, new object[] { });
                    try {
                        if (curCOMAddIns == null) {
                            AddWarning("COM AddIns have not been determined.");
                            RemoveIndent();
                            return;
                        };
                        object curCount = curCOMAddIns.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, curCOMAddIns, new object[] { });

                        // The collection is indexed from 1 to Count inclusive.
                        for (int i = 1; i <= Convert.ToInt32(curCount); i++) {
                            object curAddIn = null;
                            curAddIn = curCOMAddIns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, curCOMAddIns, new object[] { i });
                            try {
                                bool curConnect = Convert.ToBoolean(curAddIn.GetType().InvokeMember("Connect", BindingFlags.GetProperty, null, curAddIn, new object[] { }));
                                String curProgID = Convert.ToString(curAddIn.GetType().InvokeMember("ProgID", BindingFlags.GetProperty, null, curAddIn, new object[] { }));
                                String curDescription = Convert.ToString(curAddIn.GetType().InvokeMember("Description", BindingFlags.GetProperty, null, curAddIn, new object[] { }));
                                String prefix = " ";
                                if (curConnect) prefix = "* ";
                                // With Count 3, a connected second add-in writes "*  Add-in 2:3,
                                // ProgID: ..., Connect: True, ...". Connected add-ins start with
                                // an asterisk, and the others start with spaces only.
                                AddSystemInfo(string.Format("{5} Add-in {0}:{1}, ProgID: {2}, Connect: {3}, Description: {4}", i, curCount, curProgID, curConnect, curDescription, prefix));
                            }
                            finally {
                                // Each item's COM reference is released here even when a property
                                // read throws, before that exception reaches the outer catch.
                                if (curAddIn != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(curAddIn);
                            }
                        }
                    }
                    finally {
                        if (curCOMAddIns != null) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(curCOMAddIns);
                        }
                    }
                }
                catch (Exception ex) {
                    AddWarning(ex.Message);
                }
                RemoveIndent();
            }
        }
        public static void AddSystemInfo(string info) {
            _infoLog.AddSystemInfo(info);
        }
        public static void AddMessage(string mes) {
            _infoLog.AddMessage(mes);
        }
        public static void AddWarning(string mes) {
            _infoLog.AddWarning(mes);
        }
        public static void AddIndent() {
            _infoLog.AddIndent();
        }
        public static void RemoveIndent() {
            _infoLog.RemoveIndent();
        }
        public static void SetCountLastMessages(int count) {
            _infoLog.SetCountLastMessages(count);
        }
        public static string GetMessages() {
            return _infoLog.GetMessages();
        }
        public static void ShowMessages(string caption) {
            _infoLog.ShowMessages(caption);
        }
        public static void ClearMessages() {
            _infoLog.ClearMessages();
        }
        public static void Save(String fileName) {
            _infoLog.Save(fileName);
        }
        public static bool SaveLogToFilebyDefaultAfterAddingEachMessage {
            get {
                return _infoLog.SaveLogToFileByDefaultAfterAddingEachMessage;
            }
            set {
                _infoLog.SaveLogToFileByDefaultAfterAddingEachMessage = value;
            }
        }
        public static bool SaveLogToFilebyDefaultWhenManagerIsDisposed {
            get {
                return _infoLog.SaveLogToFileByDefaultWhenManagerIsDisposed;
            }
            set {
                _infoLog.SaveLogToFileByDefaultWhenManagerIsDisposed = value;
            }
        }
        public static String LogFileByDefault {
            get {
                return _infoLog.LogFileByDefault;
            }
            set {
                _infoLog.LogFileByDefault = value;
            }
        }

        public static string AddinName = string.Empty;
        /// <summary>
        /// This is the single log behind every static member of Log, created during type
        /// initialization.
        /// </summary>
        private static IInfoLog _infoLog = new InfoLog(10000);
    }

    /// <summary>
    /// Meant for a using block. Each constructor first calls DoBefore and then adds an indent;
    /// Dispose removes the indent and calls DoAfter last, so nested blocks produce nested log
    /// levels. DoBefore runs from the base constructor before any derived constructor body, so an
    /// override must not rely on fields a derived class sets. A null message throws at the Length
    /// check.
    /// </summary>
    internal class LogIndent : IDisposable {
        private string _message = string.Empty;
        private bool _addBeginEndSuffix = false;
        public LogIndent() {
            DoBefore();
            Log.AddIndent();
        }
        /// <summary>
        /// Writes the message once, before the indent, and no closing line on Dispose.
        /// </summary>
        public LogIndent(string message) {
            DoBefore();
            _message = message;
            if (message.Length > 0) {
                Log.AddMessage(message);
            }
            Log.AddIndent();
        }
        public LogIndent(string message, bool addBeginEndSuffix) {
            DoBefore();
            _message = message;
            _addBeginEndSuffix = addBeginEndSuffix;
            // Both markers land at the outer indent, because Dispose lowers the indent before
            // writing the closing one. LogEvent("Click") gives a blank line, "{+Event Click", the
            // indented body, "{-Event Click" and another blank line. An empty message or a false
            // flag writes no markers.
            if (_message.Length > 0 && _addBeginEndSuffix) {
                Log.AddMessage("{+" + _message);
            }
            Log.AddIndent();
        }
        public virtual void Dispose() {
            Log.RemoveIndent();
            if (_message.Length > 0 && _addBeginEndSuffix) {
                Log.AddMessage("{-" + _message);
            }
            DoAfter();
        }
        public virtual void DoBefore() {
        }
        public virtual void DoAfter() {
        }
    }

    internal class LogEvent : LogIndent {
        public LogEvent(string message)
            : base("Event " + message, true) {
        }
        public override void DoBefore() {
            Log.AddMessage(string.Empty);
        }
        public override void DoAfter() {
            Log.AddMessage(string.Empty);
        }
    }
}
