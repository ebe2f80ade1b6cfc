/*
 * Converts between strings and values by passing strings through unchanged, and keeps the last
 * string received by ConvertFrom in NewValue. Values of other types fall back to the base
 * TypeConverter behavior.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;

namespace ObroVik.Extensions.Design
{
	internal class OBDELIXForCheckingPurposesConverter : TypeConverter
	{
		public OBDELIXForCheckingPurposesConverter() : base()
		{
		}

		/// <summary>
		/// Reports every destination type as supported, although ConvertTo itself handles only
		/// string-to-string and passes every other case to the base converter.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type sourceType)
		{ 
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string)) 
			{
				if (value is string) 
				{
					return (string) value;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}		

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{ 
			return true;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// As a side effect, the string is kept in newValue, so NewValue reflects the most
			// recent ConvertFrom call on this instance.
			if (value is string) 
			{
				newValue = (string) value;
				return newValue;
			}
			else return base.ConvertFrom(context, culture, value);
		}

		private	string				newValue = String.Empty;
		public	string				NewValue
		{get { return newValue;} set { newValue = value; }}
	}
}
