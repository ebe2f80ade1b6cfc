using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace telsaTia.Rave.Contract.Configuration
{
    /// <summary>
    /// Configuration for a member (e.g. user or group) that may exist or may be created
    /// </summary>
    public class Member
    {
        /// <summary>
        /// Defaults to User, matching the DefaultValue, so an omitted type attribute means a user.
        /// </summary>
        public Member()
        {
            MemberType = MemberType.User;
        }

        /// <summary>
        /// Identifier is assigned last so that a "type=id" value overrides the identificationType
        /// argument.
        /// </summary>
        public Member(string id, string identifier, string identificationType, MemberType memberType)
        {
            ID = id;
            MemberType = memberType;
            IdentificationType = identificationType;
            Identifier = identifier;
        }

        #region Properties

        [XmlAttribute("id")]
        public string ID { get; set; }

        private string _identifier;

        /// <summary>
        /// The string to use in order to identify a User/Group, maybe composed of an IdentificationType=Identifier pair
        /// </summary>
        public string Identifier
        {
            get { return _identifier; }
            // The flag records whether the value held a type prefix; while true, later
            // IdentificationType assignments are ignored.
            set { _identificationTypeSetViaIdentifier = ParseIdentifier(value); }
        }

        private bool _identificationTypeSetViaIdentifier;


        private string _identificationType;

        /// <summary>
        /// The identification to use for the users/groups id, free text setting
        /// </summary>
        public string IdentificationType
        {
            get { return _identificationType; }
            // Ignored once Identifier supplied a type, so XML element order cannot overwrite a
            // type parsed from "type=id".
            set
            {
                if (!_identificationTypeSetViaIdentifier)
                    _identificationType = value;
            }
        }

        /// <summary>
        /// The member type, i.e. user, group, local group, etc.
        /// </summary>
        [DefaultValue(MemberType.User)]
        [XmlAttribute("type")]
        public virtual MemberType MemberType { get; set; }

        /// <summary>
        /// Additional information
        /// </summary>
        [XmlElement(IsNullable = false)]
        public AdditionalInformation AdditionalInformation { get; set; }

        /// <summary>
        /// Additional information or instructions on how to create a member that doesn't exist already
        /// </summary>
        /// <remarks>Not all storage adapters will understand and respect this setting</remarks>
        [XmlElement(IsNullable = false)]
        public CreationConfiguration CreationConfiguration { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Splits "type=id" at the first '='. Example: "sid=S-1-5" gives type "sid" and id "S-1-5";
        /// a value without '=' is kept whole and returns false. Null is matched as empty and stored
        /// as null.
        /// </summary>
        protected virtual bool ParseIdentifier(string value)
        {
            var match = _identifierParseRgex.Match(value ?? "");
            if (!match.Success)
            {
                _identifier = value;
                return false;
            }

            _identifier = match.Groups["id"].Value;
            // Runs while the flag is still its previous value, so the parsed type is always stored
            // before the setter blocks further changes.
            IdentificationType = match.Groups["type"].Value;
            return true;
        }


        public override string ToString()
        {
            return string.Format("{0} {{{1}}}", ID, Identifier);
        }

        #endregion

        /// <summary>
        /// The type group excludes '=', so the split happens at the first '='; later '=' characters
        /// stay in the id.
        /// </summary>
        private readonly Regex _identifierParseRgex = new Regex("(?in)^(?<type>[^=]+)=(?<id>.+)$");
    }
}
