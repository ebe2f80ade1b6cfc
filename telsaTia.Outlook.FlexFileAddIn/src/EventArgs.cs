namespace telsaTia.Outlook.FlexFileAddIn
{
	/// <summary>
	/// Contains event data.
	/// </summary>
	/// <typeparam name="T">Type of the event data.</typeparam>
	public class EventArgs<T> : System.EventArgs
	{
		/// <summary>
		/// Initializes the event data.
		/// </summary>
		/// <param name="value">Value to initialize the event data with.</param>
		public EventArgs(T value)
		{
			Value = value;
		}

		/// <summary>
		/// Gets or sets the event data.
		/// </summary>
		public T Value { get; set; }
	}
}
