using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Schema;
using Autofac;
using telsaTia.Rave.Commandline;
using telsaTia.Rave.Contract.Configuration;
using telsaTia.Rave.Contract.Exception;
using telsaTia.Rave.Contract.Job;
using telsaTia.Rave.Contract.StorageAdapter;
using telsaTia.Rave.Core.Configuration;
using telsaTia.Rave.Core.Manager;
using telsaTia.Rave.Core.Strategy;
using Xunit;
using Directory = telsaTia.Rave.Contract.Configuration.Directory;

namespace Rave.Tests
{
    /// <summary>The rules the jobs rest on.</summary>
    public class RuleTests : TestBase
    {
        private class MergeCommand : BaseCreateCommand
        {
            public MergeCommand() : base(new CsvManager()) { }
            protected override void OnExecute() { }
            public void Parse(List<MergeVariable> list, string expression) => ParseCommandlineMergeVariable(list, expression, Encoding.UTF8);
        }

        [Fact]
        public void CsvRecordsHonourQuotesSeparatorsCommentsAndListHeaders()
        {
            var csv = new CsvManager();
            using (var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes("# comment\n\na;\"b;c\";\"multi\nline\"\n\"say \"\"hi\"\"\";\"x\n\ny\"\nx,y\n"))))
            {
                Assert.Equal(new[] { "a", "b;c", "multi" + Environment.NewLine + "line" }, csv.ReadNextRecord(reader));
                Assert.Equal(new[] { "say \"hi\"", "x" + Environment.NewLine + Environment.NewLine + "y" }, csv.ReadNextRecord(reader));
                csv.CsvSeparator = ",";
                Assert.Equal(new[] { "x", "y" }, csv.ReadNextRecord(reader));
                Assert.Null(csv.ReadNextRecord(reader));
            }

