namespace telsaTia.Rave.Service
{
    /// <summary>
    /// The thousands band of each id sets its severity in DirCreatorService.TraceEvent (and so its event-log type):
    /// below 1000 verbose (trace only), 1xxx information, 2xxx warning, 3xxx error, 4xxx critical.
    /// </summary>
    public class WellKnownEventIds
    {
        public const int ProcessingJob = 100;

        public const int AppStartup = 1001;
        public const int BeginWatchingDirectory = 1002;
        public const int EndWatchingDirectory = 1003;
        public const int ConfigurationChanged = 1004;
        public const int JobCompleted = 1101;

        public const int JobLockedOrMoved = 2001;

        public const int JobError = 3001;

        public const int JobFailed = 4001;
    }
}
