namespace telsaTia.Rave.Core.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Contract.Configuration;
    using Contract.StorageAdapter;

    /// <summary>
    /// Some extensions to the <see cref="Configuration"/> class.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// Serializes the instance to a string.
        /// </summary>
        /// <typeparam name="T">Auto deduced type</typeparam>
        /// <param name="source">The source type.</param>
        /// <param name="encoding">The encoding.</param>
        /// <param name="formatting">The formatting option.</param>
        /// <returns>
        /// the string containing the XML output.
        /// </returns>
        public static string ToXml<T>(this T source, Encoding encoding, Formatting formatting)
        {
            using (var ms = new MemoryStream())
            using (var xtw = new XmlTextWriter(ms, encoding) { Formatting = formatting })
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(xtw, source);

                xtw.Flush();

                ms.Seek(0, SeekOrigin.Begin);

                var result = new StreamReader(ms, encoding).ReadToEnd();

                return result;
            }
        }

        /// <summary>
        /// Loads an NTFS configuration file.
        /// </summary>
        /// <param name="config">The current (empty) configuration.</param>
        /// <param name="configData">A character stream containing the configuration.</param>
        /// <param name="schemas">The schemas to use for validating the <paramref name="configData" />.</param>
        /// <returns>
        /// The loaded configuration.
        /// </returns>
        /// <exception cref="System.Xml.Schema.XmlSchemaValidationException">In case schema validation fails</exception>
        /// <exception cref="System.ArgumentNullException">When config file is null</exception>
        public static Configuration Load(this Configuration config, Stream configData, XmlSchemaSet schemas)
        {
            if (configData == null)
            {
                throw new ArgumentNullException("configData");
            }

            var settings = new XmlReaderSettings { ValidationType = ValidationType.None };

            if (schemas != null)
            {
                settings.ValidationEventHandler += OnValidationEvent;
                settings.ValidationType = ValidationType.Schema;
                settings.Schemas.Add(schemas);
            }

            var xmlSerializer = new XmlSerializer(typeof(Configuration));
            using (var xmlReader = XmlReader.Create(configData, settings))
            {
                var newConfig = (Configuration)xmlSerializer.Deserialize(xmlReader);
                return newConfig;
            }
        }

        /// <summary>
        /// Called when a validation event occurs.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ValidationEventArgs" /> instance containing the event data.</param>
        /// <exception cref="XmlSchemaValidationException">Thrown for any <see href="XmlSeverityType.Error"/> event</exception>
        private static void OnValidationEvent(object sender, ValidationEventArgs e)
        {
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    throw new XmlSchemaValidationException(e.Message, e.Exception);
            }
        }

        /// <summary>
        /// Visits all directories in the configuration.
        /// </summary>
        /// <param name="config">The config</param>
        /// <param name="visitor">The visitor.</param>
        /// <param name="errorHandler">The error handler</param>
        public static void VisitDirectories(this Configuration config, Action<VisitingContext> visitor, Action<VisitingError> errorHandler)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            var queue = new Queue<DirectoryContext>(10);
            var initialContext = new DirectoryContext(new Contract.Configuration.Directory { Name = config.RootDirectory }, null);

            foreach (var directory in config.Directories)
            {
                queue.Enqueue(new DirectoryContext(directory, initialContext));
            }

            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                bool cont;
                try
                {
                    var ctx = new VisitingContext(current);
                    visitor(ctx);
                    cont = ctx.VisitChildren;
                }
                catch (Exception ex)
                {
                    if (errorHandler == null)
                    {
                        throw;
                    }

                    var info = new VisitingError(current, ex);
                    errorHandler(info);

                    if (info.Rethrow)
                    {
                        throw;
                    }

                    cont = info.VisitChildren;
                }

                if (cont && (current.Directory.SubDirectories != null))
                {
                    foreach (var subDirectory in current.Directory.SubDirectories.Where(sd => !string.IsNullOrWhiteSpace(sd.Name)))
                    {
                        queue.Enqueue(new DirectoryContext(subDirectory, current));
                    }
                }
            }
        }

        /// <summary>
        /// Information about the currently visited directory.
        /// </summary>
        public class VisitingContext
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="VisitingContext" /> class.
            /// </summary>
            /// <param name="directoryContext">The directory context.</param>
            internal VisitingContext(DirectoryContext directoryContext)
            {
                DirectoryContext = directoryContext;
                VisitChildren = true;
            }

            /// <summary>
            /// Directory context.
            /// </summary>
            public DirectoryContext DirectoryContext { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether child items of the current directory should also be visited.
            /// </summary>
            /// <value>
            ///  <c>true</c> to visit child directories as well, <c>false</c> to skip the visiting ofsub-directories
            /// </value>
            public bool VisitChildren { get; set; }
        }

        /// <summary>
        /// Information about an error occurred while visiting.
        /// </summary>
        public class VisitingError
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="VisitingError"/> class.
            /// </summary>
            /// <param name="directoryContext">The directory.</param>
            /// <param name="exception">The exception.</param>
            internal VisitingError(DirectoryContext directoryContext, Exception exception)
            {
                DirectoryContext = directoryContext;
                Exception = exception;
            }

            /// <summary>
            /// Gets or sets the current visitor context.
            /// </summary>
            /// <value>
            /// The context.
            /// </value>
            public DirectoryContext DirectoryContext { get; protected set; }

            /// <summary>
            /// Gets or sets a value indicating whether child items of the current directory should also be visited.
            /// </summary>
            /// <value>
            ///  <c>true</c> to visit child directories as well, <c>false</c> to skip the visiting of
            ///  sub-directories
            /// </value>
            public bool VisitChildren { get; set; }

            /// <summary>
            /// Gets or sets the occurred exception.
            /// </summary>
            /// <remarks>
            /// The exception that was catched when <c>visitor()</c> threw an exception.
            /// </remarks>
            public Exception Exception { get; protected set; }

            /// <summary>
            /// Gets or sets a value indicating whether the visiting should be aborted and the occurred exception should be rethrown.
            /// </summary>
            /// <value>
            ///   <c>true</c> to re-throw, otherwise <c>false</c>.
            /// </value>
            public bool Rethrow { get; set; }
        }
    }
}
