using System;
using System.ComponentModel;
using System.Globalization;
using ObroVik.OL;
using ObroVik.Extensions.Design;

namespace ObroVik.Outlook.Regions.Design
{
	/// <summary>
	///  Converts a SelveRenInspectorAllowedDropRegions enumeration value to or from strings.
	/// </summary>
	public class SelveRenInspectorAllowedDropRegionsConvertor : TypeConverter 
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
                long val = (int)context.PropertyDescriptor.GetValue(context.Instance);
				string ret;
                ret = (((val & (long)SelveRenInspectorAllowedDropRegions.SelveRenInspectorBottomSubpane) == (long)SelveRenInspectorAllowedDropRegions.SelveRenInspectorBottomSubpane) ? "BottomSubpane;" : "") + 
                    (((val & (long)SelveRenInspectorAllowedDropRegions.SelveRenInspectorInspectorRegion) == (long)SelveRenInspectorAllowedDropRegions.SelveRenInspectorInspectorRegion) ? "InspectorRegion;" : "") +
                    (((val & (long)SelveRenInspectorAllowedDropRegions.SelveRenInspectorLeftSubpane) == (long)SelveRenInspectorAllowedDropRegions.SelveRenInspectorLeftSubpane) ? "LeftSubpane;" : "") +
                    (((val & (long)SelveRenInspectorAllowedDropRegions.SelveRenInspectorRightSubpane) == (long)SelveRenInspectorAllowedDropRegions.SelveRenInspectorRightSubpane) ? "RightSubpane;" : "") +
                    (((val & (long)SelveRenInspectorAllowedDropRegions.SelveRenInspectorTopSubpane) == (long)SelveRenInspectorAllowedDropRegions.SelveRenInspectorTopSubpane) ? "TopSubpane;" : "");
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
                SelveRenInspectorAllowedDropRegions ret = (SelveRenInspectorAllowedDropRegions)0;
				string val = (string)value;
				string[] sx = val.Split(';');
				if (sx.Length > 0) 
				{
                    for (int i = 0; i < sx.Length; i++) 
					{
						if (Globals.CompareOBDELIXStrings(sx[i].Trim(), "BottomSubpane".ToUpper(CultureInfo.InvariantCulture)))
                            ret |= SelveRenInspectorAllowedDropRegions.SelveRenInspectorBottomSubpane;
						else if (Globals.CompareOBDELIXStrings(sx[i].Trim(), "InspectorRegion".ToUpper(CultureInfo.InvariantCulture)))
                            ret |= SelveRenInspectorAllowedDropRegions.SelveRenInspectorInspectorRegion;
						else if (Globals.CompareOBDELIXStrings(sx[i].Trim(), "LeftSubpane".ToUpper(CultureInfo.InvariantCulture)))
                            ret |= SelveRenInspectorAllowedDropRegions.SelveRenInspectorLeftSubpane;
						else if (Globals.CompareOBDELIXStrings(sx[i].Trim(), "RightSubpane".ToUpper(CultureInfo.InvariantCulture)))
                            ret |= SelveRenInspectorAllowedDropRegions.SelveRenInspectorRightSubpane;
						else if (Globals.CompareOBDELIXStrings(sx[i].Trim(), "TopSubpane".ToUpper(CultureInfo.InvariantCulture)))
                            ret |= SelveRenInspectorAllowedDropRegions.SelveRenInspectorTopSubpane;
					}
				}
				return ret;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
