using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace telsaTia.Rave.Contract.Configuration
{
    /// <summary>
    /// Kept so older configuration files with Group elements still load.
    /// </summary>
    [Obsolete("Use Member.MemberType=Group instead")]
    public class Group : Member
    {
        public Group()
        {
            MemberType = MemberType.Group;
        }

        public Group(string id, string identifier, string identificationType)
            : base(id, identifier, identificationType, MemberType.Group)
        {
        }

        /// <summary>
        /// Pinned: the getter always returns Group and any assigned value is discarded.
        /// </summary>
        [XmlAttribute("type")]
        [DefaultValue(MemberType.Group)]
        public override MemberType MemberType
        {
            get { return MemberType.Group; }
            set { base.MemberType = MemberType.Group; }
        }
    }
}
