/*
 * Abstract sink contract: one formatted error method, one exception error method and one formatted
 * warning method.
 */
namespace BrireTo.SharedLibrary
{
    public abstract class Logger
    {
        public abstract void WriteError(string format, params object[] arg);
        public abstract void WriteError(System.Exception exception);
        public abstract void WriteWarning(string format, params object[] arg);
    }
}
