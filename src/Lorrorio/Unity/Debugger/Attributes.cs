/*
 * Attributes the console reads: a command's name and help text, a panel button's path and the
 * command it runs, and a property's key and the label printed with its value.
 */
using System;

namespace Lorrorio.Unity.Debugger
{
    // Marks a static string(string[] argv) method as a console command.
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandLineAttribute : Attribute
    {
        public readonly string name, help;

        public CommandLineAttribute(string name, string help)
        {
            this.name = name;
            this.help = help;
        }
    }

    public class CommandButtonAttribute : Attribute
    {
        public readonly string path, command;

        public CommandButtonAttribute(string path, string command)
        {
            this.path = path;
            this.command = command;
        }
    }

    public class ConsolePropertyAttribute : Attribute
    {
        public readonly string key, label;

        public ConsolePropertyAttribute(string key, string label)
        {
            this.key = key;
            this.label = label;
        }
    }
}
