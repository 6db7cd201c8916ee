// The start: does the host's part (the loader, then the game laying out a level and calling the
// methods that the plugin patches) and prints what came out. Every result comes from the patches.
using System;
using System.Linq;
using AIGraph;
using ChainedPuzzles;
using GameData;
using LevelGeneration;
using Modulation;
using SNetwork;
using UnityEngine;

// The patches must be in place before any of the calls below: each game method the host calls here
// has an empty body, so every change printed comes from a patch.
new EntryPoint().Load();
Console.WriteLine("1. Loaded the plugin as the loader does");

var manager = new ChainedPuzzleManager();
// The fourth speed is 4 plus the index, so each prefab starts out distinct. By the rule LoadTests
// checks, index 10 goes from 1, 2, 3, 14 to 14, 14, 14, 14. Index 5 is not in the rewritten set
// and keeps 1, 2, 3, 9.
foreach (uint index in new uint[] { 10, 11, 12, 6, 8, 13, 32, 17, 18, 14, 5 })
{
    var prefab = new GameObject();
    prefab.AddComponent<CP_PlayerScanner>().m_scanSpeeds = new[] { 1f, 2f, 3f, 4f + index };
    manager.m_puzzleComponentPrefabs[index] = prefab;
}
manager.OnAssetsLoaded();
foreach (var (index, prefab) in manager.m_puzzleComponentPrefabs)
{
    Console.WriteLine($"2. Scanner {index}: speeds {string.Join(", ", prefab.GetComponent<CP_PlayerScanner>().m_scanSpeeds)}");
}

// Only the puzzle-locked door should record an Open interaction, so the plain Closed door prints
// an empty list.
foreach (var status in new[] { eDoorStatus.Closed_LockedWithChainedPuzzle, eDoorStatus.Closed })
{
    var door = new LG_SecurityDoor { LastStatus = status };
    door.OpenLockedSecurityDoor();
    Console.WriteLine($"3. Door {status}: asked to [{string.Join(", ", door.m_sync.Interactions)}]");
}

// The names end in the suffixes that the reactor messages look up. {0}, {1} and {2} take the wave
// number, the wave count and the verification terminal, so wave 2 of 2 shows "Verify wave 2 of 2
// on" followed by TERMINAL_303 in orange.
foreach (var (id, name, text) in new[] { (500u, "Intro", "Meltdown imminent: wave {0} of {1}"), (501u, "Wave", "Core overheating: wave {0} of {1}"), (502u, "Verification", "Verify wave {0} of {1} on {2}"), (503u, "Complete", "Meltdown averted") })
{
    TextDataBlock.Blocks.Add(new TextDataBlock { persistentID = id, name = "InGame.WardenObjective_Reactor.Meltdown" + name, English = text });
}

// Only the master starts the reactor when the elevator arrives, as MeltdownTests checks for both
// values.
SNet.IsMaster = true;
var reactorTerminal = new LG_ComputerTerminal { SyncID = 101, ItemKey = "TERMINAL_101" };
reactorTerminal.m_command.Commands.AddRange(new[] { TERM_Command.HideFog, TERM_Command.VERIFY_REACTOR });
var otherTerminal = new LG_ComputerTerminal { SyncID = 202, ItemKey = "TERMINAL_202", LocalLogs = { "CORE_CODE.LOG" } };
// Both terminals in zone 2 hold the log, but only TERMINAL_303 is named by a wave, so only it
// loses the log and gets linked. The wave gives the file name in lower case, and the tests show
// that the match ignores case.
var verifyTerminal = new LG_ComputerTerminal { SyncID = 303, ItemKey = "TERMINAL_303", LocalLogs = { "CORE_CODE.LOG" } };
Builder.CurrentFloor = new LG_Floor { Zones = { new LG_Zone { LocalIndex = eLocalZoneIndex.Zone_2, TerminalsSpawnedInZone = { otherTerminal, verifyTerminal } } } };
// The first wave has no verification terminal, so its code becomes the reactor terminal's SyncID
// 101. The second wave's code becomes 303, so the override codes print as [101, 303].
var waves = new[] { new ReactorWaveData(), new ReactorWaveData { HasVerificationTerminal = true, ZoneForVerification = 2, VerificationTerminalSerial = "TERMINAL_303", VerificationTerminalFileName = "core_code.log" } };
// The "[Meltdown]" tag in the objective name is what turns the meltdown changes on; a name without
// it leaves the level as built.
WardenObjectiveManager.Objectives[LG_LayerType.MainLayer] = new WardenObjectiveDataBlock { name = "Reactor Startup [Meltdown]", ReactorWaves = waves.ToList() };
var vitalLight = new LG_Light { m_category = LG_Light.LightCategory.VitalObjective };
var node = new AIG_CourseNode { m_lightsInNode = { vitalLight, new LG_Light() } };
var reactor = new LG_WardenObjective_Reactor { name = "Reactor", m_terminal = reactorTerminal, SpawnNode = node, m_waveCountMax = 2, m_overrideCodes = new[] { "ALPHA", "BRAVO" } };
// The build takes the vital-objective light out of this collection, so the light line shows only
// General.
reactor.m_lightCollection.m_lights.AddRange(node.m_lightsInNode);
reactor.OnBuildDone();
Console.WriteLine($"4. Reactor '{reactor.name}', override codes [{string.Join(", ", reactor.m_overrideCodes)}]");
foreach (var terminal in new[] { reactorTerminal, otherTerminal, verifyTerminal })
{
    Console.WriteLine($"4. {terminal.ItemKey}: linked {terminal.ConnectedReactor == reactor}, logs [{string.Join(", ", terminal.LocalLogs)}], commands [{string.Join(", ", terminal.m_command.Commands)}]");
}
Console.WriteLine($"4. Reactor light collection: [{string.Join(", ", reactor.m_lightCollection.m_lights.Select(l => l.m_category))}]");

// Runs the handler that the build registered. As master, it removes HideFog and VERIFY_REACTOR
// from the reactor terminal and asks the reactor to StartInitiateSequence.
ElevatorRide.OnElevatorHasArrived.Invoke();
Console.WriteLine($"5. Elevator arrived: reactor terminal commands [{string.Join(", ", reactorTerminal.m_command.Commands)}], reactor asked to [{string.Join(", ", reactor.Interactions)}]");

// This is the second and last wave, and it has a verification terminal, so the Verify message
// names TERMINAL_303.
reactor.m_currentWaveCount = 2;
reactor.m_currentWaveData = waves[1];
reactor.m_currentWaveProgress = 0.25f;
foreach (var status in new[] { eReactorStatus.Startup_Intro, eReactorStatus.WaveActive, eReactorStatus.Verify, eReactorStatus.Complete })
{
    // One second per step is more than the 150 ms the vital light waits between colour changes, so
    // its colour can change on every step.
    Clock.Time += 1f;
    reactor.m_currentState.status = status;
    reactor.Update();
    Console.WriteLine($"6. {status}: message '{reactor.GUIMessage}', vital light {vitalLight.m_color}");
}

reactor.OnTerminalStartupSequenceVerify();
Console.WriteLine($"7. Verified: sounds posted [{string.Join(", ", reactor.m_sound.Posted)}]");

// The linked terminal's UNSTUCK_REACTOR should reach the game as VERIFY_REACTOR with 303, which is
// the code of the current wave 2.
verifyTerminal.m_command.ReceiveCommand(TERM_Command.UNSTUCK_REACTOR, "");
Console.WriteLine($"8. {verifyTerminal.ItemKey} received {verifyTerminal.m_command.ReceivedCommand} {verifyTerminal.m_command.ReceivedParam1}");
