/*
 * Static wrapper around one BepInEx ManualLogSource. The static constructor creates it and
 * registers it with the global Logger sources, so its output reaches the configured listeners.
 * Info, Debug and Error forward the message's ToString text at the matching level.
 */
using BepInEx.Logging;

namespace Modulation
{
    internal static class ModulationLogger
    {
        private static readonly ManualLogSource _logger;
        static ModulationLogger()
        {
            _logger = new ManualLogSource("Modulation");
            Logger.Sources.Add(_logger);
        }
        private static string Format(object msg)
        {
            return msg.ToString();
        }
        public static void Info(object data)
        {
            _logger.LogMessage(Format(data));
        }
        public static void Verbose(object data)
        {
        }
        public static void Debug(object data)
        {
            _logger.LogDebug(Format(data));
        }
        public static void Error(object data)
        {
            _logger.LogError(Format(data));
        }
    }
}
