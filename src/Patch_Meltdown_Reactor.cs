/*
 * Harmony postfixes that turn a reactor into a meltdown variant when its layer's warden objective
 * name contains [MELTDOWN]; the variant starts itself and is verified through terminal override
 * codes. Post_BuildDone decides the mode, caches text IDs and the vital objective lights in static
 * fields, and sets each wave's override code to a terminal SyncID while adding the unstuck
 * command. On the master, it also hooks elevator arrival to start the sequence. Post_Update reads
 * that shared static state every frame to recolour the cached lights and rewrite the GUI message,
 * and Post_Verify plays an extra sound. Because the state is static, it follows whichever reactor
 * was built last.
 */
using HarmonyLib;
using GameData;
using Localization;
using LevelGeneration;
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using SNetwork;
using UnhollowerBaseLib;

namespace Modulation
{
    [HarmonyPatch(typeof(LG_WardenObjective_Reactor))]
    static class Patch_Meltdown_Reactor
    {
        /// <summary>
        /// Set on every OnBuildDone. Post_Update and Post_Verify return at once while it is false.
        /// </summary>
        public static bool IsMeltdown = false;
        public static uint IntroTextID = 0u;
        public static uint IntenseTextID = 0u;
        public static uint VerifyTextID = 0u;
        public static uint CompleteTextID = 0u;
        /// <summary>
        /// Vital objective lights from the reactor's spawn node, removed from the reactor's
        /// m_lightCollection and recoloured by SetLightColor instead. Stays null until a meltdown
        /// reactor is built.
        /// </summary>
        public static LG_Light[] Lights = null;
        /// <summary>
        /// Each colour is multiplied by a float, which scales every channel including alpha. These
        /// two values are the ends of the Lerp ramp in UpdateLight.
        /// </summary>
        private static Color LowTemperature = ColorExt.Hex("#23E4F2") * 2.5f;
        private static Color HighTemperature = ColorExt.Hex("#F63838") * 12f;
        /// <summary>
        /// Next Clock.Time at which UpdateLight may act, shared by every reactor instance.
        /// </summary>
        private static float _updateTimer = 0f;
        public const string MAINTERMINAL_NAME = "Main Terminal";

