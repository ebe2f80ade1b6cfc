using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using telsaTia.Rave.Commandline;
using telsaTia.Rave.Contract.Configuration;
using telsaTia.Rave.Contract.Exception;
using telsaTia.Rave.Core.StorageAdapter;
using Xunit;
using Directory = System.IO.Directory;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RaveSecurity.Tests
{
    /// <summary>
    /// The console program's jobs on folder permissions and directory members, run as a user runs them with the stand-in
    /// of stubs/WindowsSecurity registered by the program's .config; then the NtfsStorageAdapter's rules.
    /// </summary>
    public class RaveSecurityTests : IDisposable
    {
        private const string Sid = "S-1-5-21-1004336348-1177238915-682003330-";
        private const string AliceDn = "CN=Alice Adams,OU=Users,DC=example,DC=local";
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string DirectoryFile = Path.Combine(Bin, "directory.xml");
        private readonly string _root = Path.Combine(Path.GetTempPath(), "rave-security-" + Guid.NewGuid().ToString("N"));

        public RaveSecurityTests()
        {
            // every test starts from the stand-in directory as the repository has it
            File.Copy(Path.Combine(Bin, "directory.pristine.xml"), DirectoryFile, true);
        }

        public void Dispose()
        {
            foreach (var dir in new[] { _root, _root + "-copy" }.Where(Directory.Exists))
                Directory.Delete(dir, true);
        }

        private static (int rc, string output) Run(params string[] args)
        {
            var old = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { return ((int)typeof(CreateCommand).Assembly.EntryPoint.Invoke(null, new object[] { args }), sw.ToString()); }
            finally { Console.SetOut(old); }
        }

        /// <summary>Runs create with examples/rave-security/config.xml below the test's root.</summary>
        private int CreateExample(string variables = "", params string[] options)
        {
            return Run(new[] { "create", "-t", Path.Combine(Bin, "config.xml"), "-n", "root=" + _root + variables }.Concat(options).ToArray()).rc;
        }

        private (int rc, string output) Create(string directories, string members = "")
        {
            Directory.CreateDirectory(_root);
            var template = Path.Combine(_root, Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(template, "<Configuration xmlns=\"http://www.telsatia.com/schemas/rave/v1\" targetSystem=\"NtfsFileSystem\" rootDirectory=\"" + _root
                + "\"><Directories>" + directories + "</Directories><Members><User id=\"alice\"><Identifier>sAMAccountName=alice</Identifier></User>"
                + "<User id=\"bob\"><Identifier>sAMAccountName=bob</Identifier></User>" + members + "</Members></Configuration>");
            return Run("create", "-t", template);
        }

        private static string Entry(string member, string rights, string type = "User")
        {
            return string.Format("<{2}SecurityEntry><MemberID>{0}</MemberID><Rights>{1}</Rights></{2}SecurityEntry>", member, rights, type);
        }

        private string Acl(string dir, string root = null)
        {
            return File.ReadAllText(Path.Combine(root ?? _root, dir, ".acl.sddl"));
        }

        private static XElement[] Groups(string cn)
        {
            return XDocument.Load(DirectoryFile).Root.Elements("entry").Where(e => (string)e.Element("cn") == cn).ToArray();
        }

        [Fact]
        public void Create_AppliesTheTemplatesRules_CreatesTheGroupOnce_AndUpdatesOnASecondRun()
        {
            Assert.Equal(0, CreateExample());
            // alice by sAMAccountName, Staff by objectSid, the group created as team; bob (dontAddToAcl) is only resolved
            Assert.Equal($"D:(A;OICI;0x1f01ff;;;{Sid}1105)(A;OICI;0x200a9;;;{Sid}1201)(A;OICI;0x301bf;;;{Sid}1202)", Acl("Apollo"));
            Assert.Equal("D:(A;OICI;0x20089;;;S-1-1-0)", Acl("Apollo/Public"));
            Assert.Equal($"D:P(A;OICI;0x1f01ff;;;{Sid}1105)", Acl("Apollo/Board"));
            var team = Groups("Apollo-Team").Single();
            Assert.Equal(new[] { Sid + "1202", "Apollo-Team", "Team of project Apollo", "-2147483646", AliceDn },
                new[] { "objectSid", "sAMAccountName", "Description", "groupType", "managedBy" }.Select(a => team.Element(a).Value));
            Assert.Equal(new[] { AliceDn, "CN=Bob Brown,OU=Users,DC=example,DC=local" }, team.Elements("member").Select(m => m.Value));

            Assert.Equal(0, CreateExample(",staffRights=Modify"));
            Assert.Equal($"D:(A;OICI;0x1f01ff;;;{Sid}1105)(A;OICI;0x301bf;;;{Sid}1201)(A;OICI;0x301bf;;;{Sid}1202)", Acl("Apollo"));
            Assert.Single(Groups("Apollo-Team"));
        }

        [Fact]
        public void SecondRun_MergesTheRightsOfOneMember_AndRemovesAllOtherEntries()
        {
            Assert.Equal(0, Create("<Directory><Name>Shared</Name><SecurityEntries>" + Entry("alice", "FullControl") + Entry("bob", "Read") + "</SecurityEntries></Directory>").rc);
            Assert.Equal($"D:(A;OICI;0x1f01ff;;;{Sid}1105)(A;OICI;0x20089;;;{Sid}1106)", Acl("Shared"));

            Assert.Equal(0, Create("<Directory removeAllOtherSecurityEntries=\"true\" skipProcessingIfDirectoryExists=\"false\"><Name>Shared</Name><SecurityEntries>"
                + Entry("alice", "Read") + Entry("alice", "Write") + "</SecurityEntries></Directory>").rc);
            Assert.Equal($"D:(A;OICI;0x2019f;;;{Sid}1105)", Acl("Shared"));

            // updating one of alice's entries keeps her other entry with other inheritance flags
            Assert.Equal(0, Create("<Directory><Name>Own</Name><SecurityEntries>" + Entry("alice", "FullControl")
                + Entry("alice", "Write").Replace("<UserSecurityEntry>", "<UserSecurityEntry inheritanceFlags=\"None\">") + "</SecurityEntries></Directory>").rc);
            Assert.Equal(0, Create("<Directory skipProcessingIfDirectoryExists=\"false\"><Name>Own</Name><SecurityEntries>" + Entry("alice", "Read") + "</SecurityEntries></Directory>").rc);
            Assert.Equal($"D:(A;OICI;0x20089;;;{Sid}1105)(A;;0x116;;;{Sid}1105)", Acl("Own"));
        }

        [Fact]
        public void Create_ReportsMembersThatAreUnknown_OfTheWrongType_OrNotResolvable()
        {
            var (rc, output) = Create("<Directory><Name>Bad</Name><SecurityEntries>" + Entry("nobody", "Read") + Entry("alice", "Read", "Group")
                + Entry("ghost", "Read") + "</SecurityEntries></Directory>", "<User id=\"ghost\"><Identifier>sAMAccountName=ghost</Identifier></User>");
            Assert.Equal(-4, rc);
            Assert.Contains("Member 'nobody' was not found.", output);
            Assert.Contains("Member 'alice' was not found.", output);
            Assert.Contains("Member ghost {ghost} was not found and has no creation configuration.", output);
            Assert.False(Directory.Exists(Path.Combine(_root, "Bad")));
        }

        [Fact]
        public void ReadAcls_WritesTheStoredRules_WhichCreateReproducesOnAnotherRoot()
        {
            Assert.Equal(0, CreateExample());
            var apollo = Path.Combine(_root, "Apollo");
            var (rc, output) = Run("readacls", "-d", apollo, "-r", "true");
            Assert.Equal(0, rc);
            Assert.Contains("Member: EXAMPLE\\Apollo-Team", output);
            Assert.Contains("Member: Everyone", output);

            var xml = Path.Combine(_root, "out.xml");
            Assert.Equal(0, Run("readacls", "-d", apollo, "-r", "true", "-x", xml).rc);
            Directory.CreateDirectory(_root + "-copy");
            File.WriteAllText(xml, File.ReadAllText(xml).Replace("rootDirectory=\"" + _root + "\"", "rootDirectory=\"" + _root + "-copy\""));
            Assert.Equal(0, Run("create", "-t", xml).rc);
            foreach (var dir in new[] { "Apollo", "Apollo/Public", "Apollo/Board" })
                Assert.Equal(Acl(dir), Acl(dir, _root + "-copy"));
        }

        [Fact]
        public void SimulatedCreate_ChangesNeitherTheFoldersRulesNorTheDirectory()
        {
            Assert.Equal(0, CreateExample(",project=Gemini", "-s", "true"));
            Assert.False(Directory.Exists(_root));
            Assert.Equal(File.ReadAllText(Path.Combine(Bin, "directory.pristine.xml")), File.ReadAllText(DirectoryFile));

            Assert.Equal(0, CreateExample());
            var acl = Acl("Apollo");
            Assert.Equal(0, CreateExample(",staffRights=Modify", "-s", "true"));
            Assert.Equal(acl, Acl("Apollo"));
        }

        /// <summary>Reaches the adapter's protected rules.</summary>
        private class Adapter : NtfsStorageAdapter
        {
            public string Filter(Member member, string additionalFilter)
            {
                return BuildLdapSearchFilter(member, additionalFilter == null ? null : new MemberAdditionalInformation { AdditionalFilter = additionalFilter });
            }

            public object Value(ActiveDirectoryAttributeValueType type, string value)
            {
                return GetAttributeValue(new ActiveDirectoryAttribute("a", value, type));
            }
        }

        [Theory]
        [InlineData("Read", "Write", "Write, Read")]
        [InlineData("", "Modify", "Modify")]
        [InlineData("modify", " ", "Modify")]
        [InlineData("", "", "")]
        public void MergeRights_OrsTheParsedRights(string left, string right, string merged)
        {
            Assert.Equal(merged, new Adapter().MergeRights(left, right));
        }

        [Theory]
        [InlineData("read", "Read", false)]
        [InlineData("Write, Read", "Read,Write", false)]
        [InlineData("1179817", "ReadAndExecute, Synchronize", false)]
        [InlineData("", " ", false)]
        [InlineData("Read", "Modify", true)]
        [InlineData("", "Read", true)]
        public void DoRightsDiffer_ComparesParsedRights(string left, string right, bool differ)
        {
            Assert.Equal(differ, new Adapter().DoRightsDiffer(left, right));
        }

        [Fact]
        public void UnknownRights_AreAValidationError()
        {
            Assert.Single(new Adapter().ValidateSecurityEntry(new SecurityEntry { Rights = "Read, Wrte" }));
            Assert.Throws<ConfigurationErrorException>(() => new Adapter().DoRightsDiffer("Read", "Wrte"));
        }

        [Theory]
        [InlineData(MemberType.User, "sAMAccountName=a*b", null, "(&(objectCategory=user)(sAMAccountName=a\\2ab))")]
        [InlineData(MemberType.Group, "objectSid=S-1-5-21-1-2-3-1201", null, "(&(objectCategory=group)(objectSid=S-1-5-21-1-2-3-1201))")]
        [InlineData(MemberType.Unknown, "cn=Bob (Sales)", "department=Sales", "(&(&(|(objectCategory=group)(objectCategory=user))(cn=Bob \\28Sales\\29))(department=Sales))")]
        [InlineData(MemberType.User, "mail=x\\y", "(mail=*@example.local)", "(&(&(objectCategory=user)(mail=x\\5cy))(mail=*@example.local))")]
        public void LdapFilter_CombinesCategoryEscapedIdentifierAndAdditionalFilter(MemberType type, string identifier, string additionalFilter, string filter)
        {
            Assert.Equal(filter, new Adapter().Filter(new Member { ID = "m", Identifier = identifier, MemberType = type }, additionalFilter));
        }

        [Fact]
        public void LdapFilter_RejectsComputers()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new Adapter().Filter(new Member { ID = "m", Identifier = "cn=pc1", MemberType = MemberType.Computer }, null));
        }

        [Fact]
        public void AttributeValues_AreConvertedByType()
        {
            var adapter = new Adapter();
            Assert.Equal("x", adapter.Value(ActiveDirectoryAttributeValueType.String, "x"));
            Assert.Null(adapter.Value(ActiveDirectoryAttributeValueType.String, " "));
            Assert.Equal(42, adapter.Value(ActiveDirectoryAttributeValueType.Integer, "42"));
            Assert.Null(adapter.Value(ActiveDirectoryAttributeValueType.Integer, "4x"));
            Assert.Equal(5000000000L, adapter.Value(ActiveDirectoryAttributeValueType.LongInt, "5000000000"));
            Assert.Null(adapter.Value(ActiveDirectoryAttributeValueType.LongInt, "5e9"));
            var guid = Guid.Parse("0a1b2c3d-ffee-4d5e-80ff-c0c1c2c3c4c5").ToByteArray();
            Assert.Equal(guid, adapter.Value(ActiveDirectoryAttributeValueType.Binary, Convert.ToBase64String(guid)));
            Assert.Throws<FormatException>(() => adapter.Value(ActiveDirectoryAttributeValueType.Binary, "not base64"));
            var date = (DateTime)adapter.Value(ActiveDirectoryAttributeValueType.DateTimeUTC, "2020-01-01T02:00:00+02:00");
            Assert.Equal((new DateTime(2020, 1, 1, 0, 0, 0), DateTimeKind.Utc), (date, date.Kind));
            Assert.Null(adapter.Value(ActiveDirectoryAttributeValueType.DateTimeUTC, "yesterday"));
        }

        [Theory]
        [InlineData("alice", "sAMAccountName", null)]
        [InlineData("a/b;c/d", "sAMAccountName", "/, ;")]
        [InlineData("alice", "cn)", "cn)")]
        public void MemberNames_WithLdapSpecialCharacters_AreRejected(string identifier, string identificationType, string reported)
        {
            var errors = new Adapter().ValidateMember(new Member("m", identifier, identificationType, MemberType.User));
            Assert.Equal(reported == null ? 0 : 1, errors.Length);
            if (reported != null) Assert.Contains(reported, errors[0]);
        }
    }
}
