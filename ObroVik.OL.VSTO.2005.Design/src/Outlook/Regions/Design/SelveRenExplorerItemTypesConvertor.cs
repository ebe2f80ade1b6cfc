using System;
using System.ComponentModel;
using System.Globalization;
using ObroVik.OL;

namespace ObroVik.OL.Design
{
	/// <summary>
	///  Converts a SelveRenExplorerItemTypes enumeration value to or from strings.
	/// </summary>
    public class SelveRenExplorerItemTypesConvertor : TypeConverter 
	{
		/// <summary>
		///  Returns whether this converter can convert an object of the given type to the type of this converter.
		/// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

		/// <summary>
		///  Converts the given value object to the specified type.
		/// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
		{
            if (destinationType == typeof(string)) 
			{
                int val = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                string ret;
                ret = ((val & 1) == 1 ? "Mail;" : "") + 
                    ((val & 2) == 2 ? "Appointment;" : "") + 
                    ((val & 4) == 4 ? "Contact;" : "") + 
                    ((val & 8) == 8 ? "Task;" : "") + 
                    ((val & 16) == 16 ? "Journal;" : "") + 
                    ((val & 32) == 32 ? "Note;" : "") + 
                    ((val & 64) == 64 ? "Post;" : "") +
                    ((val & 128) == 128 ? "DistributionList;" : "");
                if (ret.Length > 0) 
				{
					if (ret[ret.Length - 1] == ';') 
						ret = ret.Remove(ret.Length - 1, 1);
				}
				else 
					ret = "Unknown";
                return ret;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

		/// <summary>
		///  Returns whether this converter can convert an object of the given type to the type of this converter.
		/// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

		/// <summary>
		///  Converts the given object to the converter's native type.
		/// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) 
		{
            if (value is string) 
			{
                SelveRenExplorerItemTypes ret = (SelveRenExplorerItemTypes)0;
                string val = ((string)value).ToUpper();
                string[] sx = val.Split(';');
                if (sx.Length > 0) 
				{
                    for (int i = 0; i < sx.Length; i++) 
					{
                        if (sx[i].Trim() == "MAIL")
                            ret |= SelveRenExplorerItemTypes.olMailItem;
                        else if (sx[i].Trim() == "APPOINTMENT")
                            ret |= SelveRenExplorerItemTypes.olAppointmentItem;
                        else if (sx[i].Trim() == "CONTACT")
                            ret |= SelveRenExplorerItemTypes.olContactItem;
                        else if (sx[i].Trim() == "TASK")
                            ret |= SelveRenExplorerItemTypes.olTaskItem;
                        else if (sx[i].Trim() == "JOURNAL")
                            ret |= SelveRenExplorerItemTypes.olJournalItem;
                        else if (sx[i].Trim() == "NOTE")
                            ret |= SelveRenExplorerItemTypes.olNoteItem;
                        else if (sx[i].Trim() == "POST")
                            ret |= SelveRenExplorerItemTypes.olPostItem;
                        else if (sx[i].Trim() == "DISTRIBUTIONLIST")
                            ret |= SelveRenExplorerItemTypes.olDistributionListItem;
                    }
                }
                return ret;
            }
            return base.ConvertFrom(context, culture, value);
        }
	}
}
