namespace telsaTia.Rave.Core.Manager
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Contract.Exception;
    using Properties;
    using Schema;
    using Contract.Job;

    /// <summary>
    /// The Job Manager encodes/decodes a job.
    /// </summary>
    public class JobManager
    {
        /// <summary>
        ///   Loads a job blindly.
        /// </summary>
        /// <param name="data">The configuration data.</param>
        /// <param name="jobSource">A string that describes from where the job originates (for diagnostics).</param>
        /// <returns>
        ///   The job or null when nothing was found.
        /// </returns>
        public virtual Job LoadJob(Stream data, string jobSource)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (data.CanSeek && data.Position != 0)
            {
                data.Seek(0, SeekOrigin.Begin);
            }

            var settings = new XmlReaderSettings { ValidationType = ValidationType.None };
            settings.ValidationEventHandler += this.OnValidationEvent;
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.Add(WellKnownSchemas.GetSchemaResource<Contract.Schema.WellKnownSchemas>("Job.xsd"));

            var xmlSerializer = new XmlSerializer(typeof(Job));
            using (var xmlReader = XmlReader.Create(data, settings))
            {
                var job = (Job)xmlSerializer.Deserialize(xmlReader);
                job.JobSource = new FileInfo(jobSource).FullName;
                this.InitializeLogging(job);

                return job;
            }
        }

        /// <summary>
        ///   Initializes the logging of the given job.
        /// </summary>
        /// <param name="job">The job.</param>
        public virtual void InitializeLogging(Job job)
        {
            if (job.TraceSource == null)
            {
                // setup logging
                var logName = Path.ChangeExtension(job.JobSource, ".log");
                logName = job.AddJobIdToFilename(logName);

                job.TraceSource = new TraceSource("Job", job.LogLevel);

                if (job.LogLevel != SourceLevels.Off)
                {
                    job.TraceSource.Listeners.Add(new TextWriterTraceListener(logName));
                }
            }

            job.TraceSource.Switch.Level = job.LogLevel;
        }

        /// <summary>
        /// Called when a validation event occurs.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ValidationEventArgs" /> instance containing the event data.</param>
        /// <exception cref="ConfigurationErrorException">Thrown when validation error is detected during schema validation</exception>
        private void OnValidationEvent(object sender, ValidationEventArgs e)
        {
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    throw new ConfigurationErrorException(string.Format(Resources.ValidationErrorInJobXml, e.Message), e.Exception);
            }
        }
    }
}
