// Stand-in for the parser class of the command-line parser library (namespace CommandLineParser),
// which is not served by NuGet: binds -x value / --long value / --long=value to the attributed members of an object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommandLineParser.Arguments;
using CommandLineParser.Exceptions;

namespace CommandLineParser
{
    public class CommandLineParser
    {
        private readonly List<Binding> _bindings = new List<Binding>();

        public bool ShowUsageOnEmptyCommandline { get; set; } = true;
        public bool CheckMandatoryArguments { get; set; } = true;
        public bool IgnoreCase { get; set; }
        public bool AcceptEqualSignSyntaxForValueArguments { get; set; }

        /// <summary>Registers every public field and property of <paramref name="target"/> that carries an argument attribute.</summary>
        public void ExtractArgumentAttributes(object target)
        {
            foreach (var member in target.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!(member is FieldInfo || member is PropertyInfo)) continue;
                var attribute = member.GetCustomAttribute<ArgumentAttribute>(true);
                if (attribute != null)
                    _bindings.Add(new Binding { Attribute = attribute, Member = member, Target = target });
            }
        }

        public void ParseCommandLine(string[] args)
        {
            if (args.Length == 0 && ShowUsageOnEmptyCommandline)
            {
                ShowUsage();
                return;
            }

            var given = new HashSet<Binding>();
            for (var i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                var isLong = arg.StartsWith("--");
                if (!arg.StartsWith("-") || arg.Length < 2)
                    throw new CommandLineException(string.Format("Unexpected value '{0}'.", arg));

                var name = arg.Substring(isLong ? 2 : 1);
                string value = null;
                var eq = AcceptEqualSignSyntaxForValueArguments ? name.IndexOf('=') : -1;
                if (eq > 0)
                {
                    value = name.Substring(eq + 1);
                    name = name.Substring(0, eq);
                }

                var comparison = IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                var binding = _bindings.FirstOrDefault(b => isLong
                    ? string.Equals(b.Attribute.LongName, name, comparison)
                    : name.Length == 1 && string.Equals(b.Attribute.ShortName.ToString(), name, comparison));
                if (binding == null)
                    throw new CommandLineException(string.Format("Unknown argument '{0}'.", arg));

                if (value == null)
                {
                    if (i + 1 >= args.Length)
                        throw new CommandLineException(string.Format("Argument '{0}' needs a value.", arg));
                    value = args[++i];
                }

                object converted;
                try
                {
                    converted = binding.Attribute.Convert(value);
                }
                catch (CommandLineException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new CommandLineException(string.Format("Value '{0}' of argument '{1}' is not a valid {2}.", value, arg, binding.Attribute.ValueType.Name), ex);
                }
                binding.SetValue(converted);
                given.Add(binding);
            }

            foreach (var binding in _bindings.Where(b => !given.Contains(b)))
            {
                if (CheckMandatoryArguments && !binding.Attribute.Optional)
                    throw new CommandLineException(string.Format("Mandatory argument '-{0}' ('--{1}') is missing.", binding.Attribute.ShortName, binding.Attribute.LongName));
                var defaultValue = binding.Attribute.DefaultValue;
                if (defaultValue != null)
                    binding.SetValue(defaultValue is string text ? binding.Attribute.Convert(text) : defaultValue);
            }
        }

        public void ShowUsage()
        {
            Console.WriteLine("Usage:");
            foreach (var a in _bindings.Select(b => b.Attribute))
            {
                Console.WriteLine("  -{0}, --{1} <{2}>{3}", a.ShortName, a.LongName, a.ValueType.Name, a.Optional ? "" : " (mandatory)");
                foreach (var text in new[] { a.Description, a.FullDescription, a.Example == null ? null : "Example: " + a.Example })
                    if (!string.IsNullOrEmpty(text))
                        Console.WriteLine("      {0}", text);
            }
        }

        private class Binding
        {
            public ArgumentAttribute Attribute;
            public MemberInfo Member;
            public object Target;

            public void SetValue(object value)
            {
                if (Member is FieldInfo field) field.SetValue(Target, value);
                else ((PropertyInfo)Member).SetValue(Target, value, null);
            }
        }
    }
}
