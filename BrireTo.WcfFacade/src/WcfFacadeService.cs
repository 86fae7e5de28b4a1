/*
 * Exposes Sys command execution over WCF: one shared service instance builds Sys from a fresh
 * Config, and each call is forwarded to it.
 */
using BrireTo.SharedLibrary;
using System;
using System.ServiceModel;

namespace BrireTo.WcfFacade {

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class WcfFacadeService : IWcfFacadeService {

        private readonly Sys sys;

        public WcfFacadeService() {
            Config conf = new Config();

            try
            {
                sys = new Sys(conf);
            }
            catch (Exception ex)
            {
                Logs.WriteError(ex);
                // Rethrown after logging so construction fails instead of leaving sys null.
                throw;
            }
        }

        public string ExecuteCommand(string commandName, params string[] args)
        {
            string result = string.Empty;

            try
            {
                result = sys.ExecuteCommand(commandName, args);
            }
            catch (Exception ex)
            {
                // Errors are logged, not faulted, so callers receive an empty string.
                Logs.WriteError(ex);
            }

            return result;
        }
    }
}
