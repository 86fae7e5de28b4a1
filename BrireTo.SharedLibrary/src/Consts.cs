/*
 * Shared names used by Config and Sys: the XML configuration file, the module assembly folder and
 * the service's registry key.
 */
namespace BrireTo.SharedLibrary
{
    public static class Consts
    {
        public const string КонфигурационныйФайл = "BrireTo.xml";
        public const string КаталогСборок = "Modules";
        public const string ПутьСлужбыВРеестре = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\services\BrireToWindowsService";
    }
}
