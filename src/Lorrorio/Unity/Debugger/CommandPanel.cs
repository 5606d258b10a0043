/*
 * Keeps panel buttons by path, each a function returning the text it produced. The static
 * constructor scans this assembly's static methods and properties for CommandButtonAttribute. On a
 * method it registers the attribute's command, run through CommandLine.Execute; on a property it
 * registers a readout of the property's label and value. Press runs the button at a path, or logs
 * that there is none and returns null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Lorrorio.Unity.Debugger
{
    // The console's panel of buttons, by path: registered ones and those marked [CommandButton]. A button runs its
    // command, or on a static property prints the property's label and value.
    public static class CommandPanel
    {
        static readonly Dictionary<string, Func<string>> _buttons = new Dictionary<string, Func<string>>();

        static CommandPanel()
        {
            foreach (Type type in typeof(CommandPanel).Assembly.GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    foreach (CommandButtonAttribute attribute in method.GetCustomAttributes(typeof(CommandButtonAttribute), false))
                        RegisterButton(attribute.path, attribute.command);
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    foreach (CommandButtonAttribute attribute in property.GetCustomAttributes(typeof(CommandButtonAttribute), false))
                        RegisterProperty(attribute.path, property);
            }
        }

        public static void RegisterButton(string path, string command)
        {
            // The command string is captured and runs only when pressed; a path registered twice
            // keeps the last registration.
            _buttons[path] = () => CommandLine.Execute(command);
        }

        static void RegisterProperty(string path, PropertyInfo property)
        {
            // The property also needs ConsolePropertyAttribute: without it the cast gives null,
            // reading label throws, and the type initializer fails.
            string label = ((ConsolePropertyAttribute)property.GetCustomAttribute(typeof(ConsolePropertyAttribute))).label;
            _buttons[path] = () =>
            {
                string answer = label + ": " + property.GetValue(null);
                Logger.Log(answer, ConsoleLogType.CommandOutput);
                return answer;
            };
        }

        public static void UnregisterButton(string path)
        {
            _buttons.Remove(path);
        }

        public static string Press(string path)
        {
            Func<string> button;
            if (_buttons.TryGetValue(path, out button))
                return button();
            Logger.Log("No button: " + path, ConsoleLogType.CommandOutput);
            return null;
        }
    }
}
