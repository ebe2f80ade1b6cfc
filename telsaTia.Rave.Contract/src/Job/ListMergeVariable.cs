using System;
using System.Xml.Serialization;

namespace telsaTia.Rave.Contract.Job
{
    public class ListMergeVariable : MergeVariable
    {
        public ListMergeVariable()
        {
        }

        /// <summary>
        /// Passes null so the base constructor does not go through the overridden setter with a
        /// value.
        /// </summary>
        public ListMergeVariable(string key, string[] values)
            : base(key, null)
        {
            Values = values;
        }

        /// <summary>
        /// The list is exposed through Values; assigning any non-null Value throws, so StringValue
        /// cannot be set on a list.
        /// </summary>
        [XmlIgnore]
        public override object Value
        {
            get { return Values; }
            set
            {
                if (value != null) throw new NotSupportedException();
            }
        }

        [XmlArrayItem("Value")]
        public string[] Values { get; set; }
    }
}
