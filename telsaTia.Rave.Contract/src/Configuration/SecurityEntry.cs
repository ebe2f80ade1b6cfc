using System;
using System.ComponentModel;
using System.Security.AccessControl;
using System.Xml.Serialization;

namespace telsaTia.Rave.Contract.Configuration
{
    /// <summary>
    /// A security entry is a single ACL entry of a directory
    /// </summary>
    public class SecurityEntry
    {
        /// <summary>
        /// Defaults mirror the DefaultValue attributes so omitted attributes deserialize to Allow,
        /// container and object inherit, no propagation and Unknown type.
        /// </summary>
        public SecurityEntry()
        {
            AccessControlType = AccessControlType.Allow;
            InheritanceFlags = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
            MemberType = MemberType.Unknown;
            PropagationFlags = PropagationFlags.None;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the other defaults still apply.
        /// </summary>
        public SecurityEntry(MemberType memberType)
            : this()
        {
            MemberType = memberType;
        }

        /// <summary>
        /// The member that the rights are assigned to
        /// </summary>
        public string MemberID { get; set; }

        /// <summary>
        /// The type of the member that the rights are assigned to 
        /// </summary>
        [DefaultValue(MemberType.Unknown)]
        [XmlAttribute("type")]
        public MemberType MemberType { get; set; }

        /// <summary>
        /// A string containing a combination of rights
        /// </summary>
        /// <remarks>E.g. "Read, Read&amp;Write" or "Full, Read" etc.</remarks>
        public string Rights { get; set; }

        /// <summary>
        /// Allow/Deny
        /// </summary>
        [DefaultValue(AccessControlType.Allow)]
        [XmlAttribute("access")]
        public AccessControlType AccessControlType { get; set; }

        /// <summary>
        /// Prevents the entry from being added to the ACL
        /// </summary>
        /// <remarks>Makes sense when e.g. verifying the security without anythign being changed yet</remarks>
        [XmlAttribute("dontAddToAcl")]
        [DefaultValue(false)]
        public bool DontAddToAcl { get; set; }

        /// <summary>
        /// Specifies the inheritance behavior of an object
        /// </summary>
        [XmlAttribute("inheritanceFlags")]
        [DefaultValue(InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit)]
        public InheritanceFlags InheritanceFlags { get; set; }

        /// <summary>
        /// Specifies how ACE entries are inherited by child objects
        /// </summary>
        [DefaultValue(PropagationFlags.None)]
        [XmlAttribute("propagationFlags")]
        public PropagationFlags PropagationFlags { get; set; }

        /// <summary>
        /// Spaces are stripped from Rights. Example: Allow with "Read, Write" prints
        /// "Allow:Read,Write". Null Rights prints as empty.
        /// </summary>
        public override string ToString()
        {
            var format = "Member:{0} {3}{4} Inherit:{1} Propagate:{2}";
            object[] args = new object[] { MemberID, InheritanceFlags, PropagationFlags, AccessControlType == AccessControlType.Allow ? "Allow:" : "Deny:", (Rights ?? "").Replace(" ", "") };
            return string.Format(format, args);
        }

    }
}
