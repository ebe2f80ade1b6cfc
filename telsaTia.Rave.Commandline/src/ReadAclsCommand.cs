/*
 * Reads the access-control entries of a directory, and optionally its subfolders, through
 * ConfigurationManager.BuildFromDirectory. It then either prints them or writes the built
 * Configuration as XML. BuildFromDirectory calls VisitDirectory for each visited directory and
 * HandleVisitingError on failures. The -x option decides whether the entries go to the console or
 * to a file.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using CommandLineParser.Arguments;
using telsaTia.Rave.Commandline.Properties;
using telsaTia.Rave.Contract.Configuration;
using telsaTia.Rave.Core.Configuration;
using telsaTia.Rave.Core.Manager;

namespace telsaTia.Rave.Commandline
{
	public class ReadAclsCommand : BaseCommand
    {
        [ValueArgument(typeof(string), 'd', "dir", Optional = false,
            Description = "The directory/path to extract ACL information from",
            Example = "-d c:\\Temp\\Project-Template")]
        public string Directory;

        [ValueArgument(typeof(string),
            't', "target", Optional = true, DefaultValue = "NtfsFileSystem",
            Description = "Optional. The target-system (see public API an well-known StorageAdapters). Default=NtfsFileSystem",
            Example = "-t NtfsFileSystem")]
        public string TargetSystem;

        /// <summary>
        /// The output file may be new; an existing one is overwritten.
        /// </summary>
        [FileArgument('x', "xml", Optional = true, FileMustExist = false,
            Description = " The filename to output XML to",
            Example = "-x template.xml")]
        public FileInfo OutputXmlFilename;

        [ValueArgument(typeof(bool), 'r', "recursive", Optional = true,
            Description = "Wether to also parse sub-folders")]
        public bool Recursive;

        private readonly ConfigurationManager _configurationManager;
		
		public ReadAclsCommand(ConfigurationManager configurationManager)
		{
			_configurationManager = configurationManager;
		}

        protected override void OnExecute()
        {
            var config = _configurationManager.BuildFromDirectory(Directory, TargetSystem, Recursive,
                VisitDirectory, HandleVisitingError);

            if (OutputXmlFilename != null)
            {
                ExportConfiguration(config);
            }
        }

        private void VisitDirectory(ConfigurationExtensions.VisitingContext context)
        {
            Console.WriteLine(Resources.RetrievingAcls, context.DirectoryContext);

            // When an XML file is requested, only the directory name is printed here, because the
            // entries go to the file instead.
            if (OutputXmlFilename != null) return;

            foreach (var entry in context.DirectoryContext.Directory.SecurityEntries)
            {
                Console.WriteLine(Resources.MemberPrintout, entry.MemberID);

                // Rights are printed only when they are non-blank.
                if(!string.IsNullOrWhiteSpace(entry.Rights))
                    Console.WriteLine(Resources.RightsPrintout, entry.AccessControlType, entry.Rights);
                
                Console.WriteLine(Resources.PropagationFlagsPrintout, entry.PropagationFlags);
                Console.WriteLine(Resources.InheritanceFlagsPrintout, entry.InheritanceFlags);
                Console.WriteLine();
            }
        }

        /// <summary>
        /// Reports only the exception message, without the verbosity check that WriteException
        /// applies. It then sets Rethrow and VisitChildren to false on the context that
        /// BuildFromDirectory passed in.
        /// </summary>
        private void HandleVisitingError(ConfigurationExtensions.VisitingError context)
        {
            Console.WriteLine(context.Exception.Message);
            context.Rethrow = false;
            context.VisitChildren = false;
        }

        private void ExportConfiguration(Configuration config)
        {
            // UTF-8 is passed both to ToXml and to File.WriteAllText, which replaces any existing
            // file.
            var xml = config.ToXml(Encoding.UTF8, Formatting.Indented);
            File.WriteAllText(OutputXmlFilename.FullName, xml, Encoding.UTF8);

            Console.WriteLine(Resources.ConfigXmlWrittenToFile, OutputXmlFilename.FullName);
        }
    }
}
