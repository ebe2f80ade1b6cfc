using ObroVik.Extensions;

namespace ObroVik.OL
{    
    /// <summary>
    /// Used to log add-in messages.
    /// </summary>
    public class Log
    {
        internal static string AddinName
        {
            get { return "[" + ObroVik.Extensions.Log.AddinName + "] "; }
            set
            {
                ObroVik.Extensions.Log.AddinName = value;
            }
        }

        /// <summary>
        /// Adds a message to the add-in message log.
        /// </summary>
        /// <param name="mes">Specifies a message.</param>
        /// <param name="detailedInfo">Specifies a detailed information.</param>
        public static void AddException(string mes, string detailedInfo)
        {
            ObroVik.Extensions.Log.AddException(mes, detailedInfo);
        }

        /// <summary>
        /// Adds a system information to the add-in message log.
        /// </summary>
        /// <param name="info">Specifies a detailed information.</param>
        public static void AddSystemInfo(string info)
        {
            ObroVik.Extensions.Log.AddSystemInfo(info);
        }

        /// <summary>
        /// Adds a simple message to the add-in message log.
        /// </summary>
        /// <param name="mes">Specifies a message.</param>
        public static void AddMessage(string mes)
        {
            ObroVik.Extensions.Log.AddMessage(mes);
        }
        
        /// <summary>
        /// Adds a warning message to the add-in message log.
        /// </summary>
        /// <param name="mes">Specifies a message.</param>
        public static void AddWarning(string mes)
        {
            ObroVik.Extensions.Log.AddWarning(mes);
        }

        /// <summary>
        /// Adds a indent line to the add-in message log.
        /// </summary>
        public static void AddIndent()
        {
            ObroVik.Extensions.Log.AddIndent();
        }

        /// <summary>
        /// Removes a indent line to the add-in message log.
        /// </summary>
        public static void RemoveIndent()
        {
            ObroVik.Extensions.Log.RemoveIndent();
        }

        /// <summary>
        /// Ensures that the Log has at least a specified count of the last messages.
        /// </summary>
        /// <param name="count">The desired count of the last messages</param>
        public static void SetCountLastMessages(int count)
        {
            ObroVik.Extensions.Log.SetCountLastMessages(count);
        }

        /// <summary>
        /// Returns the message log.
        /// </summary>
        /// <returns>The message log.</returns>
        public static string GetMessages()
        {
            return ObroVik.Extensions.Log.GetMessages();
        }

        /// <summary>
        /// Shows all messages from the add-in message log.
        /// </summary>
        /// <param name="caption">Specifies a caption of the message box.</param>
        public static void ShowMessages(string caption)
        {
            ObroVik.Extensions.Log.ShowMessages(caption);
        }

        /// <summary>
        /// Clears all messages from the add-in message log.
        /// </summary>
        public static void ClearMessages()
        {
            ObroVik.Extensions.Log.ClearMessages();
        }

        /// <summary>
        /// Saves all log messages to a file.
        /// </summary>
        /// <param name="fileName">Specifies a name of the file.</param>
        public static void Save(string fileName)
        {
            ObroVik.Extensions.Log.Save(fileName);
        }

		/// <summary>
		/// Specifies whether all messages should be logged to the file with the name specified via the LogFileByDefault property after adding each message.
		/// </summary> 		
		public static bool SaveLogToFilebyDefaultAfterAddingEachMessage
		{
			get { return ObroVik.Extensions.Log.SaveLogToFilebyDefaultAfterAddingEachMessage; }
			set
			{
				ObroVik.Extensions.Log.SaveLogToFilebyDefaultAfterAddingEachMessage = value;
			}
		}

		/// <summary>
		/// Specifies whether all messages should be logged to the file with the name specified via the LogFileByDefault property after the add-in manager is disposed.
		/// </summary> 
		public static bool SaveLogToFilebyDefaultWhenManagerIsDisposed
		{
			get { return ObroVik.Extensions.Log.SaveLogToFilebyDefaultWhenManagerIsDisposed; }
			set
			{
				ObroVik.Extensions.Log.SaveLogToFilebyDefaultWhenManagerIsDisposed = value;
			}
		}

		/// <summary>
		/// Specifies the path to a log file that will be used by the add-in. Set the value to empty string for no logging.
		/// </summary>
		public static string LogFileByDefault
		{
			get { return ObroVik.Extensions.Log.LogFileByDefault; }
			set
			{
				ObroVik.Extensions.Log.LogFileByDefault = value;
			}
		}
    }
}
