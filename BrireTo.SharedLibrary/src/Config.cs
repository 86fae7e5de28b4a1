/*
 * Locates the service's install directory from its registry ImagePath value, reads logging
 * settings from the XML configuration file there, and, when logging is enabled, registers a file
 * logger with Logs as a side effect of construction.
 */
using System;
using Microsoft.Win32;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;

namespace BrireTo.SharedLibrary
{
    public class Config
    {
        public bool EnableLog
        {
            get;
            private set;
        }

        public string LogDirectory
        {
            get;
            private set;
        }

        public string ServiceInstallPath
        {
            get;
            private set;
        }



        public Config()
        {
            object pathObject = Registry.GetValue(Consts.ПутьСлужбыВРеестре, "ImagePath", "");
            string path = pathObject.ToString();
            path = path.Replace("\"", "");
            // Quotes are stripped first, so a quoted value such as "C:\Svc\app.exe" yields C:\Svc,
            // the text before the last backslash; both the config file and the Modules folder are
            // resolved against this directory.
            ServiceInstallPath = path.Substring(0, path.LastIndexOf("\\"));

            XDocument doc = XDocument.Load(Path.Combine(ServiceInstallPath, Consts.КонфигурационныйФайл));
            XElement enableLogElement = doc.XPathSelectElement("Config/Log/EnableLog");
            if (enableLogElement != null)
            {
                // The comparison ignores case but not surrounding whitespace, so True enables
                // logging while " true " does not.
                EnableLog = enableLogElement.Value.ToLower() == "true";
            }
            else
            {
                EnableLog = false; 
            }

            XElement logDirectoryElement = doc.XPathSelectElement("Config/Log/LogDirectory");
            if (logDirectoryElement != null)
            {
                LogDirectory = logDirectoryElement.Value;
            }

            //Если директория не указана, то записывать в папку Logs в директории сервиса
            if (string.IsNullOrEmpty(LogDirectory))            
                LogDirectory = Path.Combine(ServiceInstallPath , "Logs");
            
            if (EnableLog)
            {
                Logs.RegisterLogger(new FileLogger(LogDirectory));
            }
        }
    }
}
