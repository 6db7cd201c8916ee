/*
 * Prefix on ReceiveCommand. On a terminal linked to a reactor, it rewrites UNSTUCK_REACTOR into
 * VERIFY_REACTOR with the terminal's own SyncID as parameter. That matches the override code
 * Patch_Meltdown_Reactor stored for the wave, so the original method runs the verification.
 */
using HarmonyLib;
using LevelGeneration;
using System.Globalization;

namespace Modulation
{
    [HarmonyPatch(typeof(LG_ComputerTerminalCommandInterpreter), nameof(LG_ComputerTerminalCommandInterpreter.ReceiveCommand))]
    static class Patch_Meltdown_Reactor_Terminal
    {
        private static void Prefix(ref TERM_Command cmd, ref string param1, LG_ComputerTerminalCommandInterpreter __instance)
        {
            var reactor = __instance.m_terminal.ConnectedReactor;
            // Logs on every command received by any terminal, not only reactor-linked ones.
            ModulationLogger.Info("Try Reactor Verify");
            if (reactor != null && cmd == TERM_Command.UNSTUCK_REACTOR)
            {
                var overrideCode = __instance.m_terminal.SyncID.ToString(CultureInfo.InvariantCulture);
                ModulationLogger.Info("Reactor Verify: " + reactor.CurrentStateOverrideCode + " " + overrideCode);
                cmd = TERM_Command.VERIFY_REACTOR; // it's by terminal, skip receive check
                param1 = overrideCode;
            }
        }
    }
}