            var list = Assert.IsType<ListMergeVariable>(MergeVariable.Create("folders[,;]", "a,b;c"));
            Assert.Equal("folders", list.Key);
            Assert.Equal(new[] { "a", "b", "c" }, list.Values);
            Assert.Empty(((ListMergeVariable)MergeVariable.Create("folders[,]", "")).Values);
            Assert.IsNotType<ListMergeVariable>(MergeVariable.Create("plain", "a,b"));
        }

        [Fact]
        public void CommandlineMergeVariablesAreSplitUnescapedAndReplaceExistingOnes()
        {
            var list = new List<MergeVariable> { new MergeVariable("a", "old") };
            new MergeCommand().Parse(list, @"a=1,name=Doe\, John,l[;]=x;y,f=a\=b");

            Assert.Equal(4, list.Count);
            Assert.Equal("1", list[0].Value);
            Assert.Equal("a=b", list.Single(v => v.Key == "f").Value);
            Assert.Equal("Doe, John", list.Single(v => v.Key == "name").Value);
            Assert.Equal(new[] { "x", "y" }, ((ListMergeVariable)list.Single(v => v.Key == "l")).Values);
            Assert.Equal("&lt;a &amp; b&gt;", new CsvManager().XmlEscape("<a & b>", Encoding.UTF8));
        }

        [Fact]
        public void ValidatorReportsEveryBrokenRule()
        {
            var configuration = new Configuration("NtfsFileSystem", Tmp)
            {
                Members = new[]
                {
                    new Member("everyone", "S-1-1-0", "objectSid", MemberType.Group),
                    new Member("everyone", "S-1-1-0", "objectSid", MemberType.Group),
                    new Member("sys", "S-1-5-18", "objectSid", MemberType.User),
                    new Member(null, "S-1-5-19", "objectSid", MemberType.User),
                },
                Directories = new[]
                {
                    new Directory("")
                    {
                        SecurityEntries = new[]
                        {
                            new SecurityEntry(MemberType.Computer) { MemberID = "sys" },
                            new SecurityEntry(MemberType.Group) { MemberID = "ghost" },
                            new SecurityEntry(MemberType.User) { MemberID = "nobody" },
                            new SecurityEntry(MemberType.Group) { MemberID = "everyone", DontAddToAcl = true, Rights = "Read" },
                        }
                    }
                }
            };
            using (var container = BuildContainer())
            {
                var context = new ApplicatorContext(configuration) { StorageAdapter = container.Resolve<Func<string, IStorageAdapter>>()("NtfsFileSystem") };
                context.StorageAdapter.TraceSource = new TraceSource("test");

                var errors = container.Resolve<Func<string, IConfigurationValidatorStrategy>>()("NtfsFileSystem").Validate(context);

                Assert.Equal(7, errors.Length);
                Assert.Contains(errors, e => e.StartsWith("Member ID 'everyone' is not unique (2 uses"));
                Assert.Contains("1 members have no ID property", errors);
                Assert.Contains("Member 'sys' was not found.", errors);
                Assert.Contains("Member 'ghost' was not found.", errors);
                Assert.Contains("Member 'nobody' was not found.", errors);
                Assert.Contains(errors, e => e.Contains("'everyone'") && e.Contains("not added to the ACL"));
                Assert.Contains(errors, e => e.Contains("empty directoryname"));
            }
        }

        [Fact]
        public void ApplicatorSkipsExistingCreatesMissingAndChecksTheRoot()
        {
            System.IO.Directory.CreateDirectory(P("exists"));
            var configuration = new Configuration("NtfsFileSystem", Tmp)
            {
                Members = new Member[0],
                Directories = new[]
                {
                    new Directory("exists") { SecurityEntries = new SecurityEntry[0], SubDirectories = new[] { new Directory("child") { SecurityEntries = new SecurityEntry[0] } } },
                    new Directory("new") { SecurityEntries = new SecurityEntry[0] },
                }
            };
            var trace = new StringWriter();
            var job = new Job { TraceSource = new TraceSource("test", SourceLevels.All) };
            job.TraceSource.Listeners.Add(new TextWriterTraceListener(trace));

            using (var container = BuildContainer())
            {
                var manager = container.Resolve<ConfigurationManager>();
                manager.Apply(job, configuration, true);

                Assert.Contains(@"Skipping existing directory " + Tmp + @"\exists\", trace.ToString());
                Assert.Contains(@"Creating directory " + Tmp + @"\exists\child\", trace.ToString());
                Assert.Contains(@"Creating directory " + Tmp + @"\new\", trace.ToString());
                Assert.False(System.IO.Directory.Exists(P("new")));

                var missingRoot = new Configuration("NtfsFileSystem", P("missing")) { Members = new Member[0], Directories = new Directory[0] };
                manager.Apply(job, missingRoot, true);
                Assert.False(System.IO.Directory.Exists(P("missing")));
                var ex = Assert.Throws<ConfigurationErrorException>(() => manager.Apply(job, missingRoot, false));
                Assert.Contains("is missing", ex.Message);
            }
        }

        [Fact]
        public void SchemasRejectInvalidDocumentsAndKeepClassDefaults()
        {
            const string ns = "xmlns=\"http://www.telsatia.com/schemas/rave/v1\"";
            var schemas = new XmlSchemaSet();
            using (var container = BuildContainer())
                foreach (var schema in container.Resolve<IEnumerable<XmlSchema>>())
                    schemas.Add(schema);
            Func<string, Configuration> load = xml => ((Configuration)null).Load(new MemoryStream(Encoding.UTF8.GetBytes(xml)), schemas);

            // the serializer wraps the error the validation handler throws
            Assert.IsType<XmlSchemaValidationException>(Assert.Throws<InvalidOperationException>(() => load("<Configuration " + ns + "><Directories><Directory><Nme>a</Nme></Directory></Directories></Configuration>")).InnerException);
            Assert.IsType<XmlSchemaValidationException>(Assert.Throws<InvalidOperationException>(() => load("<Configuration " + ns + "><Directories /><Members><Member type=\"Robot\" /></Members></Configuration>")).InnerException);

            var configuration = load("<Configuration " + ns + " rootDirectory=\"r\"><Directories><Directory><Name>a</Name><SecurityEntries><GroupSecurityEntry><MemberID>g</MemberID></GroupSecurityEntry></SecurityEntries></Directory></Directories></Configuration>");
            Assert.True(configuration.CreateRootDirectory);
            Assert.True(configuration.Directories[0].SkipProcessingIfDirectoryExists);
            Assert.Equal(MemberType.Group, configuration.Directories[0].SecurityEntries[0].MemberType);

            var job = "<Job xmlns=\"http://www.telsatia.com/schemas/rave/v1/Job\"><LogLevel>Loud</LogLevel></Job>";
            var jobError = Assert.Throws<InvalidOperationException>(() => new JobManager().LoadJob(new MemoryStream(Encoding.UTF8.GetBytes(job)), P("job.xml")));
            Assert.StartsWith("Validation Error in Job.xml", Assert.IsType<ConfigurationErrorException>(jobError.InnerException).Message);
        }
    }
}