        [HarmonyPostfix, HarmonyPatch("OnBuildDone")]
        private static void Post_BuildDone(LG_WardenObjective_Reactor __instance)
        {
            // No need but for sure
            var reactor = __instance;
            var reactorTerminal = __instance.m_terminal;
            // The active objective for the reactor's layer decides the mode, and the name check
            // ignores case.
            WardenObjectiveDataBlock objective = WardenObjectiveManager.ActiveWardenObjective(reactor.SpawnNode.LayerType);
            if (!objective.name.Contains("[MELTDOWN]", StringComparison.InvariantCultureIgnoreCase))
            {
                IsMeltdown = false;
                return;
            }
            IsMeltdown = true;

            reactor.name += "Meltdown!";

            // These four IDs feed FormatText and Text.Get in Post_Update.
            IntroTextID = TextDataBlock.GetBlockID("InGame.WardenObjective_Reactor.MeltdownIntro");
            IntenseTextID = TextDataBlock.GetBlockID("InGame.WardenObjective_Reactor.MeltdownWave");
            VerifyTextID = TextDataBlock.GetBlockID("InGame.WardenObjective_Reactor.MeltdownVerification");
            CompleteTextID = TextDataBlock.GetBlockID("InGame.WardenObjective_Reactor.MeltdownComplete");
            Lights = reactor.SpawnNode.m_lightsInNode.Where(x => x.m_category == LG_Light.LightCategory.VitalObjective).ToArray();
            __instance.m_lightCollection.RemoveLights(Lights);

            eDimensionIndex sourceDimension = reactor.SpawnNode.m_dimension.DimensionIndex;
            LG_LayerType layer = reactor.SpawnNode.LayerType;

            // Reads ReactorWaves[i] for every i below m_waveCountMax, so the objective must define
            // at least that many waves. A wave without a verification terminal falls back to the
            // reactor's own terminal, whose SyncID becomes that wave's override code.
            for (int i = 0; i < reactor.m_waveCountMax; i++)
            {
                ReactorWaveData waveData = objective.ReactorWaves[i];

                if(!waveData.HasVerificationTerminal)
                {
                    var command = reactorTerminal.m_command;

                    // The code is the SyncID in invariant digits, which is the same string
                    // Patch_Meltdown_Reactor_Terminal sends as param1 when UNSTUCK_REACTOR is
                    // typed on that terminal.
                    reactor.m_overrideCodes[i] = reactor.m_terminal.SyncID.ToString(CultureInfo.InvariantCulture);

                    // One terminal can serve several waves, so the check keeps the command from
                    // being registered twice.
                    if (!command.HasRegisteredCommand(TERM_Command.UNSTUCK_REACTOR))
                    {
                        command.AddCommand(TERM_Command.UNSTUCK_REACTOR, "REACTOR_UNSTUCK", "Unstuck Reactor Emergency Shutdown Cooling Protocol");
                    }
                    continue;
                }

                // Looks up the verification zone in the reactor's own dimension and layer. If no
                // zone is found, or no terminal in it matches, that wave's override code is not
                // written here.
                if (Builder.CurrentFloor.TryGetZoneByLocalIndex(sourceDimension, layer, (eLocalZoneIndex)waveData.ZoneForVerification, out LG_Zone zone))
                {
                    Il2CppSystem.Collections.Generic.List<LG_ComputerTerminal> spawnedInZone = zone.TerminalsSpawnedInZone;
                    int terminalCount = spawnedInZone.Count;
                    for (int j = 0; j < terminalCount; j++)
                    {
                        LG_ComputerTerminal terminal = spawnedInZone[j];

                        LG_ComputerTerminalCommandInterpreter command = terminal.m_command;
                        // The first terminal whose ItemKey equals the wave's serial is processed.
                        // It is linked to the reactor, which the terminal prefix needs. Its log
                        // named by the upper-cased file name is removed, and its SyncID becomes
                        // the code.
                        if (terminal.ItemKey.Equals(waveData.VerificationTerminalSerial))
                        {
                            terminal.ConnectedReactor = reactor;
                            terminal.RemoveLocalLog(waveData.VerificationTerminalFileName.ToUpperInvariant());

                            reactor.m_overrideCodes[i] = terminal.SyncID.ToString(CultureInfo.InvariantCulture);
                            if (!command.HasRegisteredCommand(TERM_Command.UNSTUCK_REACTOR))
                            {
                                command.AddCommand(TERM_Command.UNSTUCK_REACTOR, "REACTOR_UNSTUCK", "Unstuck Reactor Emergency Shutdown Cooling Protocol");
                            }
                            break;
                        }
                    }
                }
            }

            // Only the master registers the handler. On elevator arrival it removes HideFog and
            // VERIFY_REACTOR from the reactor terminal through synced calls, then starts the
            // initiate sequence without any terminal input.
            if (SNet.IsMaster)
            {
                ElevatorRide.OnElevatorHasArrived += (Il2CppSystem.Action)new Action(() => {
                    reactorTerminal.TrySyncSetCommandRemoved(TERM_Command.HideFog);
                    reactorTerminal.TrySyncSetCommandRemoved(TERM_Command.VERIFY_REACTOR);
                    reactor.AttemptInteract(eReactorInteraction.StartInitiateSequence, 0f);
                });
            }
        }

