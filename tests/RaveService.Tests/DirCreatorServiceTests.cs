using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using Autofac;
using telsaTia.Rave.Contract.Exception;
using telsaTia.Rave.Service;
using telsaTia.Rave.Service.Properties;
using Xunit;

namespace RaveService.Tests
{
    // The service as Program wires it (Program.Container), on a temporary hotfolder.
    public class DirCreatorServiceTests : IDisposable
    {
        // Only the root folder: creating sub-folders reaches Windows folder security, which Mono lacks.
        private const string Template = "<Configuration xmlns=\"http://www.telsatia.com/schemas/rave/v1\" targetSystem=\"NtfsFileSystem\" rootDirectory=\"$Root/$Project\"><Directories /><Members /></Configuration>";

        private readonly string _root = Path.Combine(Path.GetTempPath(), "raveservice-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter _trace = new StringWriter();
        private readonly DirCreatorService _service;

        public DirCreatorServiceTests()
        {
            SetSettings(null, null);
            Settings.Default.SettingsLoaded += SetSettings;
            Directory.CreateDirectory(Path.Combine(_root, "TemplatesRoot"));
            Directory.CreateDirectory(Path.Combine(_root, "Hotfolder"));
            File.WriteAllText(Path.Combine(_root, "TemplatesRoot", "project.xml"), Template);
            File.WriteAllText(Path.Combine(_root, "TemplatesRoot", "invalid.xml"), Template.Replace("<Directories />", "<Directories><Directory><Nome>x</Nome></Directory></Directories>"));
            _service = Program.Container.Resolve<DirCreatorService>();
            _service.TraceSource.Listeners.Add(new TextWriterTraceListener(_trace));
            _service.TraceSource.Switch.Level = SourceLevels.All;
        }

        // also after the service reloads its settings, which would otherwise come from the .config again
        private void SetSettings(object sender, SettingsLoadedEventArgs e)
        {
            foreach (var s in new[] { "Hotfolder", "ProcessedFolder", "ErrorFolder", "TemplatesRoot" })
            {
                Settings.Default[s] = Path.Combine(_root, s);
            }
            Settings.Default["RetryIntervalSec"] = 1;
            Settings.Default["ProcessingDelayMs"] = 200;
            Settings.Default["MergeVariables"] = new StringCollection { "# defaults", "Root=" + Path.Combine(_root, "Out"), "Project=Global" };
        }

        public void Dispose()
        {
            Settings.Default.SettingsLoaded -= SetSettings;
            _service.Stop();
            Directory.Delete(_root, true);
        }

        private string WriteJob(string name, string template, string project = null)
        {
            var path = Path.Combine(_root, "Hotfolder", name);
            // written beside the filter and moved in, so the service never opens a half-written job (its FileShare.None open would refuse the writer)
            File.WriteAllText(path + ".tmp", "<Job xmlns=\"http://www.telsatia.com/schemas/rave/v1/Job\"><Template>" + template + "</Template><LogLevel>Error</LogLevel>"
                + (project == null ? "" : "<MergeVariables><Setting key=\"Project\" value=\"" + project + "\" /></MergeVariables>") + "</Job>");
            File.Move(path + ".tmp", path);
            return path;
        }

        private string[] WaitForFiles(string folder, string pattern)
        {
            folder = Path.Combine(_root, folder);
            for (var i = 0; i < 150 && !(Directory.Exists(folder) && Directory.GetFiles(folder, pattern).Any()); i++)
            {
                Thread.Sleep(100);
            }
            return Directory.Exists(folder) ? Directory.GetFiles(folder, pattern) : new string[0];
        }

        [Fact]
        public void StartProcessesJobPresentAtStartAndStopEndsWatching()
        {
            WriteJob("atstart.xml", "project.xml", "P1");

            _service.StartService();

            Assert.Single(WaitForFiles("ProcessedFolder", "atstart.*.done"));
            Assert.True(Directory.Exists(Path.Combine(_root, "Out", "P1")));
            _service.Stop();
            Assert.Contains("Stopped watching directory", _trace.ToString());
        }

        [Fact]
        public void DroppedJobWithoutMergeVariablesGetsTheGlobalOnes()
        {
            _service.StartService();
            WriteJob("dropped.xml", "project.xml");

            Assert.Single(WaitForFiles("ProcessedFolder", "dropped.*.done"));
            Assert.True(Directory.Exists(Path.Combine(_root, "Out", "Global")));
        }

        [Fact]
        public void InvalidTemplateMovesJobToErrorFolderAndLogsTheReason()
        {
            _service.StartService();
            WriteJob("bad.xml", "invalid.xml");

            Assert.Single(WaitForFiles("ErrorFolder", "bad.*.done"));
            Assert.Contains("Job " + Path.Combine(_root, "Hotfolder", "bad.xml") + " failed: ", _trace.ToString());
            Assert.Contains("'Nome'", File.ReadAllText(WaitForFiles("ErrorFolder", "bad.*.log").Single()));
        }

        [Fact]
        public void TildeAndHiddenFilesAreSkipped()
        {
            var skipped = new[] { WriteJob("~draft.xml", "project.xml"), WriteJob(".hidden.xml", "project.xml") };
            File.SetAttributes(skipped[1], FileAttributes.Hidden);
            WriteJob("real.xml", "project.xml");

            _service.StartService();

            Assert.Single(WaitForFiles("ProcessedFolder", "real.*.done"));
            Assert.All(skipped, f => Assert.True(File.Exists(f)));
        }

        [Fact]
        public void LockedJobIsRetriedByTheTimer()
        {
            var job = WriteJob("locked.xml", "project.xml");
            using (File.Open(job, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                _service.StartService();
                Thread.Sleep(1500);
                Assert.Contains("is locked or was moved", _trace.ToString());
                Assert.True(File.Exists(job));
            }

            Assert.Single(WaitForFiles("ProcessedFolder", "locked.*.done"));
        }

        [Fact]
        public void JobDroppedWhilePausedAfterASettingsReloadIsNotProcessed()
        {
            const BindingFlags nonPublic = BindingFlags.Instance | BindingFlags.NonPublic;
            _service.StartService();
            // what the service's watch on its .config calls when a change is saved
            typeof(DirCreatorService).GetMethod("OnConfigChanged", nonPublic).Invoke(_service, new object[] { null, new FileSystemEventArgs(WatcherChangeTypes.Changed, _root, "service.config") });
            typeof(DirCreatorService).GetMethod("OnPause", nonPublic).Invoke(_service, null);

            var job = WriteJob("paused.xml", "project.xml");
            Thread.Sleep(2500);
            Assert.True(File.Exists(job));
        }

        [Fact]
        public void MergeVariableSettingsSkipCommentsAndRejectABadLine()
        {
            var variables = _service.ParseMergeVariables(new[] { "# comment", "", "Customer=a=b" });

            Assert.Equal("Customer", variables.Single().Key);
            Assert.Equal("a=b", variables.Single().Value);
            var ex = Assert.Throws<ConfigurationErrorException>(() => _service.ParseMergeVariables(new[] { "Customer=x", "no equal sign" }));
            Assert.Contains("no equal sign", ex.Message);
        }

        [Fact]
        public void InstallerHasServiceEventSourceAndTheCountersTheServiceOpens()
        {
            var installers = new ProjectInstaller().Installers.Cast<Installer>().ToList();

            var service = installers.OfType<ServiceInstaller>().Single();
            Assert.Equal("DirCreatorService", service.ServiceName);
            Assert.Equal(Resources.ServiceDescription, service.Description);
            Assert.Single(installers.OfType<ServiceProcessInstaller>());
            Assert.Equal("DirCreator", installers.OfType<EventLogInstaller>().Single().Source);
            var counters = installers.OfType<PerformanceCounterInstaller>().Single();
            Assert.Equal("DirCreator", counters.CategoryName);
            Assert.Equal(new[] { "JobStart", "JobEnd", "Error", "JobsRunning" }, counters.Counters.Cast<CounterCreationData>().Select(c => c.CounterName));
        }
    }
}
