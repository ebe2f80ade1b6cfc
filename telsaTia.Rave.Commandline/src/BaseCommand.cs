/*
 * Base for every command that Program resolves. The parser fills the public attributed fields,
 * then Execute runs the subclass's OnExecute, and WriteException uses the parsed verbosity to
 * decide how much of a failure to show.
 */
using System;
using System.Diagnostics;
using CommandLineParser.Arguments;

namespace telsaTia.Rave.Commandline
{
    public abstract class BaseCommand : ICommand
    {
        [ValueArgument(typeof(SourceLevels),
            'v', "verbosity", DefaultValue = SourceLevels.Information, Optional = true,
            Description =
                "Default: Information. Possible: All, Verbose, Information, Warning, Error, Critical",
            Example = "-v All")]
        public SourceLevels LogLevel;

        protected abstract void OnExecute();

        public void Execute()
        {
            OnExecute();
        }


        /// <summary>
        /// Only the exact levels All and Verbose print the whole exception with its stack trace.
        /// Every other level prints just the innermost exception's message.
        /// </summary>
        protected virtual void WriteException(Exception ex)
        {
            switch (LogLevel)
            {
                case SourceLevels.All:
                case SourceLevels.Verbose:
                    Console.WriteLine(ex);
                    break;

                default:
                    Program.WriteException(ex);
                    break;
            }
        }
    }
}
