namespace BrireTo.SharedLibrary.IModule
{
    /// <summary>
    /// Command module loaded by Sys from the Modules folder; it needs a public parameterless
    /// constructor.
    /// </summary>
    public interface IModule
    {
        string Execute(string commandName, string[] parameters);
    }
}
