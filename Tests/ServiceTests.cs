/*
 * End-to-end test. It registers the built service in a private registry folder, runs it under
 * mono-service and calls it over HTTP through a WCF channel. It checks a known command's answer
 * and an unknown command's empty result and log entry, and it always kills the service process
 * afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading;
using BrireTo.WcfFacade;
using Xunit;

// Logs and the registry's location are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrireTo.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void RegisteredService_RunsCommandsThroughTheFacade()
        {
            // Only the Tests/bin segment is swapped, so the rest of the path, including the build
            // configuration folder, points into the service project's output.
            string installDir = AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("Tests", "bin"), Path.Combine("BrireToWindowsService", "bin"));
            string registry = Install.NewFolder();
            // WaitForExit ensures registration has finished before the service starts reading the
            // same registry folder.
            Run("bash", Path.Combine(installDir, "..", "..", "..", "..", "stubs", "register-service.sh") + " " + installDir, registry).WaitForExit();
            Process service = Run("mono-service", "--debug -l:" + Path.Combine(registry, "lock") + " " + Path.Combine(installDir, "BrireToWindowsService.exe"), registry);

            ChannelFactory<IWcfFacadeService> factory = new ChannelFactory<IWcfFacadeService>(new BasicHttpBinding(), "http://localhost:8733/BrireTo/WcfFacadeService");
            try
            {
                string answer = null;
                // Up to 60 tries 500 ms apart give the service about 30 seconds to open its
                // endpoint. A CommunicationException means it is not listening yet, and any other
                // exception ends the test.
                for (int i = 0; answer == null && i < 60; i++)
                {
                    try
                    {
                        answer = factory.CreateChannel().ExecuteCommand("echo", "a", "b");
                    }
                    catch (CommunicationException)
                    {
                        Thread.Sleep(500);
                    }
                }

                // The expected text has the form of EchoModule's answer: the command name, a
                // colon, then the parameters joined by spaces.
                Assert.Equal("echo: a b", answer);
                Assert.Equal("", factory.CreateChannel().ExecuteCommand("nope"));
                string log = File.ReadAllText(Path.Combine(installDir, "Logs", DateTime.Now.ToString("yyyy_MM_dd") + ".log"));
                Assert.Contains("не содержит команду \"nope\"", log);
            }
            finally
            {
                // The finally block runs even when an assertion fails, so the service is not left
                // running. It gets up to 10 seconds to exit.
                Process.Start("kill", service.Id.ToString()).WaitForExit();
                service.WaitForExit(10000);
            }
        }

        private static Process Run(string fileName, string arguments, string registry)
        {
            ProcessStartInfo info = new ProcessStartInfo(fileName, arguments) { UseShellExecute = false };
            // This overrides the value the test process itself got from Install's static
            // constructor, so both child processes share this run's registry folder.
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            return Process.Start(info);
        }
    }
}