        [HarmonyPostfix, HarmonyPatch(nameof(LG_WardenObjective_Reactor.Update))]
        private static void Post_Update(LG_WardenObjective_Reactor __instance)
        {
            if (!IsMeltdown)
            {
                return;
            }

            // UpdateLight is throttled internally, but the GUI message below is set again on every
            // frame for the states handled.
            var status = __instance.m_currentState.status;

            UpdateLight(status, __instance.m_currentWaveProgress);

            switch (status)
            {
                case eReactorStatus.Idle:
                    break;
                case eReactorStatus.Startup_Intro:
                    // In the intro and wave texts, {0} is m_currentWaveCount and {1} is
                    // m_waveCountMax.
                    __instance.SetGUIMessage(true, FormatText(IntroTextID, __instance.m_currentWaveCount, __instance.m_waveCountMax), ePUIMessageStyle.Objective_Recall, true, "<size=125%>" + Text.Get(1102u), "</size>");
                    break;
                case eReactorStatus.WaveActive:
                    __instance.SetGUIMessage(true, FormatText(IntenseTextID, __instance.m_currentWaveCount, __instance.m_waveCountMax), ePUIMessageStyle.Objective_Recall, true, "<size=125%>" + Text.Get(1102u), "</size>");
                    break;
                case eReactorStatus.Verify:
                    // Waves without a verification terminal show the MAINTERMINAL_NAME label. The
                    // label or serial is passed as {2}, wrapped in orange colour tags.
                    var terminalSerial = MAINTERMINAL_NAME;
                    if (__instance.m_currentWaveData.HasVerificationTerminal)
                    {
                        terminalSerial = __instance.m_currentWaveData.VerificationTerminalSerial;
                    }
                    __instance.SetGUIMessage(true, FormatText(VerifyTextID, __instance.m_currentWaveCount, __instance.m_waveCountMax, "<color=orange>" + terminalSerial + "</color>"), ePUIMessageStyle.Objective_Recall, true, "<size=125%>" + Text.Get(1104u), "</size>");
                    break;
                case eReactorStatus.Complete:
                    // Complete shows the plain text with no format arguments, the default style
                    // and an empty prefix and suffix.
                    __instance.SetGUIMessage(true, Text.Get(CompleteTextID), ePUIMessageStyle.Default, false, "", "");
                    break;
            }
        }

        [HarmonyPostfix, HarmonyPatch("OnTerminalStartupSequenceVerify")]
        private static void Post_Verify(LG_WardenObjective_Reactor __instance)
        {
            if (!IsMeltdown)
            {
                return;
            }

            // After OnTerminalStartupSequenceVerify runs in meltdown mode, posts one extra sound
            // event by its ID.
            __instance.m_sound.Post(1797090640u, true);
        }


        private static void UpdateLight(eReactorStatus status, float progress)
        {
            // Calls between ticks return without touching the lights, so colours change in 0.15
            // second steps.
            if (_updateTimer > Clock.Time)
            {
                return;
            }

            _updateTimer = Clock.Time + 0.15f; // 6.666... per sec

            // Startup_Intro ramps from low to high as progress goes from 0 to 1, and WaveActive
            // ramps from high back to low. For example, progress 0.5 in either state gives the
            // midpoint, and Color.Lerp clamps progress outside 0 to 1. Complete and Verify hold
            // the low colour, Shutdown_InProgress sets black, and other states keep the last
            // colour.
            switch (status)
            {
                case eReactorStatus.Complete:
                    SetLightColor(LowTemperature);
                    break;

                case eReactorStatus.Shutdown_InProgress:
                    SetLightColor(Color.black);
                    break;

                case eReactorStatus.Startup_Intro:
                    SetLightColor(Color.Lerp(LowTemperature, HighTemperature, progress));
                    break;

                case eReactorStatus.Verify:
                    SetLightColor(LowTemperature);
                    break;

                case eReactorStatus.WaveActive:
                    SetLightColor(Color.Lerp(HighTemperature, LowTemperature, progress));
                    break;
            }
        }

        /// <summary>
        /// Does nothing until a meltdown build has filled Lights.
        /// </summary>
        private static void SetLightColor(Color color)
        {
            if (Lights != null)
            {
                for (int i = 0; i < Lights.Length; i++)
                {
                    Lights[i].ChangeColor(color);
                }
            }
        }

        /// <summary>
        /// Fetches the localized text for id and fills its numbered placeholders from objs in
        /// order.
        /// </summary>
        private static string FormatText(uint id, params object[] objs)
        {
            return string.Format(Text.Get(id), objs);
        }
    }
}
