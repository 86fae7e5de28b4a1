/*
 * Builds, from the Commands section of the configuration file, a map from command name to a module
 * instance loaded from an assembly in the Modules folder, then dispatches ExecuteCommand calls
 * through that map. Assemblies are cached by full path and modules by class name, so several
 * commands naming the same class share one instance. All loading happens in the constructor, which
 * needs a Config whose ServiceInstallPath is already resolved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Linq;

namespace BrireTo.SharedLibrary
{
    public class Sys
    {
        private readonly Dictionary<string, Assembly> loadedAssemblies;
        /// <summary>
        /// Holds one instance per module class, looked up by full type name before any assembly is
        /// loaded.
        /// </summary>
        private readonly List<IModule.IModule> loadedModules;
        /// <summary>
        /// Keys are command names as written in the configuration; several keys may point to the
        /// same module.
        /// </summary>
        private readonly Dictionary<string, IModule.IModule> acceptableCommandsDict;
        private readonly Config config;

        public Sys(Config _config)
        {
            config = _config;
            loadedAssemblies = new Dictionary<string, Assembly>();
            loadedModules = new List<IModule.IModule>();

            acceptableCommandsDict = new Dictionary<string, IModule.IModule>();
            LoadCommandsAndModules();
        }

        private void LoadCommandsAndModules()
        {
            // The configuration file is read a second time, independently of Config, from the same
            // install directory.
            XDocument doc = XDocument.Load(Path.Combine(config.ServiceInstallPath, Consts.КонфигурационныйФайл));

            XElement commandsList = doc.XPathSelectElement("Config/Commands");
            if (commandsList != null)
            {
                foreach (XElement command in commandsList.Elements("Command"))
                {
                    if (command != null)
                    {
                        string commandName;
                        string moduleClassName;
                        string assemblyName;

                        // A missing attribute is logged and leaves an empty string, and the entry
                        // is still processed with that value.
                        if (!GetAttrValue(command, "name", out commandName))
                        {
                            Logs.WriteError("Неверный формат конфигурационного файла. В команде отсутствует атрибут \"name\"");
                        }

                        if (!GetAttrValue(command, "moduleClassName", out moduleClassName))
                        {
                            Logs.WriteError("Неверный формат конфигурационного файла. В команде отсутствует атрибут \"moduleClassName\"");
                        }

                        if (!GetAttrValue(command, "assemblyName", out assemblyName))
                        {
                            Logs.WriteError("Неверный формат конфигурационного файла. В команде отсутствует атрибут \"assemblyName\"");
                        }

                        //load module
                        if (!acceptableCommandsDict.ContainsKey(commandName))
                        {
                            // Reusing an already created instance keeps one object per class, so
                            // its state is shared by every command mapped to it.
                            IModule.IModule module = GetModuleFromLoadedModules(moduleClassName) ?? LoadNewModule(assemblyName, moduleClassName);

                            if (module != null)
                            {
                                acceptableCommandsDict.Add(commandName, module);
                            }
                        }
                    }
                }
            }
        }

        private static bool GetAttrValue(XElement command, string attributeName, out string value)
        {
            // Assigned before the lookup because an out parameter must be set on every path.
            value = string.Empty;
            XAttribute attr = command.Attribute(attributeName);
            if (attr != null)
            {
                value = attr.Value;
                return true;
            }

            return false;
        }

        private IModule.IModule LoadNewModule(string assemblyName, string moduleClassName)
        {
            string modulesPath = Path.Combine(config.ServiceInstallPath, Consts.КаталогСборок);
            string assemblyPath = Path.Combine(modulesPath, assemblyName);

            if (File.Exists(assemblyPath))
            {

                Assembly assembly;

                // Caching by path avoids calling LoadFrom again for a second module class in the
                // same assembly.
                if (loadedAssemblies.ContainsKey(assemblyPath))
                {
                    assembly = loadedAssemblies[assemblyPath];
                }
                else
                {
                    assembly = Assembly.LoadFrom(assemblyPath);
                    loadedAssemblies.Add(assemblyPath, assembly);
                }


                IEnumerable<Type> plugins = ReflectionUtils.GetAllDerivedTypesOf(assembly, typeof(IModule.IModule));

                foreach (var item in plugins)
                {
                    // moduleClassName must be the namespace-qualified type name, since it is
                    // compared with FullName; no match returns null without logging.
                    if (item.FullName == moduleClassName)
                    {
                        IModule.IModule plugin = ReflectionUtils.CreateObject<IModule.IModule>(item);
                        loadedModules.Add(plugin);
                        return plugin;
                    }
                }
            }
            else
            {
                Logs.WriteError("Не найден файл {0}", assemblyPath);
            }

            return null;
        }

        private IModule.IModule GetModuleFromLoadedModules(string className)
        {
            // A linear search over the created modules; it returns null when none has this full
            // type name, which lets the caller fall back to loading.
            return loadedModules.FirstOrDefault(loadedModule => loadedModule.GetType().FullName == className);
        }

        /// <summary>
        /// Returns an empty string for an unknown command; the handler receives the command name
        /// too, so one module can serve several commands.
        /// </summary>
        public string ExecuteCommand(string commandName, params string[] parameters)
        {
            if (acceptableCommandsDict.ContainsKey(commandName))
            {
                return acceptableCommandsDict[commandName].Execute(commandName, parameters);
            }
            else
            {
                Logs.WriteError("Принята недопустимая команда. Конфигурационный файл не содержит команду \"{0}\".", commandName);
                return string.Empty;
            }
        }
    }
}
