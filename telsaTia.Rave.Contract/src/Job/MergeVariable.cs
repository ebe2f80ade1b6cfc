using System;
using System.Xml.Serialization;

namespace telsaTia.Rave.Contract.Job
{
    public class MergeVariable
    {
        public MergeVariable()
        {
        }

        /// <summary>
        /// Strings go through StringValue, so environment variables in them are expanded; other
        /// objects are stored unchanged.
        /// </summary>
        public MergeVariable(string key, object value)
        {
            Key = key;
            if (value is string)
            {
                StringValue = (string)value;
                return;
            }
            Value = value;
        }

        [XmlAttribute("key")]
        public string Key { get; set; }

        [XmlIgnore]
        public virtual object Value { get; set; }

        /// <summary>
        /// Serialized form of Value; a null Value serializes as an empty string.
        /// </summary>
        [XmlAttribute("value")]
        public string StringValue
        {
            get
            {
                return (Value ?? "").ToString();
            }
            set
            {
                // Expands %NAME% references on every assignment, including deserialization.
                // Example: "%TEMP%\x" becomes the actual temp path.
                Value = Environment.ExpandEnvironmentVariables(value);
            }
        }

        /// <summary>
        /// Equality is by Key only; the value is ignored.
        /// </summary>
        public bool Equals(MergeVariable other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return Equals(other.Key, Key);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact type check, so a ListMergeVariable never equals a MergeVariable with the same
            // key.
            if (obj.GetType() != typeof(MergeVariable))
            {
                return false;
            }
            return Equals((MergeVariable)obj);
        }

        public override int GetHashCode()
        {
            // Throws if Key is null.
            return Key.GetHashCode();
        }

        public static bool operator ==(MergeVariable left, MergeVariable right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(MergeVariable left, MergeVariable right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Matches "name[chars]" at the end of the key. Example: "Users[,;]" gives name "Users" and
        /// separators ',' and ';'.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex HeaderNameParseRegex = new System.Text.RegularExpressions.Regex(@"(?i)(?<name>[^\[]+)\[(?<chars>[^\]]+)]$");

        /// <summary>
        /// A key ending in "[chars]" yields a list split on those characters. Example: "Users[,]"
        /// with "a,b" gives Values {"a","b"}; an empty or null value gives an empty list.
        /// </summary>
        public static MergeVariable Create(string rawKey, string rawValue)
        {
            string key;
            char[] chars;
            object value = rawValue;
            if (MergeVariable.ExtractHeadName(rawKey, out key, out chars))
                return new ListMergeVariable(key, string.IsNullOrEmpty(value.ToString()) ? new string[0] : value.ToString().Split(chars));

            return new MergeVariable(key, value);
        }

        /// <summary>
        /// Throws if input is null; on failure headName stays the input and splitChars is empty.
        /// </summary>
        internal static bool ExtractHeadName(string input, out string headName, out char[] splitChars)
        {
            headName = input;
            splitChars = new char[0];
            if (!headName.EndsWith("]"))
                return false;

            var regex = HeaderNameParseRegex;
            var match = regex.Match(headName);
            if (!match.Success)
                return false;

            headName = match.Groups["name"].Value;
            splitChars = match.Groups["chars"].Value.ToCharArray();
            return true;
        }
    }
}
