using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;

namespace telsaTia.Rave.Service
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        internal const string CategoryName = "DirCreator";

        internal static readonly string[] CounterNames = { "JobStart", "JobEnd", "Error", "JobsRunning" };

        public ProjectInstaller()
        {
            var suffix = Properties.Settings.Default.ServiceNameSuffix;
            var serviceInstaller = new ServiceInstaller
            {
                ServiceName = String.IsNullOrWhiteSpace(suffix) ? "DirCreatorService" : "DirCreatorService_" + suffix,
                DisplayName = String.IsNullOrWhiteSpace(suffix) ? "DirCreator Service" : "DirCreator Service " + suffix,
                Description = Properties.Resources.ServiceDescription,
                StartType = ServiceStartMode.Automatic
            };

            var counterInstaller = new PerformanceCounterInstaller { CategoryName = CategoryName, CategoryType = PerformanceCounterCategoryType.MultiInstance };
            counterInstaller.Counters.AddRange(CreateCounterData());

            Installers.AddRange(new Installer[]
                                {
                                    new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem },
                                    serviceInstaller,
                                    new EventLogInstaller { Source = "DirCreator", Log = "Application" },
                                    counterInstaller
                                });
        }

        internal static CounterCreationData[] CreateCounterData()
        {
            return CounterNames.Select(n => new CounterCreationData(n, n, PerformanceCounterType.NumberOfItems32)).ToArray();
        }
    }
}
