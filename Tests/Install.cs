using System;
using System.IO;
using BrireTo.SharedLibrary;
using Microsoft.Win32;

namespace BrireTo.Tests
{
    /// <summary>
    /// Temporary install folders registered as the service's in a registry of this test run.
    /// </summary>
    internal static class Install
    {
        static Install()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder());
        }

        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        /// <summary>
        /// Writes BrireTo.xml, copies this assembly into Modules and registers a quoted ImagePath.
        /// </summary>
        public static string Create(string configXml)
        {
            string dir = NewFolder();
            File.WriteAllText(Path.Combine(dir, Consts.КонфигурационныйФайл), configXml);
            string modules = Directory.CreateDirectory(Path.Combine(dir, Consts.КаталогСборок)).FullName;
            File.Copy(typeof(Install).Assembly.Location, Path.Combine(modules, "Tests.dll"));
            Registry.SetValue(Consts.ПутьСлужбыВРеестре, "ImagePath", "\"" + dir + "\\BrireToWindowsService.exe\"");
            return dir;
        }
    }
}
