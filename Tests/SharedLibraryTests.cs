/*
 * Tests of the shared library and the WCF facade. Each test builds a fresh install with
 * Install.Create, whose path is registered in this run's registry, so Config reads that install's
 * BrireTo.xml and Modules folder. Logs is process-wide, so tests drain it with ReadErrors first
 * and then assert only on what the step under test added.
 */
using System;
using System.IO;
using System.Linq;
using BrireTo.SharedLibrary;
using BrireTo.SharedLibrary.IModule;
using BrireTo.WcfFacade;
using Xunit;

namespace BrireTo.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void EnableLogInAnyCase_RegistersFileLoggerInConfiguredDirectory()
        {
            string logDirectory = Path.Combine(Install.NewFolder(), "log");
            // The EnableLog value TRUE is upper case and is still expected to enable logging.
            string dir = Install.Create("<Config><Log><EnableLog>TRUE</EnableLog><LogDirectory>" + logDirectory + "</LogDirectory></Log></Config>");

            Config config = new Config();
            // This goes through the static Logs, not a logger the test made, so finding the text
            // in the file shows that building the Config registered a file logger for
            // LogDirectory.
            Logs.WriteWarning("Предупреждение {0}", 1);

            Assert.Equal(dir, config.ServiceInstallPath);
            Assert.True(config.EnableLog);
            Assert.Equal(logDirectory, config.LogDirectory);
            Assert.Contains("Предупреждение 1", File.ReadAllText(Path.Combine(logDirectory, DateTime.Now.ToString("yyyy_MM_dd") + ".log")));
        }

        [Fact]
        public void OtherEnableLogText_IsOffAndLogDirectoryDefaultsToInstallLogs()
        {
            // A value such as "yes" leaves logging off, so the log directory falls back to Logs
            // under the install and is not created.
            string dir = Install.Create("<Config><Log><EnableLog>yes</EnableLog></Log></Config>");

            Config config = new Config();

            Assert.False(config.EnableLog);
            Assert.Equal(Path.Combine(dir, "Logs"), config.LogDirectory);
            Assert.False(Directory.Exists(config.LogDirectory));
        }
    }

    public class LogsTests
    {
        private class ListLogger : Logger
        {
            /// <summary>
            /// Only the raw format string of WriteError is kept, so the assertion sees exactly the
            /// text that was passed in.
            /// </summary>
            public string Text = "";

            public override void WriteError(string format, params object[] arg)
            {
                Text += format;
            }

            public override void WriteError(Exception exception)
            {
            }

            public override void WriteWarning(string format, params object[] arg)
            {
            }
        }

        [Fact]
        public void ReadErrorsAndWarnings_GiveCdataFragmentsAndDrain()
        {
            // Reading both lists empties them of entries left by earlier tests.
            Logs.ReadErrors();
            Logs.ReadWarnings();

            Logs.WriteError("Ошибка {0}", 1);
            // Braces with no arguments are expected back verbatim, so this text is not run through
            // formatting.
            Logs.WriteError("{без аргументов}");
            Logs.WriteError(new Exception("Исключение"));
            Logs.WriteWarning("Предупреждение {0}", 2);

            // Each entry becomes its own CDATA element and the entries are joined without
            // separators. A second read returns an empty string because reading drains the list.
            Assert.Equal("<Error><![CDATA[Ошибка 1]]></Error><Error><![CDATA[{без аргументов}]]></Error><Error><![CDATA[Исключение]]></Error>", Logs.ReadErrors());
            Assert.Equal("<Warning><![CDATA[Предупреждение 2]]></Warning>", Logs.ReadWarnings());
            Assert.Equal("", Logs.ReadErrors());
            Assert.Equal("", Logs.ReadWarnings());
        }

        [Fact]
        public void RegisterLogger_KeepsOneLoggerPerType()
        {
            ListLogger first = new ListLogger();
            ListLogger second = new ListLogger();
            Logs.RegisterLogger(first);
            // A second logger of the same type is ignored, so only the first one receives the
            // error.
            Logs.RegisterLogger(second);

            Logs.WriteError("Ошибка");

            Assert.Equal("Ошибка", first.Text);
            Assert.Equal("", second.Text);
        }

        [Fact]
        public void FileLogger_CreatesDirectoryAndAppendsToDaysFile()
        {
            string logDirectory = Path.Combine(Install.NewFolder(), "log");
            FileLogger logger = new FileLogger(logDirectory);

            logger.WriteError("Ошибка {0}", 1);
            logger.WriteError(new Exception("Исключение"));
            logger.WriteWarning("{без аргументов}");

            Assert.Equal(Path.Combine(logDirectory, DateTime.Now.ToString("yyyy_MM_dd") + ".log"), logger.logFileFullPath);
            string text = File.ReadAllText(logger.logFileFullPath);
            Assert.Contains("Ошибка 1", text);
            Assert.Contains("Исключение", text);
            Assert.Contains("{без аргументов}", text);
        }
    }

    public class SysTests
    {
        /// <summary>
        /// The test registry is pointed at a new install holding the given Command elements. Errors
        /// are drained before Sys is built, so anything read afterwards comes from its construction
        /// or later calls.
        /// </summary>
        private static Sys CreateSys(params string[] commands)
        {
            Install.Create("<Config><Commands>" + string.Join("", commands) + "</Commands></Config>");
            Logs.ReadErrors();
            return new Sys(new Config());
        }

        [Fact]
        public void MissingAssemblyAndUnknownCommand_AreLogged()
        {
            // Missing.dll is not in the Modules folder, so the command is never registered.
            // Running it yields an empty string and a separate logged error.
            Sys sys = CreateSys("<Command name=\"one\" moduleClassName=\"BrireTo.Tests.CounterModule\" assemblyName=\"Missing.dll\" />");

            Assert.Contains("Не найден файл", Logs.ReadErrors());
            Assert.Equal("", sys.ExecuteCommand("one"));
            Assert.Contains("не содержит команду \"one\"", Logs.ReadErrors());
        }

        [Fact]
        public void CommandWithoutAttribute_IsLogged()
        {
            CreateSys("<Command name=\"one\" moduleClassName=\"BrireTo.Tests.CounterModule\" />");

            Assert.Contains("отсутствует атрибут \"assemblyName\"", Logs.ReadErrors());
        }

        [Fact]
        public void CommandsOfOneModuleClass_ShareItsInstance()
        {
            // Both commands name the same class in the same assembly. Results 1 and then 2 show
            // that one instance serves both commands.
            Sys sys = CreateSys(
                "<Command name=\"one\" moduleClassName=\"BrireTo.Tests.CounterModule\" assemblyName=\"Tests.dll\" />",
                "<Command name=\"two\" moduleClassName=\"BrireTo.Tests.CounterModule\" assemblyName=\"Tests.dll\" />");

            Assert.Equal("one 1", sys.ExecuteCommand("one"));
            Assert.Equal("two 2", sys.ExecuteCommand("two"));
        }
    }

    public class WcfFacadeServiceTests
    {
        /// <summary>
        /// Each call writes a new install and creates a new facade for it, running a single command
        /// named run.
        /// </summary>
        private static string Execute(string moduleClassName)
        {
            Install.Create("<Config><Commands><Command name=\"run\" moduleClassName=\"" + moduleClassName + "\" assemblyName=\"Tests.dll\" /></Commands></Config>");
            Logs.ReadErrors();
            return new WcfFacadeService().ExecuteCommand("run");
        }

        [Fact]
        public void SysThatCannotBeBuilt_ThrowsAndLogs()
        {
            // Assert.Throws requires exactly Exception, not a subclass. The cause is logged before
            // the exception is thrown.
            Assert.Throws<Exception>(() => Execute("BrireTo.Tests.NoDefaultConstructorModule"));
            Assert.Contains("конструктора без параметров", Logs.ReadErrors());
        }

        [Fact]
        public void ModuleThatThrows_GivesEmptyResultAndLogs()
        {
            // A module's exception does not reach the caller: the facade returns an empty string
            // and logs the exception's message.
            Assert.Equal("", Execute("BrireTo.Tests.ThrowingModule"));
            Assert.Contains("Сбой модуля", Logs.ReadErrors());
        }
    }

    public class ReflectionUtilsTests
    {
        private readonly System.Reflection.Assembly assembly = typeof(CounterModule).Assembly;

        [Fact]
        public void CreateObj_GivesNullForNoAssemblyOrUnknownClass()
        {
            // A null assembly or an unknown class gives null rather than an exception.
            Assert.Null(ReflectionUtils.CreateObj<IModule>(null, "BrireTo.Tests.CounterModule"));
            Assert.Null(ReflectionUtils.CreateObj<IModule>(assembly, "BrireTo.Tests.Missing"));
        }

        [Fact]
        public void CreateObject_NeedsAPublicParameterlessConstructor()
        {
            Assert.IsType<CounterModule>(ReflectionUtils.CreateObject<IModule>(typeof(CounterModule)));
            Assert.Throws<Exception>(() => ReflectionUtils.CreateObject<IModule>(typeof(NoDefaultConstructorModule)));
        }

        [Fact]
        public void CreateObjWithArguments_PicksConstructorByCount()
        {
            // The single string argument matches the one-parameter constructor. Two arguments
            // match none, so the result is null.
            IModule module = ReflectionUtils.CreateObj<IModule>(assembly, "BrireTo.Tests.NoDefaultConstructorModule", new object[] { "ответ" });

            Assert.Equal("ответ", module.Execute("run", new string[0]));
            Assert.Null(ReflectionUtils.CreateObj<IModule>(assembly, "BrireTo.Tests.NoDefaultConstructorModule", new object[] { "a", "b" }));
        }

        [Fact]
        public void GetAllDerivedTypesOf_FindsImplementations()
        {
            // Implementations of an interface count as derived types, while unrelated classes in
            // the same assembly are left out.
            Type[] types = ReflectionUtils.GetAllDerivedTypesOf(assembly, typeof(IModule)).ToArray();

            Assert.Contains(typeof(CounterModule), types);
            Assert.Contains(typeof(ThrowingModule), types);
            Assert.DoesNotContain(typeof(ReflectionUtilsTests), types);
        }
    }
}
