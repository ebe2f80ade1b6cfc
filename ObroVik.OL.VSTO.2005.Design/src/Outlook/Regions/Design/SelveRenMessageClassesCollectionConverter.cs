/*
 * Shows any collection value as the fixed text "(Classes)" when a string is requested; every other
 * value and target type is passed on to the base CollectionConverter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace ObroVik.OL.Design
{
    public class SelveRenMessageClassesCollectionConverter : CollectionConverter
    {
        public SelveRenMessageClassesCollectionConverter() : base() { }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value is ICollection)
                {
                    return "(Classes)";
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
