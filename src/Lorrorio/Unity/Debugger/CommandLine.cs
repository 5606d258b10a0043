/*
 * Keeps console commands by name, each a delegate paired with help text. The static constructor
 * registers every static method in this assembly marked CommandLineAttribute. Execute splits a
 * typed line on whitespace, calls the command named by the first word with the remaining words,
 * and logs both the line and the answer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Lorrorio.Unity.Debugger
{
    // The in-game console's commands: registered ones and static methods marked [CommandLineAttribute].
    public static class CommandLine
    {
        public delegate string CommandDelegate(string[] argv);

        static readonly Dictionary<string, KeyValuePair<CommandDelegate, string>> _commands = new Dictionary<string, KeyValuePair<CommandDelegate, string>>();

        static CommandLine()
        {
            foreach (Type type in typeof(CommandLine).Assembly.GetTypes())
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    foreach (CommandLineAttribute attribute in method.GetCustomAttributes(typeof(CommandLineAttribute), false))
                        RegisterCommand(attribute.name, (CommandDelegate)Delegate.CreateDelegate(typeof(CommandDelegate), method), attribute.help);
        }

        public static void RegisterCommand(string name, CommandDelegate command, string help)
        {
            // Registering an existing name replaces the earlier command.
            _commands[name] = new KeyValuePair<CommandDelegate, string>(command, help);
        }

        public static void UnregisterCommand(string name)
        {
            _commands.Remove(name);
        }

        // Runs a typed line, "name arg...", and prints the line and the command's answer.
        public static string Execute(string line)
        {
            Logger.Log("> " + line, ConsoleLogType.CommandOutput);
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // A blank line is still logged, but it returns null and no answer is logged.
            if (words.Length == 0)
                return null;
            KeyValuePair<CommandDelegate, string> command;
            string answer = _commands.TryGetValue(words[0], out command)
                ? command.Key(words[1..])
                : "Unknown command: " + words[0];
            Logger.Log(answer, ConsoleLogType.CommandOutput);
            return answer;
        }
    }
}
