/*
 * Runs a configuration template once, or once per CSV record. OnExecute builds a single Job from
 * the template file. Without a CSV file that job is processed once. With one, ProcessMultiple
 * reads the header, turns each later record into merge variables named by the header columns, and
 * processes the same Job object again with a renumbered JobId. Process re-creates the job's log,
 * adds the command-line variables on top, then loads, parses and applies the configuration through
 * ConfigurationManager. _curLine is shared state that numbers the CSV lines for both the job id
 * suffix and the progress messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using CommandLineParser.Arguments;
using telsaTia.Rave.Commandline.Properties;
using telsaTia.Rave.Contract.Configuration;
using telsaTia.Rave.Contract.Job;
using telsaTia.Rave.Core.Configuration;
using telsaTia.Rave.Core.Manager;

namespace telsaTia.Rave.Commandline
{
    public class CreateCommand : BaseCreateCommand
    {
		private int _curLine;
        private readonly JobManager _jobManager;

        [FileArgument(
            'd', "data", Optional = true,
            Description = "The CSV file with the parameters (1st line containing the fieldnames)",
            Example = "-d input.csv")]
        public FileInfo CsvFile;

        [ValueArgument(typeof(string),
            'e', "encoding", Optional = true, DefaultValue = "Windows-1252",
            Description = "The encoding of the CSV file (default = Windows-1252)",
            Example = "-e utf-8")]
        public string CsvEncoding = "Windows-1252";

        [ValueArgument(typeof(string),
            'p', "separator", Optional = true, DefaultValue = ";",
            Description = "The separator within the CSV file (;)",
            Example = "-p ,")]
        public string CsvSeparator = ";";

        [FileArgument(
            't', "template", Optional = false,
            Description = "The configuration XML (will be validated against the supported XSD)",
            Example = "-t configuration.xml")]
        public FileInfo ConfigurationFile;

        [ValueArgument(typeof(bool),
            'm', "mergeoutput", Optional = true,
            Description = "Wether to save the merged configuration. A sequence and the .xml extension is added automatically")]
        public bool SaveMergedOutput;

        [ValueArgument(typeof(bool),
            's', "simulate", Optional = true,
            Description = "Wether to not really do anything, just log what would be done")]
        public bool Simulate;

        private readonly ConfigurationManager _configurationManager;

        public CreateCommand(ConfigurationManager configurationManager,
            CsvManager csvManager, JobManager jobManager) : base(csvManager)
        {
            _configurationManager = configurationManager;
            _jobManager = jobManager;
        }

        protected override void OnExecute()
        {
            var configFile = ConfigurationFile;
            var job = new Job { Template = configFile.FullName, ValidateAfterMerge = true,
                JobSource = configFile.FullName, SaveMergedOutput = SaveMergedOutput, LogLevel = LogLevel };
            _curLine = 1;

            //Case-1: No CSV-input-file - just process everything once
            if (CsvFile == null)
            {
                Console.WriteLine(Resources.ProcessingConfiguration);
                Process(null, job);
                return;
            }

            //Case-2: CSV-input-file - process line-by-line
            job.JobSource = CsvFile.FullName;

            ProcessMultiple(job);
        }

        /// <summary>
        /// Closes the log left over from the previous record before JobManager sets up a new one,
        /// so each record gets its own trace source. Adding the console listener afterwards
        /// requires InitializeLogging to have set TraceSource.
        /// </summary>
        private void InizializeJobLog(Job job)
        {
            if (job.TraceSource != null)
            {
                job.TraceSource.Flush();
                job.TraceSource.Close();
                job.TraceSource = null;
            }

            _jobManager.InitializeLogging(job);

            job.TraceSource.Listeners.Add(new ConsoleTraceListener());
        }

        private void ProcessMultiple(Job job)
        {
            // The separator must be set on the shared CsvManager before the first record is read.
            CsvManager.CsvSeparator = CsvSeparator;

            // Encoding.GetEncoding throws for an unknown -e name, before any line is processed.
            using (var fileReader = new StreamReader(CsvFile.OpenRead(), Encoding.GetEncoding(CsvEncoding)))
            {
                var header = CsvManager.ReadNextRecord(fileReader);
                if (header == null)
                {
                    Console.WriteLine(Resources.NoLinesToProcess);
                    return;
                }

                while (!fileReader.EndOfStream)
                {
                    var line = CsvManager.ReadNextRecord(fileReader);
                    // Records that CsvManager returns as null are skipped without advancing the
                    // line counter.
                    if (line == null) continue;

                    _curLine++;
                    Console.WriteLine(Resources.ProcessingLine, _curLine);

                    var variables = new List<MergeVariable>(header.Length);

                    for (var i = 0; i < header.Length; i++)
                    {
                        var key = header[i];
                        // A record shorter than the header gets empty strings for its missing
                        // columns. Fields beyond the header are dropped.
                        var val = line.Length > i ? line[i] : "";
                        var mergeVariable = MergeVariable.Create(key, val);
                        variables.Add(mergeVariable);
                    }

                    // A failing record is reported and the loop moves on, so one bad line does not
                    // stop the rest.
                    try
                    {
                        UpdateJobId(job);
                        Process(variables, job);
                    }
                    catch (Exception ex)
                    {
                        WriteException(ex);
                    }
                }
            }

            // Reports the last line number, which includes the header line.
            Console.WriteLine(Resources.ProcessingCompleted, _curLine);
        }

        private void Process(List<MergeVariable> mergeVariables, Job job)
        {
            Console.WriteLine(Resources.JobStarted, job.JobId);
            InizializeJobLog(job);

            // With no CSV file the list starts empty, so only the -n variables are merged.
            if (mergeVariables == null)
                mergeVariables = new List<MergeVariable>(20);

            if (!string.IsNullOrWhiteSpace(MergeVariables))
            {
                // Command-line variables are applied after the CSV columns and overwrite any
                // column with the same key.
                ParseCommandlineMergeVariable(mergeVariables, MergeVariables, job.GetEncoding());
            }

            //realize merge-variables, evaluate template
            job.MergeVariables = mergeVariables.ToArray();
            var configuration = _configurationManager.LoadAndParse(job);
            _configurationManager.Apply(job, configuration, Simulate);
            Console.WriteLine(Resources.JobCompleted, job.JobId);
        }

        private void UpdateJobId(Job job)
        {
            var suffix = string.Format("-{0:0000}", _curLine);
            var pos = job.JobId.LastIndexOf('-');
            job.JobId = (pos < 0 ? job.JobId : job.JobId.Substring(0, pos)) + suffix;
        }
    }
}
