// Stand-in for Active Directory (and the account lookup of Windows) on machines that have none: the users and groups
// of one domain kept in a small XML data file, one element per attribute value (cn, sAMAccountName, objectSid,
// distinguishedName, objectCategory, groupType, member, ...). The file's path comes from the appSetting
// "WindowsSecurityStandIn.DirectoryFile" of the program's .config, relative to the program's folder.
// Entries are found by evaluating LDAP filters; groups added here get a new account SID of the domain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace telsaTia.Rave.WindowsSecurityStandIn
{
    public class StandInDirectory
    {
        public const string DirectoryFileSetting = "WindowsSecurityStandIn.DirectoryFile";

        private readonly string _path;

        public StandInDirectory()
        {
            var setting = ConfigurationManager.AppSettings[DirectoryFileSetting];
            if (string.IsNullOrWhiteSpace(setting))
                throw new ConfigurationErrorsException("The appSetting " + DirectoryFileSetting + " (the stand-in directory's data file) is missing.");
            _path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting);
        }

        /// <summary>NetBIOS name of the domain, the part before the backslash of account names.</summary>
        public string Domain
        {
            get { return (string)Load().Root.Attribute("domain"); }
        }

        /// <summary>Properties (name to values, objectSid as binary) of every entry the LDAP filter matches.</summary>
        public IList<IDictionary> Search(string filter)
        {
            return Load().Root.Elements("entry").Where(e => Matches(filter, e)).Select(ToProperties).ToList();
        }

        /// <summary>The entry whose attribute has the given value (ignoring case), or null.</summary>
        public IDictionary Find(string attribute, string value)
        {
            return Search(string.Format("({0}={1})", attribute, Regex.Replace(value, @"[\\*()\0]", m => "\\" + ((int)m.Value[0]).ToString("x2")))).FirstOrDefault();
        }

        /// <summary>Adds a group with the given properties (single values or arrays) and returns its stored properties.</summary>
        public IDictionary AddGroup(string distinguishedName, IDictionary properties)
        {
            var data = Load();
            var sam = (string)properties["sAMAccountName"];
            if (data.Root.Elements("entry").Any(e => Is(e, "distinguishedName", distinguishedName) || Is(e, "sAMAccountName", sam)))
                throw new DirectoryServicesCOMException(string.Format("The object already exists: {0}.", distinguishedName));
            var domainSid = (string)data.Root.Attribute("domainSid");
            var rids = data.Root.Elements("entry").Elements("objectSid").Select(s => s.Value)
                .Where(s => s.StartsWith(domainSid + "-")).Select(s => int.Parse(s.Substring(domainSid.Length + 1)));
            var entry = new XElement("entry",
                new XElement("cn", distinguishedName.Substring(3).Split(',')[0]),
                new XElement("objectSid", domainSid + "-" + (rids.DefaultIfEmpty(1000).Max() + 1)),
                new XElement("distinguishedName", distinguishedName),
                new XElement("objectCategory", "group"));
            foreach (DictionaryEntry property in properties)
                foreach (var value in property.Value as object[] ?? new[] { property.Value })
                    entry.Add(value is byte[]
                        ? new XElement((string)property.Key, new XAttribute("binary", true), Convert.ToBase64String((byte[])value))
                        : new XElement((string)property.Key, value is DateTime ? XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.Utc) : Convert.ToString(value, CultureInfo.InvariantCulture)));
            data.Root.Add(entry);
            data.Save(_path);
            return ToProperties(entry);
        }

        private XDocument Load()
        {
            return XDocument.Load(_path);
        }

        private static bool Is(XElement entry, string attribute, string value)
        {
            return entry.Elements(attribute).Any(v => string.Equals(v.Value, value, StringComparison.OrdinalIgnoreCase));
        }

        private static IDictionary ToProperties(XElement entry)
        {
            var properties = new Hashtable(StringComparer.OrdinalIgnoreCase);
            foreach (var values in entry.Elements().GroupBy(e => e.Name.LocalName, StringComparer.OrdinalIgnoreCase))
                properties[values.Key] = values.Select(v => values.Key.Equals("objectSid", StringComparison.OrdinalIgnoreCase) ? Sid(v.Value)
                    : (bool?)v.Attribute("binary") == true ? Convert.FromBase64String(v.Value) : (object)v.Value).ToArray();
            return properties;
        }

        private static object Sid(string value)
        {
            var sid = new SecurityIdentifier(value);
            var binary = new byte[sid.BinaryLength];
            sid.GetBinaryForm(binary, 0);
            return binary;
        }

        private static bool Matches(string filter, XElement entry)
        {
            var pos = 0;
            return Matches(filter, ref pos, entry);
        }

        // Evaluates one parenthesized filter at pos: (&...), (|...), (!...) or (attribute=value) where the value may
        // hold * wildcards and \xx escapes. Attribute names and values compare without case, as AD does for strings.
        private static bool Matches(string filter, ref int pos, XElement entry)
        {
            bool result;
            var op = filter[++pos];
            if (op == '&' || op == '|')
            {
                pos++;
                result = op == '&';
                while (filter[pos] == '(')
                {
                    var match = Matches(filter, ref pos, entry);
                    result = op == '&' ? result && match : result || match;
                }
            }
            else if (op == '!')
            {
                pos++;
                result = !Matches(filter, ref pos, entry);
            }
            else
            {
                var end = filter.IndexOf(')', pos);
                var item = filter.Substring(pos, end - pos);
                var eq = item.IndexOf('=');
                var pattern = "^" + string.Join(".*", item.Substring(eq + 1).Split('*').Select(p => Regex.Escape(
                    Regex.Replace(p, @"\\([0-9a-fA-F]{2})", m => ((char)Convert.ToByte(m.Groups[1].Value, 16)).ToString())))) + "$";
                result = entry.Elements().Where(e => e.Name.LocalName.Equals(item.Substring(0, eq), StringComparison.OrdinalIgnoreCase))
                    .Any(e => Regex.IsMatch(e.Value, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline));
                pos = end;
            }
            pos++;
            return result;
        }
    }
}
