// Stand-in for the exception of the command-line parser library (namespace CommandLineParser.Exceptions),
// which is not served by NuGet: thrown for unknown options, bad or missing values and missing mandatory options.
using System;

namespace CommandLineParser.Exceptions
{
    [Serializable]
    public class CommandLineException : Exception
    {
        public CommandLineException(string message) : base(message) { }
        public CommandLineException(string message, Exception innerException) : base(message, innerException) { }
    }
}
