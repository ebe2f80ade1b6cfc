/*
 * Entry point that picks a mode from the command-line switches: help, install, uninstall, console
 * run, or, with no arguments, running under the service control manager. A lazily built Autofac
 * container holds the core IocModule and DirCreatorService. The service also uses it to open
 * per-job lifetime scopes. Before anything else, the working directory is moved to the
 * executable's folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using Autofac;
using telsaTia.Rave.Core;

namespace telsaTia.Rave.Service
{
    static class Program
    {
        #region IoC Container
        // ReSharper disable MemberCanBePrivate.Global
        internal static IContainer Container
        {
            // Built on first access and cached. The service's ExecuteJob also reaches the
            // container through this property.
            get { return _container ?? (_container = CreateContainer()); }
        }

        private static IContainer _container;

        /// <summary>
        /// Registering DirCreatorService lets Autofac supply its JobManager constructor argument
        /// from the core module's registrations.
        /// </summary>
        private static IContainer CreateContainer()
        {
            var containerBuilder = new ContainerBuilder();
            containerBuilder.RegisterModule<IocModule>();

            containerBuilder.RegisterType<DirCreatorService>();

            IContainer container = containerBuilder.Build();
            return container;
        }
        #endregion

        /// <summary>
        /// Switches may appear anywhere in the arguments and are checked in a fixed order: help,
        /// install, uninstall, console. For example, "-i -c" installs and never reaches console
        /// mode.
        /// </summary>
        static void Main(string[] args)
        {
            EnsureCurrentDirectory();

            if (FindArgument(args, "/?") || FindArgument(args, "-?"))
            {
                PrintHeader();
                Console.WriteLine(Properties.Resources.CommandlineParameters);
                return;
            }

            if (FindArgument(args, "--install") || FindArgument(args, "-i"))
            {
                PrintHeader();
                Install(false, args);
                return;
            }

            if (FindArgument(args, "--uninstall") || FindArgument(args, "-u"))
            {
                PrintHeader();
                Install(true, args);
                return;
            }

            if (FindArgument(args, "--console") || FindArgument(args, "-c"))
            {
                PrintHeader();
                var svc = Container.Resolve<DirCreatorService>();
                AddConsoleTraceListener(svc);
                RunInConsoleMode(svc);
                return;
            }


            // With no arguments, the process is handed to the service control manager. If that
            // throws, the message and usage text are printed.
            if (args == null || args.Length == 0)
            {
                var svc = Container.Resolve<DirCreatorService>();
                ServiceBase[] svcs = new ServiceBase[] { svc };
                try
                {
                    ServiceBase.Run(svcs);
                }
                catch (Exception ex)
                {
                    PrintHeader();
                    Console.WriteLine(ex.Message);
                    Console.WriteLine(Properties.Resources.CommandlineParameters);
                }
                return; // service
            }

            // Any other argument combination only prints the usage text.
            PrintHeader();
            Console.WriteLine(Properties.Resources.CommandlineParameters);

        }

        private static void PrintHeader()
        {
            var versionInfo = FileVersionInfo.GetVersionInfo(typeof(Program).Assembly.Location);
            var coreVersion = FileVersionInfo.GetVersionInfo(typeof(Core.IocModule).Assembly.Location);
            Console.WriteLine("{0} V. {1}", versionInfo.ProductName, coreVersion.ProductVersion);
        }

        private static void EnsureCurrentDirectory()
        {
            // Wichtig fürs deploy als Service etc.  => aus dem System32 Verzeichnis ins Install-Ordner switchen
            string svcDir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            // The comparison is case-sensitive, so a path differing only in case just triggers a
            // harmless switch.
            if (!svcDir.Equals(Directory.GetCurrentDirectory()))
            {
                Directory.SetCurrentDirectory(svcDir);
            }
        }

        private static void AddConsoleTraceListener(DirCreatorService service)
        {
            // Only console mode adds this listener, so trace output also shows on screen.
            service.TraceSource.Listeners.Add(new ConsoleTraceListener());
        }

        /// <summary>
        /// Keys other than Enter are ignored. Stop goes through ServiceBase, which runs OnStop and
        /// then StopService.
        /// </summary>
        private static void RunInConsoleMode(DirCreatorService service)
        {
            Console.WriteLine(Properties.Resources.ConsoleModeStartingService);
            service.StartService();
            Console.WriteLine(Properties.Resources.ConsoleModeServiceStarted);

            ConsoleKeyInfo key;
            do
            {
                key = Console.ReadKey(true);
            } while (key.Key != ConsoleKey.Enter);

            service.Stop();
            Console.WriteLine(Properties.Resources.ConsoleModeStoppedService);
        }

        /// <summary>
        /// The command-line arguments are passed to the installer as its options. Install is
        /// followed by Commit. Any failure triggers a rollback attempt, reports any rollback error,
        /// and rethrows to the outer catch, which prints the message.
        /// </summary>
        private static void Install(bool uninstall, string[] args)
        {
            try
            {
                Console.WriteLine(uninstall ? Properties.Resources.UninstallingService : Properties.Resources.InstallingService);
                using (AssemblyInstaller installer = new AssemblyInstaller(typeof(Program).Assembly, args))
                {
                    IDictionary savedState = new Hashtable();
                    installer.UseNewContext = true;
                    try
                    {
                        if (uninstall)
                            installer.Uninstall(savedState);
                        else
                        {
                            installer.Install(savedState);
                            installer.Commit(savedState);
                        }
                    }
                    catch
                    {
                        try
                        {
                            installer.Rollback(savedState);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(Properties.Resources.ErrorOnRollback, ex.Message);
                        }
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private static bool FindArgument(IEnumerable<string> args, string arg)
        {
            // Null-safe. Each argument must equal the switch exactly, ignoring case under the
            // current culture.
            return args != null && args.Any(a => arg.Equals(a, StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
