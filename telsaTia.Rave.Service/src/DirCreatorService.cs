/*
 * Runs a Windows service that watches a hot folder for job files, loads each one through the job
 * manager, applies it through a configuration manager resolved in a per-job Autofac scope, and
 * then moves the job file and its sibling files to a processed or error folder. StartService reads
 * settings, sets up the watchers, performance counters and a retry timer, and then scans for files
 * that are already present. Watcher events, the timer and that scan all feed ProcessJobAsync,
 * which runs ProcessJob on a task. A lock-guarded table of paths in flight stops the same file
 * being processed twice at once. Changes to the configuration file reload the settings and reapply
 * them while the service runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using telsaTia.Rave.Contract.Job;

namespace telsaTia.Rave.Service
{
    /// <summary>
    /// The Autofac container in Program constructs this class and supplies the job manager.
    /// InitializeComponent wires the watcher events before any settings are applied.
    /// </summary>
    public class DirCreatorService : ServiceBase
    {
        private readonly Core.Manager.JobManager _jobManager;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Default filter and events are set in InitializeComponent. Path, filter and subdirectory
        /// flag are overwritten from settings in InitializeHotfolder on every configuration apply.
        /// </summary>
        private FileSystemWatcher jobHotfolderWatcher;
        private EventLog eventLog;
        /// <summary>
        /// Watches only the application's configuration file. StartService sets its directory and
        /// file name, and its Changed event triggers OnConfigChanged.
        /// </summary>
        private FileSystemWatcher configWatcher;

        /// <summary>
        /// Service-wide trace output. TraceEvent writes here and also to the event log for
        /// Information and higher. Program adds a console listener in console mode.
        /// </summary>
        internal readonly TraceSource TraceSource = new TraceSource("DirCreator");
        /// <summary>
        /// Calls OnRetry periodically to rescan the hot folder, so files that were locked or
        /// skipped earlier get another try. It is disposed and recreated on every
        /// ApplyConfiguration and disposed in StopService.
        /// </summary>
        private Timer _retryTimer;

        /// <summary>
        /// Paths of job files currently in progress, each stored with the path as both key and
        /// value. Tasks for different files run concurrently, so every access goes through
        /// _currentFilesLock.
        /// </summary>
        private readonly Hashtable _currentFiles = new Hashtable(10);
        private readonly object _currentFilesLock = new object();

        /// <summary>
        /// Written by ProcessJob: start, end and error counts, plus a running gauge that is raised
        /// at the start of each job and lowered in its finally block.
        /// </summary>
        private PerformanceCounter _jobStartPerfCounter;
        private PerformanceCounter _jobEndPerfCounter;
        private PerformanceCounter _jobErrorPerfCounter;
        private PerformanceCounter _jobsRunningPerfCounter;
        /// <summary>
        /// Defaults parsed from the MergeVariables setting. InjectMergeVariables adds them to each
        /// job that doesn't define the same key itself. This stays null until the first
        /// ApplyConfiguration.
        /// </summary>
        private MergeVariable[] _globalMergeVariables;

        public DirCreatorService(Core.Manager.JobManager jobManager)
        {
            _jobManager = jobManager;
            InitializeComponent();
        }

        /// <summary>
        /// Called from InitializeHotfolder, so every configuration apply builds new counter objects
        /// with RawValue reset to 0. Each counter is writable and lives as long as the process.
        /// </summary>
        private void CreateCounters(DirectoryInfo dir)
        {
            // Under Mono a category exists only in the process that created it: create it here so the counters can be written.
            if (!PerformanceCounterCategory.Exists(ProjectInstaller.CategoryName))
                PerformanceCounterCategory.Create(ProjectInstaller.CategoryName, Properties.Resources.ServiceDescription, PerformanceCounterCategoryType.MultiInstance, new CounterCreationDataCollection(ProjectInstaller.CreateCounterData()));

            _jobStartPerfCounter = new PerformanceCounter();
            _jobEndPerfCounter = new PerformanceCounter();
            _jobErrorPerfCounter = new PerformanceCounter();
            _jobsRunningPerfCounter = new PerformanceCounter();

            _jobStartPerfCounter.BeginInit();
            _jobEndPerfCounter.BeginInit();
            _jobErrorPerfCounter.BeginInit();
            _jobsRunningPerfCounter.BeginInit();

            _jobStartPerfCounter.CounterName = "JobStart";
            _jobEndPerfCounter.CounterName = "JobEnd";
            _jobErrorPerfCounter.CounterName = "Error";
            _jobsRunningPerfCounter.CounterName = "JobsRunning";

            PerformanceCounter[] counters = new[]
                                 {
                                     _jobEndPerfCounter,
                                     _jobStartPerfCounter,
                                     _jobErrorPerfCounter,
                                     _jobsRunningPerfCounter
                                 };

            foreach (PerformanceCounter counter in counters)
            {
                counter.ReadOnly = false;
                counter.InstanceLifetime = PerformanceCounterInstanceLifetime.Process;
                // A non-blank ServiceNameSuffix becomes the instance name. Otherwise the full hot
                // folder path is used, so services watching different folders report under
                // separate instances.
                counter.InstanceName = !String.IsNullOrWhiteSpace(Properties.Settings.Default.ServiceNameSuffix) ? Properties.Settings.Default.ServiceNameSuffix : dir.FullName;
                counter.CategoryName = "DirCreator";
                counter.RawValue = 0L;
                counter.EndInit();
            }
        }

        /// <summary>
        /// Pause and Continue map to the same stop and start as Stop and Start, so continuing
        /// reapplies the configuration and rescans the folder.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            StartService();
        }

        protected override void OnStop()
        {
            StopService();
        }

        protected override void OnContinue()
        {
            StartService();
        }

        protected override void OnPause()
        {
            StopService();
        }

        /// <summary>
        /// Public so console mode in Program can call it directly. ApplyConfiguration runs first
        /// because it sets the hot folder path, filter and counters that the watcher, the scan and
        /// ProcessJob all use.
        /// </summary>
        public void StartService()
        {
            var versionInfo = FileVersionInfo.GetVersionInfo(typeof(Program).Assembly.Location);
            var coreVersion = FileVersionInfo.GetVersionInfo(typeof(telsaTia.Rave.Core.IocModule).Assembly.Location);
            TraceEvent(WellKnownEventIds.AppStartup, Properties.Resources.AppStartup, versionInfo.ProductName, coreVersion.ProductVersion);

            ApplyConfiguration();

            jobHotfolderWatcher.EnableRaisingEvents = true;

            // Points the config watcher at the running AppDomain's configuration file. If that
            // file has no directory, it uses the current directory, which Program sets to the
            // executable's folder.
            var configFile = new FileInfo(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            configWatcher.Path = configFile.Directory != null
                                     ? configFile.Directory.FullName
                                     : Environment.CurrentDirectory;
            configWatcher.Filter = configFile.Name;
            configWatcher.EnableRaisingEvents = true;


            TraceEvent(WellKnownEventIds.BeginWatchingDirectory, Properties.Resources.BeginWatchingDirectory, jobHotfolderWatcher.Path, jobHotfolderWatcher.IncludeSubdirectories, jobHotfolderWatcher.Filter);


            // Files dropped while the service was stopped raise no watcher events, so a background
            // scan picks them up. It runs on a task so that starting doesn't wait for it.
            var initTask = new Task(ProcessExistingFiles);
            initTask.Start();
        }

        /// <summary>
        /// Only stops new work: it disposes the timer and disables both watchers. Jobs already
        /// running on tasks continue to completion.
        /// </summary>
        private void StopService()
        {
            if (_retryTimer != null)
            {
                _retryTimer.Dispose();
            }
            _retryTimer = null;

            jobHotfolderWatcher.EnableRaisingEvents = false;

            configWatcher.EnableRaisingEvents = false;

            TraceEvent(WellKnownEventIds.EndWatchingDirectory, Properties.Resources.EndWatchingDirectory, jobHotfolderWatcher.Path);
        }

        /// <summary>
        /// Runs at start and on every configuration change. Exceptions from directory creation or
        /// merge-variable parsing propagate to the caller, and OnConfigChanged catches them.
        /// </summary>
        private void ApplyConfiguration()
        {
            if (!String.IsNullOrWhiteSpace(Properties.Settings.Default.TemplatesRoot))
            {
                EnsureDirectoryExists(Properties.Settings.Default.TemplatesRoot);
            }

            InitializeHotfolder(Properties.Settings.Default.Hotfolder);

            if (_retryTimer != null)
            {
                _retryTimer.Dispose();
            }
            // The first tick comes after 500 ms and the period is given in milliseconds. For
            // example, RetryIntervalSec 30 gives 30000 ms. A setting of 0 gives period 0, so the
            // timer fires only once.
            _retryTimer = new Timer(OnRetry, null, 500, Properties.Settings.Default.RetryIntervalSec * 1000);

            // Parsed last, so if parsing throws, the hot folder and timer are already updated
            // while the previous merge defaults stay in effect.
            _globalMergeVariables = ParseMergeVariables(Properties.Settings.Default.MergeVariables);
        }

        /// <summary>
        /// Each entry has the form key=value. Empty entries and those starting with '#' are
        /// skipped, and anything that doesn't match throws ConfigurationErrorException. The key
        /// runs up to the first '=', and the value is the rest, untrimmed. For example, "a = b=c"
        /// gives key "a " and value " b=c".
        /// </summary>
        protected internal MergeVariable[] ParseMergeVariables(IList mergeVariables)
        {
            var variables = new List<MergeVariable>(mergeVariables.Count);

            foreach (string setting1 in mergeVariables)
            {
                if (String.IsNullOrEmpty(setting1) || setting1.StartsWith("#"))
                {
                    // skip commented variables
                    continue;
                }

                var match = MergeVariable.Match(setting1);
                if (!match.Success)
                {
                    // parsing error
                    throw new Contract.Exception.ConfigurationErrorException(Properties.Resources.InvalidMergeVariable, setting1);
                }

                var key = match.Groups["key"].Value;
                var value = match.Groups["value"].Value;
                variables.Add(new MergeVariable(key, value));
            }

            return variables.ToArray();
        }

        /// <summary>
        /// Lists the files matching the watcher filter, recursively when IncludeSubdirectories is
        /// set, skips hidden ones and queues each. Files already in flight are filtered later by
        /// ProcessJob, so overlapping scans from the timer are tolerated.
        /// </summary>
        private void ProcessExistingFiles()
        {
            var dir = new DirectoryInfo(jobHotfolderWatcher.Path);

            var searchOption = jobHotfolderWatcher.IncludeSubdirectories == false
                                   ? SearchOption.TopDirectoryOnly
                                   : SearchOption.AllDirectories;

            var fileQuery = dir.GetFiles(jobHotfolderWatcher.Filter, searchOption)
                .Where(f => (f.Attributes & FileAttributes.Hidden) == 0);

            foreach (var fileInfo in fileQuery)
            {
                ProcessJobAsync(fileInfo.FullName);
            }
        }

        /// <summary>
        /// Order matters: the folder must exist before the counters take its full path as their
        /// instance name and before the watcher is pointed at it.
        /// </summary>
        private void InitializeHotfolder(string folder)
        {
            var dir = EnsureDirectoryExists(folder);

            CreateCounters(dir);

            jobHotfolderWatcher.Path = dir.FullName;
            jobHotfolderWatcher.IncludeSubdirectories = Properties.Settings.Default.IncludeSubdirectories;
            jobHotfolderWatcher.Filter = Properties.Settings.Default.Filter;
        }

        /// <summary>
        /// Environment variables in the setting are expanded before use. A missing directory is
        /// created along with any missing parents.
        /// </summary>
        private static DirectoryInfo EnsureDirectoryExists(string folder)
        {
            var dir = new DirectoryInfo(Environment.ExpandEnvironmentVariables(folder));
            if (!dir.Exists)
            {
                dir.Create();
            }

            return dir;
        }

        /// <summary>
        /// The optional delay runs on the watcher's event thread before the job is queued, so later
        /// events wait behind it.
        /// </summary>
        private void OnJobFileCreated(object sender, FileSystemEventArgs e)
        {
            HoldForDeleyIfSet();
            ProcessJobAsync(e.FullPath);
        }

        /// <summary>
        /// Renamed files are handled exactly like created ones, and the new path is the one
        /// processed.
        /// </summary>
        private void OnJobFileRenamed(object sender, RenamedEventArgs e)
        {
            HoldForDeleyIfSet();
            ProcessJobAsync(e.FullPath);
        }

        /// <summary>
        /// A value of zero or less disables the pause.
        /// </summary>
        private static void HoldForDeleyIfSet()
        {
            if (Properties.Settings.Default.ProcessingDelayMs > 0)
            {
                Thread.Sleep(Properties.Settings.Default.ProcessingDelayMs);
            }
        }

        /// <summary>
        /// Returns at once. Each file gets its own task, and the path is passed as task state.
        /// </summary>
        public void ProcessJobAsync(string fileName)
        {
            var thread = new Task(state => ProcessJob((string)state), fileName);
            thread.Start();
        }

        /// <summary>
        /// Called from ProcessJob's finally block, so a later event or retry scan can process the
        /// same path again whatever the outcome.
        /// </summary>
        private void FinishedProcessingFile(object fullPath)
        {
            lock (_currentFilesLock)
            {
                if (_currentFiles.Contains(fullPath))
                {
                    _currentFiles.Remove(fullPath);
                }
            }
        }

        /// <summary>
        /// The check and the insert happen under one lock, so when two tasks race on the same path
        /// exactly one gets false and owns it. Keys are compared as strings, so two spellings of
        /// the same path count as different files.
        /// </summary>
        private bool IsFileAlreadyBeingProcessed(object fullPath)
        {
            lock (_currentFilesLock)
            {
                if (_currentFiles.Contains(fullPath))
                {
                    return true;
                }

                _currentFiles.Add(fullPath, fullPath);
            }

            return false;
        }

        /// <summary>
        /// The inline flags make matching case-insensitive and capture only the named groups. The
        /// key must contain at least one character other than '='.
        /// </summary>
        private static readonly Regex MergeVariable = new Regex("(?in)(?<key>[^=]+)=(?<value>.*)$",
                                                               RegexOptions.Compiled);

        /// <summary>
        /// Skips names starting with '~', hidden files and paths already in flight. When LoadJob
        /// returns null the file is left in place for the next retry, although the finally block
        /// still counts the job and clears it from the in-flight set. A successful job is moved to
        /// ProcessedFolder, and any exception, including one raised during cleanup, sends it down
        /// the failure path to ErrorFolder.
        /// </summary>
        public void ProcessJob(string jobFile)
        {
            #region quick check

            if (Path.GetFileName(jobFile).StartsWith("~") || ((new FileInfo(jobFile).Attributes & FileAttributes.Hidden) != 0))
            {
                return;
            }

            if (IsFileAlreadyBeingProcessed(jobFile))
            {
                return;
            }

            #endregion

            // Declared outside the try so the catch and finally blocks can tell whether a job
            // object was ever created.
            Contract.Job.Job job = null;

            try
            {
                _jobStartPerfCounter.Increment();
                _jobsRunningPerfCounter.Increment();
                TraceEvent(WellKnownEventIds.ProcessingJob, Properties.Resources.ProcessingJob, jobFile);

                Stream stream = null;
                try
                {
                    // The exclusive stream stays open through ExecuteJob, so other processes can't
                    // open the job file while it runs. It is released before the files are moved.
                    job = LoadJob(jobFile, out stream);
                    if (job == null)
                    {
                        return;
                    }

                    ExecuteJob(job);
                }
                finally
                {
                    // Unlock the job file
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }

                // Closing the job's own trace source releases its log file before MoveAllFiles
                // tries to move it.
                job.TraceSource.Close();



                // In Release Mode a .NET program only flushes and (most importantly) closes the Trace sources at AppExit!
                // (erst in Debug Mode passiert das direkt)
                // Können aber sein, dass wir das Job-File hier schon moven wollen. 
                // Um einen Fehler zu vermeiden (The process cannot access the file [log file] because it is being used by another process),
                // pausieren wir kurz, bevor wir das File moven.

                Thread.Sleep(50);

                CleanupSuccessfulJob(job);
            }
            catch (Exception ex)
            {
                // A non-IO exception during loading leaves no job, so a minimal one is built from
                // the path with Error-level logging. This lets the failure still be written and
                // the files moved.
                if (job == null)
                {
                    job = new Contract.Job.Job { JobSource = jobFile, LogLevel =  SourceLevels.Error };
                    _jobManager.InitializeLogging(job);
                }

                _jobErrorPerfCounter.Increment();

                TraceEvent(WellKnownEventIds.JobError, Properties.Resources.JobError, jobFile, ex.Message);

                CleanupAndLogFailedJob(job, ex);
            }
            finally
            {
                _jobEndPerfCounter.Increment();
                _jobsRunningPerfCounter.Decrement();
                // "[null]" appears only when LoadJob returned null, because the catch block always
                // supplies a job.
                TraceEvent(WellKnownEventIds.JobCompleted, Properties.Resources.JobCompleted, jobFile, job !=null ? job.JobId : "[null]");
                FinishedProcessingFile(jobFile);
            }
        }

        /// <summary>
        /// An IOException means the file is locked or gone: it is traced, the stream is dropped and
        /// null is returned so the file is retried later. Any other exception from the job manager
        /// propagates with the stream still assigned, and ProcessJob's finally block disposes it.
        /// </summary>
        private Contract.Job.Job LoadJob(string jobFile, out Stream stream)
        {
            stream = null;
            try
            {
                // Job-File locken, so dass andere Prozesse es nicht nochmal verarbeiten
                // Im Service ist daher FileShare.None gesetzt
                stream = File.Open(jobFile, FileMode.Open, FileAccess.Read, FileShare.None);

                var job = _jobManager.LoadJob(stream, jobFile);

                // MoveAllFiles and the per-job lifetime scope tag both rely on JobSource being the
                // path seen by this service.
                job.JobSource = jobFile;
                AdjustTemplatePath(job);
                InjectMergeVariables(job);
                return job;
            }
            catch (IOException ex)
            {
                TraceEvent(WellKnownEventIds.JobLockedOrMoved, Properties.Resources.JobLockedOrMoved,
                           jobFile, Properties.Settings.Default.RetryIntervalSec, ex.Message);
                if (stream != null)
                {
                    stream.Dispose();
                }
                stream = null;
                return null;
            }
        }

        /// <summary>
        /// The job's own variables win. A global default is added only when no job variable has the
        /// same key, ignoring case. For example, job "customer=X" with globals "Customer=Y" and
        /// "Site=Z" yields customer=X and Site=Z.
        /// </summary>
        private void InjectMergeVariables(Contract.Job.Job job)
        {
            if (_globalMergeVariables == null)
            {
                return;
            }

            var mergeVariables = new List<MergeVariable>(job.MergeVariables ?? new MergeVariable[0]);

            // constant defaults that are always included
            foreach (var mv in _globalMergeVariables)
            {
                if (!mergeVariables.Any(m => m.Key.Equals(mv.Key, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // only use defaults if not explicitly defined in the job file
                    mergeVariables.Add(mv);
                }
            }

            job.MergeVariables = mergeVariables.ToArray();
        }

        /// <summary>
        /// Environment variables in the template are always expanded. A relative result is then
        /// resolved against a non-blank TemplatesRoot, so root "D:\T" with template "a\b.xml"
        /// becomes "D:\T\a\b.xml", while a rooted template stays as it is.
        /// </summary>
        private void AdjustTemplatePath(Contract.Job.Job job)
        {
            // expand environment variables if any are specified in the job
            job.Template = Environment.ExpandEnvironmentVariables(job.Template);

            if (String.IsNullOrWhiteSpace(Properties.Settings.Default.TemplatesRoot))
            {
                return;
            }

            if (Path.IsPathRooted(job.Template))
            {
                return;
            }

            job.Template = new FileInfo(Path.Combine(Properties.Settings.Default.TemplatesRoot, job.Template)).FullName;
        }

        /// <summary>
        /// The configuration manager is resolved inside the job's scope, and disposing the scope
        /// releases everything resolved for this job.
        /// </summary>
        private void ExecuteJob(Contract.Job.Job job)
        {
            // Capture the unique tag for when each nested Container is created
            // so the nested scope can be matched later when resolving in the nested scope
            using (var scope = Program.Container.BeginLifetimeScope(job.JobSource))
            {
                var manager = scope.Resolve<Core.Manager.ConfigurationManager>();
                var config = manager.LoadAndParse(job);
                manager.Apply(job, config, false);
            }
        }

        /// <summary>
        /// Retries the move once after 500 ms. A second IOException propagates to ProcessJob, which
        /// then treats the job as failed.
        /// </summary>
        private void CleanupSuccessfulJob(Contract.Job.Job job)
        {
            try
            {
                MoveAllFiles(job, Properties.Settings.Default.ProcessedFolder);
            }
            catch (IOException)
            {
                // try again after a short pause
                Thread.Sleep(500);

                // may be locked
                MoveAllFiles(job, Properties.Settings.Default.ProcessedFolder);
            }
        }

        /// <summary>
        /// Records the exception type and full text at Critical level in the job's own log. It
        /// flushes and closes that log so the file can be moved, then moves everything to
        /// ErrorFolder. An exception from the move escapes ProcessJob's catch block, and its
        /// finally block still runs.
        /// </summary>
        private void CleanupAndLogFailedJob(Contract.Job.Job job, Exception ex)
        {
            job.TraceSource.TraceEvent(TraceEventType.Critical, WellKnownEventIds.JobFailed, Properties.Resources.JobFailed,
                                       ex.GetType().Name, ex.ToString());
            job.TraceSource.Flush();
            job.TraceSource.Close();

            MoveAllFiles(job, Properties.Settings.Default.ErrorFolder);
        }

        /// <summary>
        /// The job file gets ProcessedExtension in the target folder, then job.AddJobIdToFilename
        /// adjusts the name. For example, "hot\order.xml" with extension "done" first becomes
        /// "target\order.done". Source-folder files named after the adjusted base plus any
        /// extension then follow, keeping their names. File.Move throws if a target already exists.
        /// </summary>
        private void MoveAllFiles(Contract.Job.Job job, string targetFolder)
        {
            var processed = EnsureDirectoryExists(targetFolder);

            var jobFilename = Path.ChangeExtension(Path.GetFileName(job.JobSource), Properties.Settings.Default.ProcessedExtension);
            jobFilename = Path.Combine(processed.FullName, jobFilename);
            jobFilename = job.AddJobIdToFilename(jobFilename);

            if (File.Exists(job.JobSource))
            {
                File.Move(job.JobSource, jobFilename);
            }

            var oldSourceFileNameWithoutExtension = Path.GetFileNameWithoutExtension(jobFilename);

            var dir = new DirectoryInfo(Path.GetDirectoryName(job.JobSource));

            FileInfo[] sourceFiles = dir.GetFiles(oldSourceFileNameWithoutExtension + ".*");
            foreach (FileInfo fileInfo in sourceFiles)
            {
                File.Move(fileInfo.FullName, Path.Combine(processed.FullName, fileInfo.Name));
            }
        }

        /// <summary>
        /// Severity comes from the ID range: 4000 and up is Critical, 3000–3999 Error, 2000–2999
        /// Warning, 1000–1999 Information, and anything lower is Verbose. For example, an ID of
        /// 3005 is traced as Error.
        /// </summary>
        protected virtual void TraceEvent(int eventId, string message, params object[] args)
        {
            TraceEventType type = TraceEventType.Verbose;

            if (eventId >= 4000)
            {
                type = TraceEventType.Critical;
            }
            else if (eventId >= 3000)
            {
                type = TraceEventType.Error;
            }
            else if (eventId >= 2000)
            {
                type = TraceEventType.Warning;
            }
            else if (eventId >= 1000)
            {
                type = TraceEventType.Information;
            }


            TraceEvent(type, eventId, message, args);
        }

        /// <summary>
        /// A null args array formats as no arguments. Verbose events go only to the trace source.
        /// Critical and Error both become Error entries in the Application event log.
        /// </summary>
        protected virtual void TraceEvent(TraceEventType eventType, int eventId, string message, object[] args)
        {
            var message1 = string.Format(message, args ?? (new object[] {}));
            TraceSource.TraceEvent(eventType, eventId, message1);

            // Zusätzlich noch im EventLog loggen, mitunter wichtig bei Installation.

            // Event-Cats festlegen
            var eventLogEntryType = GetEventLogEntryType(eventType);

            if (eventLogEntryType != null)
            {
                eventLog.WriteEntry(message1, eventLogEntryType.Value, eventId);
            }
        }

        private EventLogEntryType? GetEventLogEntryType(TraceEventType eventType)
        {
            switch (eventType)
            {
                case TraceEventType.Critical:
                case TraceEventType.Error:
                    return EventLogEntryType.Error;

                case TraceEventType.Warning:
                    return EventLogEntryType.Warning;

                case TraceEventType.Information:
                    return EventLogEntryType.Information;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs on a timer thread and only queues another folder scan. A file queued twice is
        /// skipped while the first task still holds it.
        /// </summary>
        private void OnRetry(object state)
        {
            var initTask = new Task(ProcessExistingFiles);
            initTask.Start();
        }

        /// <summary>
        /// Settings are reloaded before they are reapplied. If the new configuration fails, it logs
        /// the error and the full exception, stops watching, and rethrows on the watcher's event
        /// thread.
        /// </summary>
        private void OnConfigChanged(object sender, FileSystemEventArgs e)
        {
            TraceEvent(WellKnownEventIds.ConfigurationChanged, Properties.Resources.ConfigurationFileChanged, e.FullPath);
            Properties.Settings.Default.Reload();

            try
            {
                ApplyConfiguration();
            }
            catch (Exception ex)
            {
                TraceSource.TraceEvent(TraceEventType.Critical, WellKnownEventIds.ConfigurationChanged, Properties.Resources.ConfigurationError, ex.Message);
                TraceSource.TraceEvent(TraceEventType.Verbose, WellKnownEventIds.ConfigurationChanged, "{0}", ex);
                StopService();
                throw;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            jobHotfolderWatcher = new FileSystemWatcher();
            eventLog = new EventLog();
            configWatcher = new FileSystemWatcher();
            ((System.ComponentModel.ISupportInitialize)(jobHotfolderWatcher)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(eventLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(configWatcher)).BeginInit();
            //
            // jobHotfolderWatcher
            //
            jobHotfolderWatcher.EnableRaisingEvents = true;
            jobHotfolderWatcher.Filter = "*.xml";
            jobHotfolderWatcher.Created += new FileSystemEventHandler(OnJobFileCreated);

            // auch für Rename, da Schreiben eines Jobs aus rave-app z.Bsp genau so geschieht
            jobHotfolderWatcher.Renamed += OnJobFileRenamed;
            //
            // eventLog
            //
            eventLog.Log = "Application";
            eventLog.Source = "DirCreator";
            //
            // configWatcher
            //
            configWatcher.EnableRaisingEvents = true;
            configWatcher.Filter = "*.config";
            configWatcher.Changed += new FileSystemEventHandler(OnConfigChanged);
            //
            // DirCreatorService
            //
            CanPauseAndContinue = true;
            ServiceName = "DirCreatorService";
            ((System.ComponentModel.ISupportInitialize)(jobHotfolderWatcher)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(eventLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(configWatcher)).EndInit();
        }

        #endregion
    }
}
