using System.Collections.Generic;

namespace Lorrorio.Unity.Debugger
{
    // The console's panel of buttons, by path; pressing one runs its command.
    public static class CommandPanel
    {
        static readonly Dictionary<string, string> _buttons = new Dictionary<string, string>();

        public static void RegisterButton(string path, string command)
        {
            _buttons[path] = command;
        }

        public static void UnregisterButton(string path)
        {
            _buttons.Remove(path);
        }

        public static string Press(string path)
        {
            string command;
            if (_buttons.TryGetValue(path, out command))
                return CommandLine.Execute(command);
            Logger.Log("No button: " + path, ConsoleLogType.CommandOutput);
            return null;
        }
    }
}
