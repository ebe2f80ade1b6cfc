using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace telsaTia.Rave.Contract.Configuration
{
    /// <summary>
    /// Kept so older configuration files with User elements still load.
    /// </summary>
    [Obsolete("Use Member.MemberType=User instead")]
    public class User : Member
    {
        public User()
        {
            MemberType = MemberType.User;
        }

        public User(string id, string identifier, string identificationType)
            : base(id, identifier, identificationType, MemberType.User)
        {
        }

        /// <summary>
        /// Pinned: the getter always returns User and the setter discards its value, so a type
        /// attribute cannot change it.
        /// </summary>
        [DefaultValue(MemberType.User)]
        [XmlAttribute("type")]
        public override MemberType MemberType
        {
            get { return MemberType.User; }
            set { base.MemberType = MemberType.User; }
        }
    }
}
