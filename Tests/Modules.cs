/*
 * Test modules that the tests load from the Tests.dll copied into each install's Modules folder.
 * One counts its calls, one always throws, and one has no parameterless constructor.
 */
using System;
using BrireTo.SharedLibrary.IModule;

namespace BrireTo.Tests
{
    public class CounterModule : IModule
    {
        private int count;

        public string Execute(string commandName, string[] parameters)
        {
            // The pre-increment makes the first call return 1. The count is held per instance, so
            // an instance shared by several commands numbers their calls in one sequence.
            return commandName + " " + ++count;
        }
    }

    public class ThrowingModule : IModule
    {
        public string Execute(string commandName, string[] parameters)
        {
            throw new Exception("Сбой модуля");
        }
    }

    public class NoDefaultConstructorModule : IModule
    {
        private readonly string answer;

        public NoDefaultConstructorModule(string answer)
        {
            this.answer = answer;
        }

        public string Execute(string commandName, string[] parameters)
        {
            return answer;
        }
    }
}
