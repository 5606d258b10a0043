namespace Lorrorio.Unity.Debugger
{
    public enum ConsoleLogType
    {
        CommandOutput
    }

    // The in-game console's output, handed on to the engine's log.
    public static class Logger
    {
        public static void Log(string message, ConsoleLogType type)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
