using System;
using System.ComponentModel;
using System.Globalization;
using ObroVik.OL;
using ObroVik.Extensions.Design;

namespace ObroVik.OL.Design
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
                long val = Convert.ToInt64(value, CultureInfo.InvariantCulture);
				string ret;
                ret = (((val & (long)SelveRenInspectorAllowedDropRegions.BottomSubpane) == (long)SelveRenInspectorAllowedDropRegions.BottomSubpane) ? "BottomSubpane;" : "") + 
                    (((val & (long)SelveRenInspectorAllowedDropRegions.InspectorRegion) == (long)SelveRenInspectorAllowedDropRegions.InspectorRegion) ? "InspectorRegion;" : "") +
                    (((val & (long)SelveRenInspectorAllowedDropRegions.LeftSubpane) == (long)SelveRenInspectorAllowedDropRegions.LeftSubpane) ? "LeftSubpane;" : "") +
                    (((val & (long)SelveRenInspectorAllowedDropRegions.RightSubpane) == (long)SelveRenInspectorAllowedDropRegions.RightSubpane) ? "RightSubpane;" : "") +
                    (((val & (long)SelveRenInspectorAllowedDropRegions.TopSubpane) == (long)SelveRenInspectorAllowedDropRegions.TopSubpane) ? "TopSubpane;" : "");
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
                            ret |= SelveRenInspectorAllowedDropRegions.BottomSubpane;
						else if (Globals.CompareOBDELIXStrings(sx[i].Trim(), "InspectorRegion".ToUpper(CultureInfo.InvariantCulture)))
                            ret |= SelveRenInspectorAllowedDropRegions.InspectorRegion;
						else if (Globals.CompareOBDELIXStrings(sx[i].Trim(), "LeftSubpane".ToUpper(CultureInfo.InvariantCulture)))
                            ret |= SelveRenInspectorAllowedDropRegions.LeftSubpane;
						else if (Globals.CompareOBDELIXStrings(sx[i].Trim(), "RightSubpane".ToUpper(CultureInfo.InvariantCulture)))
                            ret |= SelveRenInspectorAllowedDropRegions.RightSubpane;
						else if (Globals.CompareOBDELIXStrings(sx[i].Trim(), "TopSubpane".ToUpper(CultureInfo.InvariantCulture)))
                            ret |= SelveRenInspectorAllowedDropRegions.TopSubpane;
					}
				}
				return ret;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
