using System;
using System.IO;
using Autofac;
using telsaTia.Rave.Commandline;
using telsaTia.Rave.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Rave.Tests
{
    /// <summary>A fresh temp folder holding a copy of examples/rave per test.</summary>
    public abstract class TestBase : IDisposable
    {
        protected readonly string Tmp = Path.Combine(Path.GetTempPath(), "rave-tests-" + Guid.NewGuid().ToString("N"));

        protected TestBase()
        {
            Directory.CreateDirectory(Tmp);
            foreach (var f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "examples")))
                File.Copy(f, Path.Combine(Tmp, Path.GetFileName(f)));
        }

        protected string P(params string[] parts) => Path.Combine(Tmp, Path.Combine(parts));

        /// <summary>Runs the console program's Main (Program wires its own container) and returns exit code and output.</summary>
        protected static (int rc, string output) Run(params string[] args)
        {
            var old = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { return ((int)typeof(CreateCommand).Assembly.EntryPoint.Invoke(null, new object[] { args }), sw.ToString()); }
            finally { Console.SetOut(old); }
        }

        protected static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<IocModule>();
            return builder.Build();
        }

        public void Dispose()
        {
            Directory.Delete(Tmp, true);
        }
    }
}
