/*
 * Type converters that let the property grid show and edit flag enums as semicolon-separated names
 * and show collections as fixed placeholder text. For each flag enum, ConvertTo tests every listed
 * member against the numeric value and joins the names of the matches, while ConvertFrom splits
 * text on semicolons and ORs in the member for each word that CompareOBDELIXStrings matches to an
 * upper-case member name. Both CanConvert methods answer true for any type, but only string work
 * is done here and anything else falls back to the base converter. The two collection converters
 * replace the display string of any collection with (Folders) or (Forms).
 */
using System.ComponentModel;
using System;
using System.Globalization;
using Microsoft.Win32;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace ObroVik.OL.Design
{
	#region SelveRenExplorerAllowedDropRegionsConvertor
	/// <summary>
	/// Converts SelveRenExplorerAllowedDropRegions values to and from text such as
	/// BottomSubpane;DockLeft.
	/// </summary>
	public class SelveRenExplorerAllowedDropRegionsConvertor : TypeConverter
	{
		/// <summary>
		/// Returns true for any destination type; ConvertTo itself only builds strings and hands
		/// every other type to the base converter.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// The boxed enum is widened to long with the invariant culture. A member is listed
				// only when all of its bits are present, (lvalue & flag) == flag, and names come
				// out in the order written here, each followed by a semicolon; a value holding
				// FolderView and DockTop gives FolderView;DockTop; before trimming.
				long lvalue = Convert.ToInt64(value, CultureInfo.InvariantCulture);
				string res = 
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.BottomNavigationPane) == (int)OL.SelveRenExplorerAllowedDropRegions.BottomNavigationPane) ? "BottomNavigationPane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.BottomReadingPane) == (int)OL.SelveRenExplorerAllowedDropRegions.BottomReadingPane) ? "BottomReadingPane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.BottomSubpane) == (int)OL.SelveRenExplorerAllowedDropRegions.BottomSubpane) ? "BottomSubpane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.BottomTodoBar) == (int)OL.SelveRenExplorerAllowedDropRegions.BottomTodoBar) ? "BottomTodoBar" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.FolderView) == (int)OL.SelveRenExplorerAllowedDropRegions.FolderView) ? "FolderView" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.LeftReadingPane) == (int)OL.SelveRenExplorerAllowedDropRegions.LeftReadingPane) ? "LeftReadingPane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.LeftSubpane) == (int)OL.SelveRenExplorerAllowedDropRegions.LeftSubpane) ? "LeftSubpane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.ReadingPane) == (int)OL.SelveRenExplorerAllowedDropRegions.ReadingPane) ? "ReadingPane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.RightReadingPane) == (int)OL.SelveRenExplorerAllowedDropRegions.RightReadingPane) ? "RightReadingPane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.RightSubpane) == (int)OL.SelveRenExplorerAllowedDropRegions.RightSubpane) ? "RightSubpane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.TopReadingPane) == (int)OL.SelveRenExplorerAllowedDropRegions.TopReadingPane) ? "TopReadingPane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.TopSubpane) == (int)OL.SelveRenExplorerAllowedDropRegions.TopSubpane) ? "TopSubpane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.DockTop) == (int)OL.SelveRenExplorerAllowedDropRegions.DockTop) ? "DockTop" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.DockBottom) == (int)OL.SelveRenExplorerAllowedDropRegions.DockBottom) ? "DockBottom" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.DockRight) == (int)OL.SelveRenExplorerAllowedDropRegions.DockRight) ? "DockRight" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.DockLeft) == (int)OL.SelveRenExplorerAllowedDropRegions.DockLeft) ? "DockLeft" + ";" : "");
				// Drops the one trailing semicolon; when no member matched, the text is Unknown
				// instead of empty, so the returned string is never empty.
				if (res.Length > 0)
				{
					if (res[res.Length - 1] == ';')
						res = res.Remove(res.Length - 1, 1);
				}
				else
					res = "Unknown";
				return res;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		/// <summary>
		/// Accepts any source type; only strings are parsed, and other values reach
		/// TypeConverter.ConvertFrom, which may throw for them.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Starts from zero and ORs in one member per recognized word; words that match
				// nothing, such as empty pieces from ;; or a trailing semicolon, add nothing.
				var res = (OL.SelveRenExplorerAllowedDropRegions)0;
				string s = (string)value;
				// Example: "BottomSubpane; DockLeft" splits into BottomSubpane and " DockLeft",
				// and the Trim below removes the space.
				string[] words = s.Split(';');
				if (words.Length > 0)
				{
					for (int i = 0; i < words.Length; i++)
					{
						// Each trimmed word is compared through CompareOBDELIXStrings against the
						// member name in upper case; the else-if chain stops at the first match,
						// so one word sets at most one member, and a repeated word just ORs the
						// same bit again.
						if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "BottomNavigationPane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.BottomNavigationPane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "BottomReadingPane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.BottomReadingPane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "BottomSubpane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.BottomSubpane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "BottomTodoBar".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.BottomTodoBar;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "FolderView".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.FolderView;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "LeftReadingPane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.LeftReadingPane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "LeftSubpane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.LeftSubpane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "ReadingPane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.ReadingPane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "RightReadingPane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.RightReadingPane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "RightSubpane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.RightSubpane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TopReadingPane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.TopReadingPane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TopSubpane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.TopSubpane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "DockTop".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.DockTop;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "DockBottom".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.DockBottom;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "DockRight".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.DockRight;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "DockLeft".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.DockLeft;
					}
				}
				return res;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
	#endregion SelveRenExplorerAllowedDropRegionsConvertor

	#region SelveRenInspectorItemTypesConvertor
	/// <summary>
	/// Converts SelveRenInspectorItemTypes values to and from text; the displayed names drop the ol
	/// prefix of the members, so olMeetingRequest appears as MeetingRequest.
	/// </summary>
	public class SelveRenInspectorItemTypesConvertor : TypeConverter
	{
		/// <summary>
		/// As in the drop-region converter, both capability checks return true for any type.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// Same bit test as the drop-region converter: olMail together with olTask yields
				// Mail;Task; and then Mail;Task after trimming, with names in this fixed written
				// order.
				long lvalue = Convert.ToInt64(value, CultureInfo.InvariantCulture);
				string res =
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olRecipient) == (int)OL.SelveRenInspectorItemTypes.olRecipient) ? "Recipient" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olAppointment) == (int)OL.SelveRenInspectorItemTypes.olAppointment) ? "Appointment" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olMeetingRequest) == (int)OL.SelveRenInspectorItemTypes.olMeetingRequest) ? "MeetingRequest" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olMeetingCancellation) == (int)OL.SelveRenInspectorItemTypes.olMeetingCancellation) ? "MeetingCancellation" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olMeetingResponseNegative) == (int)OL.SelveRenInspectorItemTypes.olMeetingResponseNegative) ? "MeetingResponseNegative" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olMeetingResponsePositive) == (int)OL.SelveRenInspectorItemTypes.olMeetingResponsePositive) ? "MeetingResponsePositive" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olMeetingResponseTentative) == (int)OL.SelveRenInspectorItemTypes.olMeetingResponseTentative) ? "MeetingResponseTentative" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olContact) == (int)OL.SelveRenInspectorItemTypes.olContact) ? "Contact" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olJournal) == (int)OL.SelveRenInspectorItemTypes.olJournal) ? "Journal" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olMail) == (int)OL.SelveRenInspectorItemTypes.olMail) ? "Mail" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olPost) == (int)OL.SelveRenInspectorItemTypes.olPost) ? "Post" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olTask) == (int)OL.SelveRenInspectorItemTypes.olTask) ? "Task" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olTaskRequest) == (int)OL.SelveRenInspectorItemTypes.olTaskRequest) ? "TaskRequest" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olTaskRequestUpdate) == (int)OL.SelveRenInspectorItemTypes.olTaskRequestUpdate) ? "TaskRequestUpdate" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olTaskRequestAccept) == (int)OL.SelveRenInspectorItemTypes.olTaskRequestAccept) ? "TaskRequestAccept" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olTaskRequestDecline) == (int)OL.SelveRenInspectorItemTypes.olTaskRequestDecline) ? "TaskRequestDecline" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olDistributionList) == (int)OL.SelveRenInspectorItemTypes.olDistributionList) ? "DistributionList" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olReport) == (int)OL.SelveRenInspectorItemTypes.olReport) ? "Report" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olSharing) == (int)OL.SelveRenInspectorItemTypes.olSharing) ? "Sharing" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.olMobile) == (int)OL.SelveRenInspectorItemTypes.olMobile) ? "Mobile" + ";" : "");
				// An empty match list becomes Unknown; otherwise only the final semicolon is
				// removed.
				if (res.Length > 0)
				{
					if (res[res.Length - 1] == ';')
						res = res.Remove(res.Length - 1, 1);
				}
				else
					res = "Unknown";
				return res;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Parsing compares against upper-case literals written without the ol prefix, the
				// same names that ConvertTo emits in mixed case.
				var res = (OL.SelveRenInspectorItemTypes)0;
				string s = (string)value;
				string[] words = s.Split(';');
				if (words.Length > 0)
				{
					for (int i = 0; i < words.Length; i++)
					{
						// Words are trimmed first, so spaces around semicolons do not reach the
						// comparison; a word that matches no branch is skipped without error.
						if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "RECIPIENT"))
							res |= OL.SelveRenInspectorItemTypes.olRecipient;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "APPOINTMENT"))
							res |= OL.SelveRenInspectorItemTypes.olAppointment;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MEETINGREQUEST"))
							res |= OL.SelveRenInspectorItemTypes.olMeetingRequest;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MEETINGCANCELLATION"))
							res |= OL.SelveRenInspectorItemTypes.olMeetingCancellation;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MEETINGRESPONSENEGATIVE"))
							res |= OL.SelveRenInspectorItemTypes.olMeetingResponseNegative;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MEETINGRESPONSEPOSITIVE"))
							res |= OL.SelveRenInspectorItemTypes.olMeetingResponsePositive;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MEETINGRESPONSETENTATIVE"))
							res |= OL.SelveRenInspectorItemTypes.olMeetingResponseTentative;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "CONTACT"))
							res |= OL.SelveRenInspectorItemTypes.olContact;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "JOURNAL"))
							res |= OL.SelveRenInspectorItemTypes.olJournal;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MAIL"))
							res |= OL.SelveRenInspectorItemTypes.olMail;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "POST"))
							res |= OL.SelveRenInspectorItemTypes.olPost;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TASK"))
							res |= OL.SelveRenInspectorItemTypes.olTask;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TASKREQUEST"))
							res |= OL.SelveRenInspectorItemTypes.olTaskRequest;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TASKREQUESTUPDATE"))
							res |= OL.SelveRenInspectorItemTypes.olTaskRequestUpdate;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TASKREQUESTACCEPT"))
							res |= OL.SelveRenInspectorItemTypes.olTaskRequestAccept;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TASKREQUESTDECLINE"))
							res |= OL.SelveRenInspectorItemTypes.olTaskRequestDecline;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "DISTRIBUTIONLIST"))
							res |= OL.SelveRenInspectorItemTypes.olDistributionList;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "REPORT"))
							res |= OL.SelveRenInspectorItemTypes.olReport;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "SHARING"))
							res |= OL.SelveRenInspectorItemTypes.olSharing;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MOBILE"))
							res |= OL.SelveRenInspectorItemTypes.olMobile;
					}
				}
				return res;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
	#endregion SelveRenInspectorItemTypesConvertor
	
	#region SelveRenInspectorModeConvertor
	/// <summary>
	/// Converts SelveRenInspectorMode values to and from text using only the Read and Compose
	/// members.
	/// </summary>
	public class SelveRenInspectorModeConvertor : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// A value with both bits set displays as Read;Compose, and one with neither bit as
				// Unknown.
				long lvalue = Convert.ToInt64(value, CultureInfo.InvariantCulture);
				string res =
					(((lvalue & (int)OL.SelveRenInspectorMode.Read) == (int)OL.SelveRenInspectorMode.Read) ? "Read" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorMode.Compose) == (int)OL.SelveRenInspectorMode.Compose) ? "Compose" + ";" : "");
				if (res.Length > 0)
				{
					if (res[res.Length - 1] == ';')
						res = res.Remove(res.Length - 1, 1);
				}
				else
					res = "Unknown";
				return res;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Starts from zero and ORs in Read or Compose for each word matched against READ
				// or COMPOSE, so text with no matching word yields zero.
				var res = (OL.SelveRenInspectorMode)0;
				string s = (string)value;
				string[] words = s.Split(';');
				if (words.Length > 0)
				{
					for (int i = 0; i < words.Length; i++)
					{
						if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "READ"))
							res |= OL.SelveRenInspectorMode.Read;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "COMPOSE"))
							res |= OL.SelveRenInspectorMode.Compose;
					}
				}
				return res;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
	#endregion SelveRenInspectorModeConvertor

    #region SelveRenFolderNamesCollectionConverter
    /// <summary>
    /// Shows any collection as the fixed text (Folders) in the property grid; other values and
    /// destination types go to CollectionConverter.
    /// </summary>
    public class SelveRenFolderNamesCollectionConverter : CollectionConverter
    {
        public SelveRenFolderNamesCollectionConverter() : base()
        { }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, 
                                        object value, Type destinationType)
        {
            // Only the string display is replaced, and the text is the same for an empty
            // collection as for a full one.
            if (destinationType == typeof(string))
            {
                if (value is ICollection)
                {
                    return "(Folders)";
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    #endregion SelveRenFolderNamesCollectionConverter

    #region SelveRenFormsCollectionConverter
    /// <summary>
    /// Same as the folder converter but shows any collection as (Forms); non-collections and
    /// non-string targets fall back to CollectionConverter.
    /// </summary>
    public class SelveRenFormsCollectionConverter : CollectionConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) && value is ICollection ? "(Forms)" : base.ConvertTo(context, culture, value, destinationType);
        }
    }
    #endregion SelveRenFormsCollectionConverter
}
