/*
 * Holds a command's boolean flags: AddFlag registers one as false, ParseArgs turns on each flag
 * named in argv, and GetFlag reads the result.
 */
using System.Collections.Generic;

namespace Lorrorio.Unity.Debugger
{
    // Parses a command's arguments against the flags it accepts.
    public class ArgumentParser
    {
        readonly Dictionary<string, bool> _flags = new Dictionary<string, bool>();

        public string ParseError { get; private set; }

        public void AddFlag(string name)
        {
            _flags[name] = false;
        }

        /// <summary>
        /// Flags are never reset here, and arguments before an unknown one stay applied.
        /// </summary>
        public bool ParseArgs(string[] argv)
        {
            foreach (string arg in argv)
            {
                if (!_flags.ContainsKey(arg))
                {
                    ParseError = string.Format("Unknown argument: {0} (expected: {1})", arg, string.Join(", ", _flags.Keys));
                    return false;
                }
                _flags[arg] = true;
            }
            return true;
        }

        public bool GetFlag(string name)
        {
            // An unregistered name throws KeyNotFoundException.
            return _flags[name];
        }
    }
}
