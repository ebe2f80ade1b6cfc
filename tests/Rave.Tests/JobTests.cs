using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Rave.Tests
{
    /// <summary>Each job of the console program, run as a user runs it.</summary>
    public class JobTests : TestBase
    {
        [Fact]
        public void CreateMergesTemplateAndCreatesTheFolders()
        {
            // the program as built, in its own process: its .config joins it to the Windows-security stand-in off Windows,
            // whose directory.xml lies beside it
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "telsaTia.Rave.Commandline.exe"),
                "create -t \"" + P("config.xml") + "\" -n \"root=" + P("out") + ",project=P1\" -m true") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var program = Process.Start(start))
            {
                var output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                Assert.True(program.ExitCode == 0, output);
            }

            Assert.Equal(new[] { P("out"), P("out", "P1"), P("out", "P1", "Created by " + Environment.UserName) }, Directory.GetDirectories(Tmp, "*", SearchOption.AllDirectories).OrderBy(d => d));
            var merged = Assert.Single(Directory.GetFiles(Tmp, "config.*.merged.xml"));
            Assert.Contains("Created by " + Environment.UserName, File.ReadAllText(merged));
        }

        [Fact]
        public void CreateWithCsvRunsOneSimulatedJobPerLine()
        {
            // no command word: create is the default
            var (rc, output) = Run("-t", P("config.xml"), "-d", P("data.csv"), "-s", "true", "-n", "root=" + P("out"));

            Assert.Equal(0, rc);
            Assert.Contains("-0002 completed", output);
            Assert.Contains(@"Alpha\Mail\", output);
            Assert.Contains(@"Beta; Gamma\Plans\", output);
            Assert.False(Directory.Exists(P("out")));
        }

        [Fact]
        public void JobLoadsJobFileAndResolvesTemplateAgainstTemplatesRoot()
        {
            var (rc, output) = Run("job", "-j", P("job.xml"), "-t", Tmp, "-s", "true", "-n", "root=" + P("out") + ",project=Override");

            Assert.Equal(0, rc);
            Assert.Contains(@"Override\In\", output);
            Assert.Contains(@"Override\Out\", output);
        }

        [Fact]
        public void ReadAclsWritesConfigurationThatCreateReadsBack()
        {
            Directory.CreateDirectory(P("tree", "a", "b"));

            var (rc, output) = Run("readacls", "-d", P("tree"), "-r", "true", "-x", P("tree.xml"));
            Assert.Equal(0, rc);

            (rc, output) = Run("create", "-t", P("tree.xml"), "-s", "true");
            Assert.Equal(0, rc);
            Assert.Contains(@"Skipping existing directory " + Tmp + @"\tree\a\b\", output);
        }

        [Fact]
        public void ErrorsGiveTheirExitCodes()
        {
            Assert.Equal(-1, Run("create").rc);

            var (rc, output) = Run("nope");
            Assert.Equal(-2, rc);
            Assert.Contains("Unknown command 'nope'", output);

            (rc, output) = Run("create", "-s", "true");
            Assert.Equal(-3, rc);
            Assert.Contains("Usage", output);

            File.WriteAllText(P("bad.xml"), "<Configuration xmlns=\"http://www.telsatia.com/schemas/rave/v1\" targetSystem=\"NtfsFileSystem\" rootDirectory=\"" + P("out") + "\"><Directories><Directory><Name>a</Name><SecurityEntries><SecurityEntry type=\"User\"><MemberID>ghost</MemberID><Rights>Bogus</Rights></SecurityEntry></SecurityEntries></Directory></Directories><Members /></Configuration>");
            (rc, output) = Run("create", "-t", P("bad.xml"));
            Assert.Equal(-4, rc);
            Assert.Contains("Member 'ghost' was not found.", output);
            Assert.Contains("Invalid file system rights 'Bogus'.", output);
        }
    }
}
