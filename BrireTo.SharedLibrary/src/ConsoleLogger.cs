/*
 * Writes logger messages to the console; formatted messages get no trailing newline, while an
 * exception gets one line with its message and stack trace.
 */
using System;

namespace BrireTo.SharedLibrary
{
    public class ConsoleLogger : Logger
    {
        public override void WriteError(string format, params object[] arg)
        {
            if (arg != null && arg.Length > 0)
                Console.Write(format, arg);
            else
                Console.Write(format);
        }

        public override void WriteError(Exception exception)
        {
            Console.WriteLine("Ошибка: {0}.\nСтек: {1}", exception.Message, exception.StackTrace);
        }

        public override void WriteWarning(string format, params object[] arg)
        {
            if (arg != null && arg.Length > 0)
                Console.Write(format, arg);
            else
                Console.Write(format);
        }
    }
}
