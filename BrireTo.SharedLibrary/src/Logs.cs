/*
 * Sends each error or warning to every registered logger and then to an internal in-memory logger,
 * whose accumulated entries can be read back as XML fragments.
 */
using System;
using System.Collections.Generic;

namespace BrireTo.SharedLibrary
{
    public static class Logs
    {
        private static readonly List<Logger> logList = new List<Logger>();
        private static readonly VirtualLogger virtualLog = new VirtualLogger();

        public static void RegisterLogger(Logger logger)
        {
            // Registration is deduplicated by runtime type, so a second logger of an already
            // registered class is ignored even if it is set up differently, such as a FileLogger
            // for another directory.
            foreach (Logger item in logList)
            {
                if (item.GetType() == logger.GetType())
                    return;
            }

            logList.Add(logger);           
        }

        public static void WriteError(string format, params object[] arg)
        {
            foreach (Logger logger in logList)
                logger.WriteError(format, arg);
            virtualLog.WriteError(format, arg);
        }

        public static void WriteError(Exception exception)
        {
            foreach (Logger logger in logList)
                logger.WriteError(exception);
            virtualLog.WriteError(exception);
        }

        public static void WriteWarning(string format, params object[] arg)
        {
            foreach (Logger logger in logList)
                logger.WriteWarning(format, arg);
            virtualLog.WriteWarning(format, arg);
        }

        public static string ReadErrors()
        {
            // Reading drains the buffer, so each entry is returned by one call only.
            return virtualLog.ReadErrors();
        }

        public static string ReadWarnings()
        {
            return virtualLog.ReadWarnings();
        }
    }
}
