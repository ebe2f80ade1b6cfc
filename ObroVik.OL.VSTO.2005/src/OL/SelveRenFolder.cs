/*
 * Holds one folder's identifying and web-view values, fixed at construction and read through
 * getters, plus a link to its owning SelveRenFolders that SetCollection sets and Dispose clears.
 */
namespace ObroVik.OL
{
	internal sealed class SelveRenFolder
	{
		internal bool disposed = false;
		private SelveRenFolders collection = null; 
		private string entryID = null;
		private string name = null;
		private string shortName = null;
		private string webViewURL = null;
		private bool webViewOn;
		private int defaultItemType;
		private string webViewURLFile = "";
		/// <summary>
		/// Stores each argument as given without checks, so null strings reach the matching
		/// properties unchanged.
		/// </summary>
		public SelveRenFolder(string entryID, string name, string shortName, string webViewURL, bool
			webViewOn, int defaultItemType)
		{
			this.entryID = entryID;
			this.name = name;
			this.shortName = shortName;
			this.webViewURL = webViewURL;
			this.webViewOn = webViewOn;
			this.defaultItemType = defaultItemType;
		}

		internal string EntryID {get{return this.entryID;}}
		internal string Name {get{return this.name;}}
		internal string ShortName {get{return this.shortName;}}
		internal string WebViewURL {get{return this.webViewURL;}}
		internal bool WebViewOn {get{return this.webViewOn;}}
		internal int DefaultItemType {get{return this.defaultItemType;}}
		internal string WebViewURLFile {get{return this.webViewURLFile;}}

		/// <summary>
		/// Only flags the instance and drops the collection link; the folder values stay readable
		/// afterwards.
		/// </summary>
		public void Dispose()
		{
			this.disposed = true;
			this.collection = null;
		}
		/// <summary>
		/// Replaces any earlier link; passing null detaches the folder.
		/// </summary>
		internal void SetCollection(SelveRenFolders collection)
		{
			this.collection = collection;
		}
	}
}
