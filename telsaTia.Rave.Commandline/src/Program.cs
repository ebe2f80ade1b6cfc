/*
 * Console entry point. A first argument that does not start with '-' names the command, which is
 * resolved from an Autofac container by its lower-case name, defaulting to create. The parser
 * binds the remaining arguments to that command's attributed fields, then the command executes.
 * Exit codes report the outcome: 0 for success, -1 when no arguments remain, -2 for an unknown
 * command, -3 for invalid arguments, and -4 for any other failure.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Autofac;
using CommandLineParser;
using CommandLineParser.Exceptions;
using telsaTia.Rave.Commandline.Properties;
using telsaTia.Rave.Core;

namespace telsaTia.Rave.Commandline
{
    internal class Program
    {
        private static IContainer _container;
        /// <summary>
        /// Built on first access and reused after that.
        /// </summary>
        internal static IContainer Container
        {
            get { return _container ?? (_container = CreateContainer()); }
        }

        private static IContainer CreateContainer()
        {
            var builder = new ContainerBuilder();

            // Names are registered in lower case to match the lower-cased lookup in GetCommand.
            // Command names are therefore case-insensitive, while options are not.
            builder.RegisterType<CreateCommand>().
                Named<ICommand>("Create".ToLowerInvariant());
            builder.RegisterType<RunJobCommand>().
                Named<ICommand>("Job".ToLowerInvariant());
            builder.RegisterType<ReadAclsCommand>().
                Named<ICommand>("ReadAcls".ToLowerInvariant());

            // Every constructor dependency of the commands must be resolvable, either from a
            // registration here or from IocModule.
            builder.RegisterModule<IocModule>();

            var container = builder.Build();
            return container;
        }

        private static int Main(string[] args)
        {
            var info = FileVersionInfo.GetVersionInfo(typeof (Program).Assembly.Location);
            var info2 = FileVersionInfo.GetVersionInfo(typeof(IocModule).Assembly.Location);
            // Shows this program's product name together with the product version of the Core
            // assembly.
            Console.WriteLine("{0} V. {1}", info.ProductName, info2.ProductVersion);

            var parser = new CommandLineParser.CommandLineParser
            {
                ShowUsageOnEmptyCommandline = false,
                CheckMandatoryArguments = true,
                IgnoreCase = false,
                AcceptEqualSignSyntaxForValueArguments = true
            };

            string command;
            args = ExtractCommand(args, out command);
            var instance = GetCommand(command);

            if (instance == null)
                return -2;

            // Binds the argument attributes of the resolved instance, so each command has its own
            // set of options.
            parser.ExtractArgumentAttributes(instance);

            // Running with only a command name, or with no arguments at all, shows usage for that
            // command.
            if (args.Length == 0)
            {
                parser.ShowUsage();
                return -1;
            }

            try
            {
                parser.ParseCommandLine(args);
                instance.Execute();
                return 0;
            }
            catch (CommandLineException ex)
            {
                Console.WriteLine(ex.Message);
                parser.ShowUsage();
                return -3;
            }
            catch (Exception ex)
            {
                WriteException(ex);
                return -4;
            }
            finally
            {
                // Flushes the global Trace listeners on every exit path once parsing has begun.
                Trace.Flush();
            }
        }

        /// <summary>
        /// Prints only the innermost exception, in the form 'TypeName: message'.
        /// </summary>
        internal static void WriteException(Exception e)
        {
            Exception ex = e;
            while (ex.InnerException != null)
                ex = ex.InnerException;
            Console.WriteLine("{1}: {0}", ex.Message, ex.GetType().Name);
        }

        private static string[] ExtractCommand(string[] args, out string command)
        {
            command = "";
            if (args == null || args.Length == 0 || args[0].StartsWith("-"))
                return args;

            command = args[0];
            return args.Skip(1).ToArray();
        }

        private static ICommand GetCommand(string command)
        {
            if (string.IsNullOrEmpty(command) || command.StartsWith("-"))
                command = "Create";

            object instance;
            if (Container.TryResolveNamed(command.ToLowerInvariant(), typeof (ICommand), out instance))
                return (ICommand) instance;

            Console.WriteLine(Resources.UnknownCommand, command);

            return null;
        }
    }
}
