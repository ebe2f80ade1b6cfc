using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using telsaTia.Rave.Contract.Properties;
using telsaTia.Rave.Contract.Schema;

namespace telsaTia.Rave.Contract.Job
{
    [XmlRoot(Namespace = WellKnownSchemas.RaveJobConfiguration, IsNullable = false)]
    public class Job
    {
        /// <summary>
        /// JobId is the local time to the second, so jobs started within the same second share an
        /// id.
        /// </summary>
        public Job()
        {
            JobId = DateTime.Now.ToString("yyyyMMddHHmmss");
            LogLevel = SourceLevels.Off;
            // The encoding default comes from application settings; keep it consistent with the
            // "UTF-8" DefaultValue on TemplateEncoding.
            TemplateEncoding = Settings.Default.DefaultNVelocityEncoding;
            ValidateAfterMerge = true;
        }

        public Job(string template, MergeVariable[] mergeVariables)
            : this()
        {
            Template = template;
            MergeVariables = mergeVariables;
        }

        #region Properties

        [XmlIgnore]
        public string JobId { get; set; }

        private string _jobSource;
        [XmlIgnore]
        public string JobSource
        {
            get { return _jobSource; }
            // Relative paths are resolved against the current directory when assigned; null or
            // whitespace is kept as given.
            set
            {
                _jobSource = !string.IsNullOrWhiteSpace(value)
                                 ? new FileInfo(value).FullName
                                 : value;
            }
        }

        public string Template { get; set; }

        [XmlElement(IsNullable = false)]
        [DefaultValue(false)]
        public bool SaveMergedOutput { get; set; }

        [XmlElement(IsNullable = false)]
        [DefaultValue(SourceLevels.Off)]
        public SourceLevels LogLevel { get; set; }

        [XmlIgnore]
        public TraceSource TraceSource { get; set; }

        /// <summary>
        /// Plain variables serialize as Setting elements and lists as List elements.
        /// </summary>
        [XmlArrayItem("Setting", typeof(MergeVariable))]
        [XmlArrayItem("List", typeof(ListMergeVariable))]
        public MergeVariable[] MergeVariables { get; set; }

        [DefaultValue(true)]
        [XmlAttribute("validateAfterMerge")]
        public bool ValidateAfterMerge { get; set; }

        [XmlAttribute("templateEncoding")]
        [DefaultValue("UTF-8")]
        public string TemplateEncoding { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// Throws if TemplateEncoding names an encoding the platform does not know.
        /// </summary>
        public Encoding GetEncoding()
        {
            return Encoding.GetEncoding(TemplateEncoding);
        }

        /// <summary>
        /// Idempotent: the id is inserted before the extension only once. Example: "out.xml" with
        /// id 20240101120000 becomes "out.20240101120000.xml".
        /// </summary>
        public virtual string AddJobIdToFilename(string fileName)
        {
            if (fileName.Contains(JobId))
            {
                return fileName;
            }
            return Path.ChangeExtension(fileName, string.Format("{0}{1}", JobId, Path.GetExtension(fileName)));
        }

        #endregion

    }
}
