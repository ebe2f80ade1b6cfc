// Stand-in for the argument attributes of the command-line parser library (namespace CommandLineParser.Arguments),
// which is not served by NuGet. Only the members the Rave programs use.
using System;
using System.Globalization;
using System.IO;
using CommandLineParser.Exceptions;

namespace CommandLineParser.Arguments
{
    /// <summary>Marks a public field or property as a command-line option: -shortName value, --longName value (or --longName=value).</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public abstract class ArgumentAttribute : Attribute
    {
        protected ArgumentAttribute(Type valueType, char shortName, string longName)
        {
            ValueType = valueType;
            ShortName = shortName;
            LongName = longName;
        }

        public Type ValueType { get; private set; }
        public char ShortName { get; private set; }
        public string LongName { get; private set; }
        public bool Optional { get; set; } = true;
        /// <summary>Assigned when the option is absent from the command line.</summary>
        public object DefaultValue { get; set; }
        public string Description { get; set; }
        public string FullDescription { get; set; }
        public string Example { get; set; }

        /// <summary>Converts the text given on the command line to <see cref="ValueType"/>.</summary>
        internal virtual object Convert(string value)
        {
            if (ValueType == typeof(string)) return value;
            if (ValueType.IsEnum) return Enum.Parse(ValueType, value, true);
            if (ValueType == typeof(char))
            {
                if (value.Length != 1) throw new FormatException("A single character is expected.");
                return value[0];
            }
            return System.Convert.ChangeType(value, ValueType, CultureInfo.InvariantCulture);
        }
    }

    public class ValueArgumentAttribute : ArgumentAttribute
    {
        public ValueArgumentAttribute(Type type, char shortName, string longName) : base(type, shortName, longName) { }
    }

    /// <summary>An option whose value is a file name, bound to a <see cref="FileInfo"/>.</summary>
    public class FileArgumentAttribute : ArgumentAttribute
    {
        public FileArgumentAttribute(char shortName, string longName) : base(typeof(FileInfo), shortName, longName) { }

        public bool FileMustExist { get; set; } = true;

        internal override object Convert(string value)
        {
            var file = new FileInfo(value);
            if (FileMustExist && !file.Exists)
                throw new CommandLineException(string.Format("File '{0}' does not exist.", file.FullName));
            return file;
        }
    }

    /// <summary>An option whose value is a directory name, bound to a <see cref="DirectoryInfo"/>.</summary>
    public class DirectoryArgumentAttribute : ArgumentAttribute
    {
        public DirectoryArgumentAttribute(char shortName, string longName) : base(typeof(DirectoryInfo), shortName, longName) { }

        public bool DirectoryMustExist { get; set; } = true;

        internal override object Convert(string value)
        {
            var dir = new DirectoryInfo(value);
            if (DirectoryMustExist && !dir.Exists)
                throw new CommandLineException(string.Format("Directory '{0}' does not exist.", dir.FullName));
            return dir;
        }
    }
}
