/*
 * Runs a job saved as XML. JobManager loads it, command-line merge variables are laid over the
 * ones stored in the job, and the template path is resolved. ConfigurationManager then loads,
 * parses and applies the configuration once, optionally as a simulation.
 */
using CommandLineParser.Arguments;
using telsaTia.Rave.Core.Manager;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using telsaTia.Rave.Commandline.Properties;
using telsaTia.Rave.Contract.Job;

namespace telsaTia.Rave.Commandline
{
	public class RunJobCommand : BaseCreateCommand
    {
        private readonly JobManager _jobManager;

        [FileArgument(
            'j', "job", Optional = false,
            Description = "The XML-job file", FileMustExist = true,
            Example = "-j job_0728167331.xml")]
        public FileInfo JobFile;

		[ValueArgument(typeof(bool),
			's', "simulate", Optional = true,
			Description = "Wether to not really do anything, just log what would be done")]
		public bool Simulate;

        [DirectoryArgument('t', "template",
            DirectoryMustExist = true, Optional = true,
			Description = "The default path for relatively specified template-names within the job",
			Example = "-t \\\\server\\templates")]
        public DirectoryInfo TemplatesRoot;

        private readonly ConfigurationManager _configurationManager;

        public RunJobCommand(JobManager jobManager,
            ConfigurationManager configurationManager, CsvManager csvManager) : base(csvManager)
        {
            _jobManager = jobManager;
            _configurationManager = configurationManager;
        }


		protected override void OnExecute()
		{
            Job job;
            using (var stream = JobFile.OpenRead())
            {
                job = _jobManager.LoadJob(stream, JobFile.FullName);
                // A job with no stored variables starts from an empty list, so -n alone can supply
                // all of them.
                var variables = (job.MergeVariables ?? new MergeVariable[0]).ToList();

                if (!string.IsNullOrWhiteSpace(MergeVariables))
                {
                    ParseCommandlineMergeVariable(
                        variables, MergeVariables, job.GetEncoding());

                }
                job.MergeVariables = variables.ToArray();
                // Relies on LoadJob having set TraceSource. The console listener makes the job's
                // log visible while it runs.
                job.TraceSource.Listeners.Add(new ConsoleTraceListener());

                AdjustTemplatePath(job);
            }

            // The job file is already closed at this point; the rest works only on the loaded Job.
            Console.WriteLine(Resources.JobStarted, job.JobId);

            var config = _configurationManager.LoadAndParse(job);
            _configurationManager.Apply(job, config, Simulate);

            Console.WriteLine(Resources.JobCompleted, job.JobId);
		}

        /// <summary>
        /// Expands environment variables in the template path. Only when -t is given and the path
        /// is relative does it resolve the path under that root, so 'web\site.xml' with root
        /// \\server\templates becomes \\server\templates\web\site.xml.
        /// </summary>
        private void AdjustTemplatePath(Job job)
        {
            job.Template = Environment.ExpandEnvironmentVariables(job.Template);
            if (TemplatesRoot == null) return;
            if (Path.IsPathRooted(job.Template)) return;

            job.Template = new FileInfo(Path.Combine(TemplatesRoot.FullName, job.Template)).FullName;

        }
	}
}
