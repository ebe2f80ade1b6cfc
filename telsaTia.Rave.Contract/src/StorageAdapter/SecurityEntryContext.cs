using System.ComponentModel;
using System.Security.AccessControl;
using System.Xml.Serialization;
using telsaTia.Rave.Contract.Configuration;

namespace telsaTia.Rave.Contract.StorageAdapter
{
    public class SecurityEntryContext
    {
        /// <summary>
        /// The defaults match those of SecurityEntry, so entries read from storage compare equal to
        /// configured ones with default flags.
        /// </summary>
        public SecurityEntryContext(StorageMember storageMember, string currentRights)
        {
            StorageMember = storageMember;
            CurrentRights = currentRights;
            Action = SecurityEntryAction.Nothing;
            AccessControlType = AccessControlType.Allow;
            CurrentInheritanceFlags = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
            CurrentPropagationFlags = PropagationFlags.None;
        }

        /// <summary>
        /// Rights start empty; the caller supplies the flags read from the ACL.
        /// </summary>
        public SecurityEntryContext(StorageMember storageMember, InheritanceFlags currentInheritanceFlags, PropagationFlags currentPropagationFlags)
            : this(storageMember, "")
        {
            CurrentInheritanceFlags = currentInheritanceFlags;
            CurrentPropagationFlags = currentPropagationFlags;
        }

        public StorageMember StorageMember { get; set; }
        public string CurrentRights { get; set; }

        [XmlAttribute("type")]
        [DefaultValue(AccessControlType.Allow)]
        public AccessControlType AccessControlType { get; set; }

        /// <summary>
        /// Gets or sets the platform-specific ACL entry that can be used instead of the standard 
        /// right description (replaces the CurrentRights)
        /// </summary>
        public object AclEntry { get; set; }

        /// <summary>
        /// Specifies the inheritance behavior of an object
        /// </summary>
        [DefaultValue(InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit)]
        [XmlAttribute("inheritanceFlags")]
        public InheritanceFlags CurrentInheritanceFlags { get; set; }

        /// <summary>
        /// Specifies how ACE entries are inherited by child objects
        /// </summary>
        [DefaultValue(PropagationFlags.None)]
        [XmlAttribute("propagationFlags")]
        public PropagationFlags CurrentPropagationFlags { get; set; }

        /// <summary>
        /// The configured entry this context is matched to.
        /// </summary>
        public SecurityEntry TemplateSecurityEntry { get; set; }
        public SecurityEntryAction Action { get; set; }
        public bool Touched { get; set; }

        public override string ToString()
        {
            return string.Format("{0}: {1}", StorageMember, TemplateSecurityEntry);
        }

        /// <summary>
        /// Rights, AclEntry, Action and TemplateSecurityEntry are left out, so two contexts
        /// differing only in rights compare equal; this lets them be matched and then updated.
        /// </summary>
        protected bool Equals(SecurityEntryContext other)
        {
            return Equals(StorageMember, other.StorageMember) && AccessControlType == other.AccessControlType && CurrentInheritanceFlags == other.CurrentInheritanceFlags && CurrentPropagationFlags == other.CurrentPropagationFlags;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact runtime type check, so subclasses never equal the base type.
            if (obj.GetType() != GetType()) return false;
            return Equals((SecurityEntryContext)obj);
        }

        /// <summary>
        /// Uses the same fields as Equals; unchecked lets the multiply by 397 wrap around on
        /// overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (StorageMember != null ? StorageMember.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ AccessControlType.GetHashCode();
                hashCode = (hashCode * 397) ^ CurrentInheritanceFlags.GetHashCode();
                hashCode = (hashCode * 397) ^ CurrentPropagationFlags.GetHashCode();
                return hashCode;
            }
        }
    }
}
