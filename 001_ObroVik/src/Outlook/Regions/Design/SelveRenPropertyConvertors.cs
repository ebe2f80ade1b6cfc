using System.ComponentModel;
using System;
using System.Globalization;
using Microsoft.Win32;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace ObroVik.Outlook.Regions.Design
{
	#region SelveRenExplorerAllowedDropRegionsConvertor
	public class SelveRenExplorerAllowedDropRegionsConvertor : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				long lvalue = (int)context.PropertyDescriptor.GetValue(context.Instance);
				string res = 
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxBottomNavigationPane) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxBottomNavigationPane) ? "BottomNavigationPane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxBottomReadingPane) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxBottomReadingPane) ? "BottomReadingPane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxBottomSubpane) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxBottomSubpane) ? "BottomSubpane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxBottomTodoBar) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxBottomTodoBar) ? "BottomTodoBar" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxFolderView) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxFolderView) ? "FolderView" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxLeftReadingPane) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxLeftReadingPane) ? "LeftReadingPane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxLeftSubpane) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxLeftSubpane) ? "LeftSubpane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxReadingPane) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxReadingPane) ? "ReadingPane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxRightReadingPane) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxRightReadingPane) ? "RightReadingPane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxRightSubpane) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxRightSubpane) ? "RightSubpane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxTopReadingPane) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxTopReadingPane) ? "TopReadingPane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxTopSubpane) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxTopSubpane) ? "TopSubpane" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxDockTop) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxDockTop) ? "DockTop" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxDockBottom) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxDockBottom) ? "DockBottom" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxDockRight) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxDockRight) ? "DockRight" + ";" : "") +
					(((lvalue & (int)OL.SelveRenExplorerAllowedDropRegions.adxolxDockLeft) == (int)OL.SelveRenExplorerAllowedDropRegions.adxolxDockLeft) ? "DockLeft" + ";" : "");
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
				var res = (OL.SelveRenExplorerAllowedDropRegions)0;
				string s = (string)value;
				string[] words = s.Split(';');
				if (words.Length > 0)
				{
					for (int i = 0; i < words.Length; i++)
					{
						if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "BottomNavigationPane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxBottomNavigationPane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "BottomReadingPane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxBottomReadingPane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "BottomSubpane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxBottomSubpane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "BottomTodoBar".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxBottomTodoBar;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "FolderView".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxFolderView;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "LeftReadingPane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxLeftReadingPane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "LeftSubpane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxLeftSubpane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "ReadingPane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxReadingPane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "RightReadingPane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxRightReadingPane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "RightSubpane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxRightSubpane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TopReadingPane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxTopReadingPane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TopSubpane".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxTopSubpane;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "DockTop".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxDockTop;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "DockBottom".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxDockBottom;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "DockRight".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxDockRight;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "DockLeft".ToUpper(CultureInfo.InvariantCulture)))
							res |= OL.SelveRenExplorerAllowedDropRegions.adxolxDockLeft;
					}
				}
				return res;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
	#endregion SelveRenExplorerAllowedDropRegionsConvertor

	#region SelveRenInspectorItemTypesConvertor
	public class SelveRenInspectorItemTypesConvertor : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				long lvalue = (int)context.PropertyDescriptor.GetValue(context.Instance);
				string res =
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiRecipient) == (int)OL.SelveRenInspectorItemTypes.oiiRecipient) ? "Recipient" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiAppointment) == (int)OL.SelveRenInspectorItemTypes.oiiAppointment) ? "Appointment" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiMeetingRequest) == (int)OL.SelveRenInspectorItemTypes.oiiMeetingRequest) ? "MeetingRequest" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiMeetingCancellation) == (int)OL.SelveRenInspectorItemTypes.oiiMeetingCancellation) ? "MeetingCancellation" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiMeetingResponseNegative) == (int)OL.SelveRenInspectorItemTypes.oiiMeetingResponseNegative) ? "MeetingResponseNegative" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiMeetingResponsePositive) == (int)OL.SelveRenInspectorItemTypes.oiiMeetingResponsePositive) ? "MeetingResponsePositive" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiMeetingResponseTentative) == (int)OL.SelveRenInspectorItemTypes.oiiMeetingResponseTentative) ? "MeetingResponseTentative" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiContact) == (int)OL.SelveRenInspectorItemTypes.oiiContact) ? "Contact" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiJournal) == (int)OL.SelveRenInspectorItemTypes.oiiJournal) ? "Journal" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiMail) == (int)OL.SelveRenInspectorItemTypes.oiiMail) ? "Mail" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiPost) == (int)OL.SelveRenInspectorItemTypes.oiiPost) ? "Post" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiTask) == (int)OL.SelveRenInspectorItemTypes.oiiTask) ? "Task" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiTaskRequest) == (int)OL.SelveRenInspectorItemTypes.oiiTaskRequest) ? "TaskRequest" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiTaskRequestUpdate) == (int)OL.SelveRenInspectorItemTypes.oiiTaskRequestUpdate) ? "TaskRequestUpdate" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiTaskRequestAccept) == (int)OL.SelveRenInspectorItemTypes.oiiTaskRequestAccept) ? "TaskRequestAccept" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiTaskRequestDecline) == (int)OL.SelveRenInspectorItemTypes.oiiTaskRequestDecline) ? "TaskRequestDecline" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiDistributionList) == (int)OL.SelveRenInspectorItemTypes.oiiDistributionList) ? "DistributionList" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiReport) == (int)OL.SelveRenInspectorItemTypes.oiiReport) ? "Report" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiSharing) == (int)OL.SelveRenInspectorItemTypes.oiiSharing) ? "Sharing" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorItemTypes.oiiMobile) == (int)OL.SelveRenInspectorItemTypes.oiiMobile) ? "Mobile" + ";" : "");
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
				var res = (OL.SelveRenInspectorItemTypes)0;
				string s = (string)value;
				string[] words = s.Split(';');
				if (words.Length > 0)
				{
					for (int i = 0; i < words.Length; i++)
					{
						if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "RECIPIENT"))
							res |= OL.SelveRenInspectorItemTypes.oiiRecipient;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "APPOINTMENT"))
							res |= OL.SelveRenInspectorItemTypes.oiiAppointment;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MEETINGREQUEST"))
							res |= OL.SelveRenInspectorItemTypes.oiiMeetingRequest;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MEETINGCANCELLATION"))
							res |= OL.SelveRenInspectorItemTypes.oiiMeetingCancellation;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MEETINGRESPONSENEGATIVE"))
							res |= OL.SelveRenInspectorItemTypes.oiiMeetingResponseNegative;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MEETINGRESPONSEPOSITIVE"))
							res |= OL.SelveRenInspectorItemTypes.oiiMeetingResponsePositive;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MEETINGRESPONSETENTATIVE"))
							res |= OL.SelveRenInspectorItemTypes.oiiMeetingResponseTentative;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "CONTACT"))
							res |= OL.SelveRenInspectorItemTypes.oiiContact;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "JOURNAL"))
							res |= OL.SelveRenInspectorItemTypes.oiiJournal;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MAIL"))
							res |= OL.SelveRenInspectorItemTypes.oiiMail;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "POST"))
							res |= OL.SelveRenInspectorItemTypes.oiiPost;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TASK"))
							res |= OL.SelveRenInspectorItemTypes.oiiTask;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TASKREQUEST"))
							res |= OL.SelveRenInspectorItemTypes.oiiTaskRequest;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TASKREQUESTUPDATE"))
							res |= OL.SelveRenInspectorItemTypes.oiiTaskRequestUpdate;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TASKREQUESTACCEPT"))
							res |= OL.SelveRenInspectorItemTypes.oiiTaskRequestAccept;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "TASKREQUESTDECLINE"))
							res |= OL.SelveRenInspectorItemTypes.oiiTaskRequestDecline;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "DISTRIBUTIONLIST"))
							res |= OL.SelveRenInspectorItemTypes.oiiDistributionList;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "REPORT"))
							res |= OL.SelveRenInspectorItemTypes.oiiReport;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "SHARING"))
							res |= OL.SelveRenInspectorItemTypes.oiiSharing;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "MOBILE"))
							res |= OL.SelveRenInspectorItemTypes.oiiMobile;
					}
				}
				return res;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
	#endregion SelveRenInspectorItemTypesConvertor
	
	#region SelveRenInspectorModeConvertor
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
				long lvalue = (int)context.PropertyDescriptor.GetValue(context.Instance);
				string res =
					(((lvalue & (int)OL.SelveRenInspectorMode.oimRead) == (int)OL.SelveRenInspectorMode.oimRead) ? "Read" + ";" : "") +
					(((lvalue & (int)OL.SelveRenInspectorMode.oimCompose) == (int)OL.SelveRenInspectorMode.oimCompose) ? "Compose" + ";" : "");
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
				var res = (OL.SelveRenInspectorMode)0;
				string s = (string)value;
				string[] words = s.Split(';');
				if (words.Length > 0)
				{
					for (int i = 0; i < words.Length; i++)
					{
						if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "READ"))
							res |= OL.SelveRenInspectorMode.oimRead;
						else if (Extensions.Design.Globals.CompareOBDELIXStrings(words[i].Trim(), "COMPOSE"))
							res |= OL.SelveRenInspectorMode.oimCompose;
					}
				}
				return res;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
	#endregion SelveRenInspectorModeConvertor

    #region SelveRenFolderNamesCollectionConverter
    public class SelveRenFolderNamesCollectionConverter : CollectionConverter
    {
        public SelveRenFolderNamesCollectionConverter() : base()
        { }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, 
                                        object value, Type destinationType)
        {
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
}
