/*
 * Shared by the commands that build merge variables. It parses the -n option into MergeVariable
 * entries and lays them over a list the subclass has already filled, so command-line values win
 * over entries with the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CommandLineParser.Arguments;
using telsaTia.Rave.Contract.Job;
using telsaTia.Rave.Core.Manager;

namespace telsaTia.Rave.Commandline
{
    public abstract class BaseCreateCommand : BaseCommand
    {
        /// <summary>
        /// The key runs up to the first '='. The value ends lazily at the next comma not preceded
        /// by a backslash, or at the end. For example, 'a=1,b=x\,y' yields a with 1 and b with
        /// x\,y.
        /// </summary>
        private static readonly Regex CommandlineMergeVariableParseRegex =
                        new Regex(@"(?ixn)(?<key>[^=]+)=(?<value>.+?)(?<!\\)(,|$)");

        [ValueArgument(typeof(string),
           'n', "env", Optional = true, Description = "A list of comma-separated key/value pairs to add to the NVelocity-context",
           FullDescription = "Use a backslash \\ to escape the separatation signs = and , in the value part",
           Example = "-n \"server=srv01,domain=%USERDOMAIN%,fullName=Doe\\, John\"")]
        public string MergeVariables;

        protected readonly CsvManager CsvManager;

        protected BaseCreateCommand(CsvManager csvManager)
        {
            CsvManager = csvManager;
        }

        protected internal virtual void ParseCommandlineMergeVariable(List<MergeVariable> list, string expression, Encoding encoding)
        {
            // Environment variables are expanded before matching, so %USERDOMAIN% in a value
            // becomes the actual domain. The escapes \, and \= are removed from each value after
            // it is matched.
            var matches = CommandlineMergeVariableParseRegex.Matches(Environment.ExpandEnvironmentVariables(expression));
            foreach (Match m in matches)
            {
                if (!m.Success) continue;
                var key = m.Groups["key"].Value;
                var value = m.Groups["value"].Value.Replace("\\,", ",").Replace("\\=", "=");
                var add = MergeVariable.Create(key, value);

                // If an equal entry is already in the list, its value is replaced instead of a
                // duplicate being added.
                if (list.Contains(add))
                {
                    var existing = list.Single(v => v == add);
                    existing.Value = add.Value;
                }
                else
                {
                    list.Add(add);
                }
            }
        }
    }
}
