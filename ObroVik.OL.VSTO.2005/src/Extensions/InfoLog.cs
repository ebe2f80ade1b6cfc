/*
 * Keeps an in-memory diagnostic record in three string collections: system facts without
 * duplicates, full exception texts, and a message log with the newest entry first and a size cap.
 * Plain messages, warnings and exception summaries all pass through InternalAddMessage. It stamps
 * each one with time, thread id and indent depth, trims the log to the cap, and can optionally
 * rewrite the default file. GetMessages joins the three sections into one text, and both the modal
 * viewer window and Save use it. Dispose sets the collections to null, so the object must not be
 * used after it.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;


namespace ObroVik.Extensions
{
    internal class InfoLog : IInfoLog, IDisposable
    {
        /// <summary>
        /// Cap on the message log. When it is zero or less, InternalAddMessage records nothing, but
        /// system info and exception texts are still kept.
        /// </summary>
        private int _countLastMessages = 0;

        /// <summary>
        /// Nesting depth changed by AddIndent and RemoveIndent. Each level puts one copy of _indent
        /// before later messages, so depth 2 gives "----".
        /// </summary>
        private int _indentCount = 0;
        private string _indent = "--";
        private string _exceptionPrefix = " | ";
        /// <summary>
        /// Static, so it is shared by every instance, and the constructor records it as a
        /// system-info line.
        /// </summary>
        private static string _additionalVersionIdentifier = "";
        private string _logFileByDefault = @"C:\ADXXOlLog.txt";

        private bool _saveLogToFileByDefaultAfterAddingEachMessage = false;
        private bool _saveLogToFileByDefaultWhenManagerIsDisposed = false;

        // Log messages
        private StringCollection _messages = new StringCollection();
        // System info
        private StringCollection _systemInfo = new StringCollection();
        // exception info
        private StringCollection _exceptions = new StringCollection();

        // Constructor
        public InfoLog(int countLastMessages)
        {
            _countLastMessages = countLastMessages;
            AddSystemInfo("AdditionalVersionIdentifier: " + _additionalVersionIdentifier);
        }

        private void PutToRightsCountLastMessages()
        {
            // New messages go in at index 0, so the oldest entry is at the end. Removing from the
            // end drops the oldest entries until the count fits: with a cap of 3 and 5 entries,
            // the last two are removed.
            while (_messages.Count > _countLastMessages)
            {
                _messages.RemoveAt(_messages.Count - 1);
            }
        }
        private void InternalAddMessage(string mes)
        {
            // Locking on the list keeps the insert, the trim and the optional file save together,
            // so concurrent callers do not interleave them.
            lock (_messages)
            {
                if (_countLastMessages > 0)
                {
                    string strIent = string.Empty;
                    for (int i = 1; i <= _indentCount; i++)
                    {
                        strIent = strIent + _indent;
                    }
                    // Each line holds local time, a tab, the managed thread id, a tab, the indent,
                    // then the text.
                    _messages.Insert(0, DateTime.Now.ToString() + "\t" + Thread.CurrentThread.ManagedThreadId.ToString() + "\t" + strIent + mes);
                    PutToRightsCountLastMessages();
                    if (_saveLogToFileByDefaultAfterAddingEachMessage)
                    {
                        // Save rewrites the whole file with all three sections every time, not
                        // only the new line.
                        Save(_logFileByDefault);
                    }
                }
            }
        }
        public void AddException(string mes, string detailedInfo)
        {
            Trace.WriteLine(mes + ": " + detailedInfo);
            string exceptionDateTimeString = DateTime.Now.ToString();

            // The full text, with its detailed info, goes into the exception section, which the
            // cap never trims. The log gets a short summary framed by two lines holding only the
            // prefix, so it stands out among ordinary messages. Both use the same timestamp
            // string, so the two can be matched.
            _exceptions.Add(mes + Environment.NewLine + "Exception time: " + exceptionDateTimeString + Environment.NewLine + detailedInfo + Environment.NewLine);
            InternalAddMessage(_exceptionPrefix);
            InternalAddMessage(_exceptionPrefix + "Exception time: " + exceptionDateTimeString);
            InternalAddMessage(_exceptionPrefix + mes);
            InternalAddMessage(_exceptionPrefix);
        }
        public void AddSystemInfo(string info)
        {
            // Matching is exact and case-sensitive, so an identical line is stored only once while
            // a line differing only in case is stored again.
            if (_systemInfo.IndexOf(info) == -1)
            {
                _systemInfo.Add(info);
            }
        }
        internal void AddCurrentMethod()
        {
            try
            {
                
            }
            catch
            {
            }
        }
        public void AddMessage(string mes)
        {
            InternalAddMessage(mes);
        }
        public void AddWarning(string mes)
        {
            // A warning differs from a message only by its marker, so it is subject to the same
            // cap and format.
            InternalAddMessage("*!* " + mes);
        }
        public void AddIndent()
        {
            _indentCount++;
        }

        public void RemoveIndent()
        {
            // The depth is clamped at zero, so a surplus RemoveIndent call leaves later messages
            // unindented instead of letting the depth go negative.
            _indentCount = Math.Max(_indentCount - 1, 0);
        }

        /// <summary>
        /// Lowering the cap drops the oldest entries at once. Raising it does not bring back
        /// entries already removed.
        /// </summary>
        public void SetCountLastMessages(int count)
        {
            lock (_messages)
            {
                _countLastMessages = count;
                PutToRightsCountLastMessages();
            }
        }

        /// <summary>
        /// The sections always come in the same order: system info, exceptions in the order they
        /// were added, then the log with the newest first. Every entry is preceded by a newline, so
        /// the text starts with a newline.
        /// </summary>
        public string GetMessages()
        {
            string str = string.Empty;

            string strSystemInfo = string.Empty;
            for (int i = 0; i < _systemInfo.Count; i++)
            {
                strSystemInfo = strSystemInfo + Environment.NewLine + _systemInfo[i];
            }
            str = str + Environment.NewLine + "System Info:" + Environment.NewLine + "===========" + Environment.NewLine + strSystemInfo;

            string strExceptions = string.Empty;
            for (int i = 0; i < _exceptions.Count; i++)
            {
                strExceptions = strExceptions + Environment.NewLine + _exceptions[i];
            }
            str = str + Environment.NewLine + "Exceptions:" + Environment.NewLine + "===========" + Environment.NewLine + strExceptions;

            string strMes = string.Empty;
            lock (_messages)
            {
                for (int i = 0; i < _messages.Count; i++)
                {
                    strMes = strMes + Environment.NewLine + _messages[i];
                }
            }
            str = str + Environment.NewLine + "Log:" + Environment.NewLine + "===========" + Environment.NewLine + strMes;

            return str;
        }
        private void SaveAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog fsd = new SaveFileDialog();
            fsd.Filter = "Text files (*.txt)|*.txt";
            fsd.DefaultExt = "txt";
            fsd.InitialDirectory = @"c:\";

            if (fsd.ShowDialog() == DialogResult.OK)
            {
                Save(fsd.FileName);
            }
        }

        /// <summary>
        /// Builds a new modal window on each call. The text box holds a snapshot taken when the
        /// window opens, while "Save as" writes whatever GetMessages returns at the moment it is
        /// clicked, including later messages.
        /// </summary>
        public void ShowMessages(string caption)
        {
            Form f = new Form();
            MainMenu mm = new MainMenu();
            MenuItem saveAsMI = new MenuItem();
            System.Windows.Forms.TextBox txt = new System.Windows.Forms.TextBox();

            f.SuspendLayout();
            f.Text = caption;
            f.Menu = mm;
            mm.MenuItems.AddRange(new MenuItem[]{saveAsMI});
            saveAsMI.Text = "Save as ...";
            saveAsMI.Click += new EventHandler(this.SaveAs_Click);

            txt.Multiline = true;
            txt.AcceptsReturn = true;
            txt.Dock = DockStyle.Fill;
            txt.ScrollBars = ScrollBars.Both;
            
            f.Controls.Add(txt);
            txt.Text = GetMessages();
            f.ResumeLayout(false);
            f.PerformLayout();

            txt.SelectionLength = 0;

            // Blocks until the user closes the window, after which the form is disposed.
            f.ShowDialog();

            f.Dispose();
            f = null;
        }

        public void ClearMessages()
        {
            lock (_messages)
            {
                _messages.Clear();
            }
        }

        /// <summary>
        /// A missing target directory is created first, and FileMode.Create replaces any existing
        /// file with that name.
        /// </summary>
        public void Save(string fileName)
        {
            FileStream fileStream = null;
            StreamWriter streamWriter = null;
            string directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            try
            {
                fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                streamWriter = new StreamWriter(fileStream);
                streamWriter.WriteLine(GetMessages());
                streamWriter.Close();
                fileStream.Close();
            }
            catch (Exception ex)
            {
                // Closes whichever streams were opened before the failure, then passes the
                // exception on to the caller.
                if (streamWriter != null)
                    streamWriter.Close();
                if (fileStream != null)
                    fileStream.Close();
                throw ex;
            }
        }
        public void Dispose()
        {
            _messages.Clear();
            _messages = null;

            _systemInfo.Clear();
            _systemInfo = null;

            _exceptions.Clear();
            _exceptions = null;
        }


        public bool SaveLogToFileByDefaultAfterAddingEachMessage
        {
            get { return _saveLogToFileByDefaultAfterAddingEachMessage; }
            set { _saveLogToFileByDefaultAfterAddingEachMessage = value; }
        }

        public bool SaveLogToFileByDefaultWhenManagerIsDisposed
        {
            get { return _saveLogToFileByDefaultWhenManagerIsDisposed; }
            set { _saveLogToFileByDefaultWhenManagerIsDisposed = value; }
        }

        public string LogFileByDefault
        {
            get { return _logFileByDefault; }
            set { _logFileByDefault = value; }
        }        
    }
}
