/*
 * Appends timestamped messages to a per-day log file in a given directory, creating the directory
 * and an empty file on construction; warnings are written exactly like errors.
 */
using System;
using System.IO;

namespace BrireTo.SharedLibrary
{
    public class FileLogger : Logger
    {
        /// <summary>
        /// Fixed at construction, so a logger that outlives the day keeps writing to the file named
        /// for its creation date.
        /// </summary>
        public readonly string logFileFullPath;

        public FileLogger(string logDirectory)
        {
            //Формирование имени файла, на основе текущего времени. Порядок расположения: ГОД_МЕСЯЦ_ДЕНЬ.log
            DateTime time = DateTime.Now.Date;
            string year = time.Year.ToString();

            if (year.Length == 1)
            {
                year = '0' + year;
            }

            string month = time.Month.ToString();

            if (month.Length == 1)
            {
                month = '0' + month;
            }

            string day = time.Day.ToString();

            if (day.Length == 1)
            {
                day = '0' + day;
            }

            // Components are zero-padded to two digits where needed, so month 3 and day 5 become
            // 03 and 05 in a name like YEAR_03_05.log.
            string fileName = year + "_" + month + "_" + day + ".log";

            logFileFullPath = Path.Combine(logDirectory, fileName);

            //Если лог-директория не существует, значит создать ее, и создать файл
            if (!Directory.Exists(logDirectory))
            {
                Directory.CreateDirectory(logDirectory);
            }

            if (!File.Exists(logFileFullPath))
            {
                FileStream stream = File.Create(logFileFullPath);
                stream.Close();
            }
        }

        public override void WriteError(string format, params object[] arg)
        {
            if (arg != null && arg.Length > 0)
                File.AppendAllText(logFileFullPath, "\n" + DateTime.Now + "   " + string.Format(format, arg));
            else
                File.AppendAllText(logFileFullPath, "\n" + DateTime.Now + "   " + format);

        }

        public override void WriteError(Exception exception)
        {
            File.AppendAllText(logFileFullPath, "\n" + DateTime.Now + "   " + exception);
        }

        public override void WriteWarning(string format, params object[] arg)
        {
            WriteError(format, arg);
        }
    }
}
