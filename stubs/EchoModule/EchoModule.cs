// Stand-in for an outside command module: answers with the command name and its parameters.
using BrireTo.SharedLibrary.IModule;

namespace BrireTo.Stubs
{
    public class EchoModule : IModule
    {
        public string Execute(string commandName, string[] parameters)
        {
            return commandName + ": " + string.Join(" ", parameters);
        }
    }
}
