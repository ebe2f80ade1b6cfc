using System;
using System.Drawing;

namespace telsaTia.Outlook.FlexFileAddIn
{
	/// <summary>
	/// Represents a single candidate folder.
	/// </summary>
	public class CandidateFolderInfo : IComparable
	{
		/// <summary>
		/// Backing field for the <see cref="FolderInfo"/> property.
		/// </summary>
		protected readonly FolderInfo WrappedFolder;

		/// <summary>
		/// Initializes a CandidateFolderInfo object wrapping the given folder.
		/// </summary>
		/// <param name="displayPriority">Display priority which overrides <see cref="FolderInfo.Name"/> for sorting.</param>
		/// <param name="wrappedFolder"><see cref="FolderInfo"/> object that this object is wrapping.</param>
		/// <param name="candidateReasonDescription">Description for why this folder is a candidate; displayed as tool tip.</param>
		public CandidateFolderInfo(FolderInfo wrappedFolder, int displayPriority, string candidateReasonDescription)
		{
			if (wrappedFolder == null) throw new ArgumentNullException("wrappedFolder");
			WrappedFolder = wrappedFolder;
			DisplayPriority = displayPriority;
			CandidateReasonDescription = candidateReasonDescription;
			ForeColor = Color.Black;
			BackColor = Color.White;
		}
		
		/// <summary>
		/// Initializes a CandidateFolderInfo object wrapping the given folder, using the given colors.
		/// </summary>
		/// <param name="displayPriority">Display priority which overrides <see cref="FolderInfo.Name"/> for sorting.</param>
		/// <param name="wrappedFolder"><see cref="FolderInfo"/> object that this object is wrapping.</param>
		/// <param name="candidateReasonDescription">Description for why this folder is a candidate; displayed as tool tip.</param>
		/// <param name="foreColor">Foreground color of the list item when displayed in the list box.</param>
		/// <param name="backColor">Background color of the list item when displayed in the list box.</param>
		public CandidateFolderInfo(FolderInfo wrappedFolder, int displayPriority, string candidateReasonDescription, Color foreColor, Color backColor)
			: this(wrappedFolder, displayPriority, candidateReasonDescription)
		{
			ForeColor = foreColor;
			BackColor = backColor;
		}

        /// <summary>
		/// The <see cref="FolderInfo"/> object that this object is wrapping.
		/// </summary>
		public FolderInfo FolderInfo { get { return WrappedFolder; } }
		
		/// <summary>
		/// The parent <see cref="FolderInfo"/> object.
		/// </summary>
		public FolderInfo Parent { get { return WrappedFolder.Parent; } set { WrappedFolder.Parent = value; } }

		/// <summary>
		/// The visible name of the folder.
		/// </summary>
		public string Name { get { return WrappedFolder.Name; } set { WrappedFolder.Name = value; } }

		/// <summary>
		/// EntryID of the folder.
		/// </summary>
		public string FolderId { get { return WrappedFolder.FolderId; } set { WrappedFolder.FolderId = value; } }

		/// <summary>
		/// The full folder path name including all parents and the store name.
		/// </summary>
		public string FullName { get { return WrappedFolder.FullName; } set { WrappedFolder.FullName = value; } }

		/// <summary>
		/// The <see cref="StoreInfo"/> that contains the folder.
		/// </summary>
		public StoreInfo Store { get { return WrappedFolder.Store; } set { WrappedFolder.Store = value; } }

		/// <summary>
		/// The path to the parent folder.
		/// </summary>
		public string ParentPath { get { return WrappedFolder.ParentPath; } }

		/// <summary>
		/// Name of the folder used for sorting.
		/// </summary>
		public string SortingName { get { return string.Format("{0} {1}", DisplayPriority, Name.ToLowerInvariant()); } }

		/// <summary>
		/// Display priority which overrides <see cref="FolderInfo.Name"/> for sorting.
		/// </summary>
		public int DisplayPriority { get; set; }

		/// <summary>
		/// Description for why this folder is a candidate; displayed as tool tip.
		/// </summary>
		public string CandidateReasonDescription { get; set; }

		/// <summary>
		/// Foreground color of the list item when displayed in the list box.
		/// </summary>
		public Color ForeColor { get; set; }

		/// <summary>
		/// Background color of the list item when displayed in the list box.
		/// </summary>
		public Color BackColor { get; set; }

		/// <summary>
		/// Compares two <see cref="CandidateFolderInfo"/> objects with each other.
		/// </summary>
		/// <param name="obj"><see cref="CandidateFolderInfo"/> object.</param>
		/// <returns>-1 if <paramref name="obj"/> is no <see cref="CandidateFolderInfo"/>; otherwise the result of comparing the wrapped folders.</returns>
		public int CompareTo(object obj)
		{
			var candidateFolderInfo = obj as CandidateFolderInfo;
            if (candidateFolderInfo == null)
				return -1;

			return WrappedFolder.CompareTo(candidateFolderInfo.FolderInfo);
		}

		/// <summary>
		/// See <see cref="FolderInfo.ToString"/>.
		/// </summary>
		/// <returns>See <see cref="FolderInfo.ToString"/>.</returns>
		public override string ToString()
		{
			return WrappedFolder.ToString();
		}

		/// <summary>
		/// See <see cref="Equals(object)"/>.
		/// </summary>
		/// <param name="obj">See <see cref="Equals(object)"/></param>
		/// <returns>See <see cref="Equals(object)"/></returns>
		public override bool Equals(object obj)
		{
			return CompareTo(obj) == 0;
		}

		/// <summary>
		/// See <see cref="FolderInfo.GetHashCode"/>.
		/// </summary>
		/// <returns>See <see cref="FolderInfo.GetHashCode"/>.</returns>
		public override int GetHashCode()
		{
			return WrappedFolder.GetHashCode();
		}
	}
}
