/*
 * Builds a fresh five-wave reactor level for each test on top of shared static game state, which
 * it resets first: the elevator event, the text blocks, the floor and the main-layer objective are
 * replaced, and the clock moves on. The constructor keeps an order: it loads the plugin, sets the
 * master flag and the texts, lays out the floor, the objective and the reactor, and only then
 * calls OnBuildDone, so the build sees the finished layout. Update sets a status, runs the
 * reactor's Update and returns the message that was left.
 */
using AIGraph;
using GameData;
using LevelGeneration;
using SNetwork;

namespace Modulation.Tests
{
    /// <summary>
    /// Loads the plugin once, as the loader does, then lays out a reactor level the way the game
    /// would and builds it. Waves: reactor terminal, Linked (zone 2), a zone not on the floor,
    /// reactor terminal, Linked again.
    /// </summary>
    class Level
    {
        /// <summary>
        /// Load runs once per test process, because every Level and several tests call LoadPlugin.
        /// </summary>
        private static bool s_loaded;
        public readonly LG_ComputerTerminal ReactorTerminal = new() { SyncID = 101 };
        public readonly LG_ComputerTerminal Other = new() { SyncID = 202, ItemKey = "T202", LocalLogs = { "CODE.LOG" } };
        public readonly LG_ComputerTerminal Linked = new() { SyncID = 303, ItemKey = "T303", LocalLogs = { "CODE.LOG" } };
        public readonly LG_Light Vital = new() { m_category = LG_Light.LightCategory.VitalObjective };
        public readonly LG_Light Plain = new();
        public readonly ReactorWaveData[] Waves;
        public readonly LG_WardenObjective_Reactor Reactor;

        public static void LoadPlugin()
        {
            if (!s_loaded)
            {
                new EntryPoint().Load();
                s_loaded = true;
            }
        }

        public Level(string objectiveName = "Reactor [MeltDown]", bool master = true)
        {
            LoadPlugin();
            SNet.IsMaster = master;
            // Clears any handler an earlier level left, so that invoking the event afterwards
            // reaches what this level's build registers.
            ElevatorRide.OnElevatorHasArrived = null;
            // Moves time on by a second so that more than 150 ms separate this level's first
            // Update from any earlier one.
            Clock.Time += 1f;
            TextDataBlock.Blocks.Clear();
            string[] texts = { "Intro", "Intro {0}/{1}", "Wave", "Wave {0}/{1}", "Verification", "Verify {0}/{1} {2}", "Complete", "Done" };
            // Reads the array in name and text pairs: i = 0 gives ID 1, "...MeltdownIntro" and
            // "Intro {0}/{1}", and i = 6 gives ID 7 for Complete with "Done".
            for (int i = 0; i < texts.Length; i += 2)
            {
                TextDataBlock.Blocks.Add(new TextDataBlock { persistentID = (uint)i + 1, name = "InGame.WardenObjective_Reactor.Meltdown" + texts[i], English = texts[i + 1] });
            }
            ReactorTerminal.m_command.Commands.AddRange(new[] { TERM_Command.HideFog, TERM_Command.VERIFY_REACTOR });
            Builder.CurrentFloor = new LG_Floor { Zones = { new LG_Zone { LocalIndex = eLocalZoneIndex.Zone_2, TerminalsSpawnedInZone = { Other, Linked } } } };
            var linked = new ReactorWaveData { HasVerificationTerminal = true, ZoneForVerification = 2, VerificationTerminalSerial = "T303", VerificationTerminalFileName = "code.log" };
            // The third wave names zone 1, which is not on the floor, so it keeps code C. The
            // build turns the codes into 101, 303, C, 101, 303.
            Waves = new[] { new ReactorWaveData(), linked, new ReactorWaveData { HasVerificationTerminal = true, ZoneForVerification = 1, VerificationTerminalSerial = "T303" }, new ReactorWaveData(), linked };
            WardenObjectiveManager.Objectives[LG_LayerType.MainLayer] = new WardenObjectiveDataBlock { name = objectiveName, ReactorWaves = new(Waves) };
            var node = new AIG_CourseNode { m_lightsInNode = { Vital, Plain } };
            // There is one code per wave. CurrentStateOverrideCode reads
            // m_overrideCodes[m_currentWaveCount - 1], so wave 2 reads the second code.
            Reactor = new LG_WardenObjective_Reactor { name = "Reactor", m_terminal = ReactorTerminal, SpawnNode = node, m_waveCountMax = Waves.Length, m_overrideCodes = new[] { "A", "B", "C", "D", "E" } };
            Reactor.m_lightCollection.m_lights.AddRange(node.m_lightsInNode);
            Reactor.OnBuildDone();
        }

        public string Update(eReactorStatus status)
        {
            Reactor.m_currentState.status = status;
            Reactor.Update();
            return Reactor.GUIMessage;
        }
    }
}
