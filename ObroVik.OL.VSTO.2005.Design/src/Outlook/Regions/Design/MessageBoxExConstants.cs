/*
 * Constants for a custom message box: button sets as bit flags, icon choices, the strings a shown
 * box returns as its result, and timeout outcomes.
 */
namespace ObroVik.Outlook.Regions.Design
{
	internal enum MessageBoxExButtons
	{
		Ok = 0x0,
		Cancel = 0x1,
		Yes = 0x2,
		No = 0x4,
		Abort = 0x8,
		Retry = 0x10,
		Ignore = 0x20,
		AbortRetryIgnore = Ignore | Retry | Abort,
		/// <summary>
		/// Ok is zero and adds no bit, so OkCancel equals Cancel (1), and RetryCancel (0x11) equals
		/// Retry | Cancel.
		/// </summary>
		OkCancel = Cancel,
		RetryCancel = 0x11,
		YesNo = No | Yes,
		YesNoCancel = Cancel | No | Yes

	};

	internal enum MessageBoxExIcon
	{
		None = 0,
		Asterisk = 1,
		Error = 2,
		Exclamation = 3,
		Hand = 4,
		Information = 5,
		Question = 6,
		Stop = 7,
		Warning = 8
	};

	internal struct MessageBoxExResult
	{
		public const string Ok = "OK";
		public const string Cancel = "Cancel";
		public const string Yes = "Yes";
		public const string No = "No";
		public const string Abort = "Abort";
		public const string Retry = "Retry";
		public const string Ignore = "Ignore";
		public const string Timeout = "Timeout";
	}


	internal enum TimeoutResult
	{
		Default = 0x0,
		Cancel,
		Timeout
	}
}
