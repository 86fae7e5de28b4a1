/*
 * Defines the WCF contract: run a named command with string arguments, returning text.
 */
using System.ServiceModel;

namespace BrireTo.WcfFacade {

    [ServiceContract]
    public interface IWcfFacadeService {

        [OperationContract]
        string ExecuteCommand(string commandName, params string[] args);

    }
}
