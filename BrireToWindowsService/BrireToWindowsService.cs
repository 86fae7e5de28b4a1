using System.ServiceModel;
using System.ServiceProcess;
using BrireTo.SharedLibrary;
using BrireTo.WcfFacade;

namespace BrireTo.WindowsService
{
    /// <summary>
    /// Hosts WcfFacadeService; the endpoint is set in App.config.
    /// </summary>
    public class BrireToWindowsService : ServiceBase
    {
        private ServiceHost host;

        public BrireToWindowsService()
        {
            ServiceName = "BrireToWindowsService";
        }

        public static void Main()
        {
            //Ошибки выводятся и на консоль, если служба запущена не в фоне
            Logs.RegisterLogger(new ConsoleLogger());
            ServiceBase.Run(new BrireToWindowsService());
        }

        protected override void OnStart(string[] args)
        {
            host = new ServiceHost(typeof(WcfFacadeService));
            host.Open();
        }

        protected override void OnStop()
        {
            host.Close();
        }
    }
}
