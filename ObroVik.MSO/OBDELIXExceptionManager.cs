using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ObroVik
{
    /// <summary>
    /// Error reporting shared by the installer, the wizards and the runtime: the error is written to
    /// the trace output and shown in a message box with the exception details below the message.
    /// </summary>
    public static class OBDELIXExceptionManager
    {
        /// <summary>Which of the dialog's buttons is the default one.</summary>
        public enum UserErrorDefaultButton { Button1, Button2, Button3 }

        /// <summary>
        /// Reports an error that happened in whereHappened; sender (may be null) names the type
        /// in the caption. Execution continues after the call. Without an interactive user (a
        /// service, Mono) only the trace line is written, as no one could close the box.
        /// </summary>
        public static void DoError(Exception e, object sender, string whereHappened)
        {
            string msg = "Error occured in " + whereHappened + " . See 'Details' section to get more detailed information about the error.";
            Trace.WriteLine(e.Message, msg);
            if (Environment.UserInteractive)
                ShowDialog(string.Format("{0} error: ", sender == null ? whereHappened : sender.GetType().FullName), msg, e, MessageBoxButtons.OK, MessageBoxIcon.Hand, UserErrorDefaultButton.Button1);
        }

        /// <summary>Shows message with the details of e under it and returns the button chosen.</summary>
        public static DialogResult ShowDialog(string caption, string message, Exception e, MessageBoxButtons buttons, MessageBoxIcon icon, UserErrorDefaultButton defaultButton)
        {
            string text = e == null ? message : message + Environment.NewLine + Environment.NewLine + "Details:" + Environment.NewLine + e;
            return MessageBox.Show(text, caption, buttons, icon, (MessageBoxDefaultButton)((int)defaultButton << 8));
        }
    }
}
