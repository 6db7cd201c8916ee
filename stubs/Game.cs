// Stand-in for the game: the types and members that the Patch_*.cs files use, in the namespaces
// that they import. Each method a patch names is here, empty, for the host to call; what the
// plugin asks of the game is kept in a public field a caller can read, and the look-ups work on
// data that the host fills.
using System;
using System.Collections.Generic;
using AIGraph;
using GameData;
using LevelGeneration;
using UnhollowerBaseLib;
using UnityEngine;

public static class Clock
{
    public static float Time;
}

public static class ElevatorRide
{
    public static Il2CppSystem.Action OnElevatorHasArrived;
}

public static class WardenObjectiveManager
{
    public static readonly Dictionary<LG_LayerType, WardenObjectiveDataBlock> Objectives = new();

    public static WardenObjectiveDataBlock ActiveWardenObjective(LG_LayerType layer) => Objectives[layer];
}

public static class ColorExt
{
    public static Color Hex(string hex)
    {
        int rgb = Convert.ToInt32(hex.TrimStart('#'), 16);
        return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f, 1f);
    }
}

public class CellSoundPlayer
{
    public readonly List<uint> Posted = new();

    /// <summary>
    /// Only the ID is recorded and isGlobal is dropped, where the game's player posts the sound
    /// event.
    /// </summary>
    public void Post(uint eventID, bool isGlobal) => Posted.Add(eventID);
}

public class Dimension
{
    public eDimensionIndex DimensionIndex;
}

public enum ePUIMessageStyle { Default, Objective_Recall }

public enum TERM_Command { HideFog, VERIFY_REACTOR, UNSTUCK_REACTOR }

namespace SNetwork
{
    public static class SNet
    {
        public static bool IsMaster;
    }
}

namespace Localization
{
    public static class Text
    {
        public static string Get(uint id) => TextDataBlock.Blocks.Find(b => b.persistentID == id)?.English;
    }
}

namespace GameData
{
    public class TextDataBlock
    {
        public static readonly List<TextDataBlock> Blocks = new();
        public uint persistentID;
        public string name;
        public string English;

        public static uint GetBlockID(string name) => Blocks.Find(b => b.name == name)?.persistentID ?? 0u;
    }

    public class WardenObjectiveDataBlock
    {
        public string name;
        public List<ReactorWaveData> ReactorWaves = new();
    }

    public class ReactorWaveData
    {
        public bool HasVerificationTerminal;
        public int ZoneForVerification;
        public string VerificationTerminalSerial;
        public string VerificationTerminalFileName;
    }
}

namespace AIGraph
{
    public class AIG_CourseNode
    {
        public LG_LayerType LayerType { get; set; }
        public Dimension m_dimension = new();
        public List<LG_Light> m_lightsInNode = new();
    }
}

namespace ChainedPuzzles
{
    public class ChainedPuzzleManager
    {
        public Dictionary<uint, GameObject> m_puzzleComponentPrefabs = new();

        public void OnAssetsLoaded()
        {
        }
    }

    public class CP_PlayerScanner : Component
    {
        public float[] m_scanSpeeds;
    }
}

namespace LevelGeneration
{
    public enum LG_LayerType { MainLayer }

    public enum eDimensionIndex { Reality }

    public enum eLocalZoneIndex { Zone_0, Zone_1, Zone_2 }

    public enum eDoorStatus { Closed, Closed_LockedWithPowerGenerator, Closed_LockedWithChainedPuzzle, Closed_LockedWithChainedPuzzle_Alarm, Closed_LockedWithBulkheadDC, Closed_LockedWithNoKey }

    public enum eDoorInteractionType { Open }

    public enum eReactorStatus { Idle, Startup_Intro, WaveActive, Verify, Complete, Shutdown_InProgress }

    public enum eReactorInteraction { StartInitiateSequence }

    public struct pReactorState
    {
        public eReactorStatus status;
    }

    public static class Builder
    {
        public static LG_Floor CurrentFloor;
    }

    public class LG_Floor
    {
        public readonly List<LG_Zone> Zones = new();

        public bool TryGetZoneByLocalIndex(eDimensionIndex dimensionIndex, LG_LayerType layerType, eLocalZoneIndex localIndex, out LG_Zone zone)
        {
            zone = Zones.Find(z => z.DimensionIndex == dimensionIndex && z.Layer == layerType && z.LocalIndex == localIndex);
            return zone != null;
        }
    }

    public class LG_Zone
    {
        public eDimensionIndex DimensionIndex;
        public LG_LayerType Layer;
        public eLocalZoneIndex LocalIndex;
        public Il2CppSystem.Collections.Generic.List<LG_ComputerTerminal> TerminalsSpawnedInZone = new();
    }

    public class LG_Light
    {
        public enum LightCategory { General, VitalObjective }

        public LightCategory m_category;
        public Color m_color;

        public void ChangeColor(Color color) => m_color = color;
    }

    public class LG_LightCollection
    {
        public readonly List<LG_Light> m_lights = new();

        public void RemoveLights(Il2CppReferenceArray<LG_Light> lights)
        {
            foreach (var light in lights)
            {
                m_lights.Remove(light);
            }
        }
    }

    public class LG_SecurityDoor
    {
        public eDoorStatus LastStatus;
        public LG_Door_Sync m_sync = new();

        public void OpenLockedSecurityDoor()
        {
        }
    }

    public class LG_Door_Sync
    {
        public readonly List<eDoorInteractionType> Interactions = new();

        public void AttemptDoorInteraction(eDoorInteractionType interaction, float timer, float delay) => Interactions.Add(interaction);
    }

    public class LG_ComputerTerminal
    {
        public LG_ComputerTerminalCommandInterpreter m_command;
        public uint SyncID;
        public string ItemKey;
        public LG_WardenObjective_Reactor ConnectedReactor;
        public readonly List<string> LocalLogs = new();

        public LG_ComputerTerminal()
        {
            m_command = new LG_ComputerTerminalCommandInterpreter { m_terminal = this };
        }

        public void RemoveLocalLog(string fileName) => LocalLogs.Remove(fileName);

        public void TrySyncSetCommandRemoved(TERM_Command cmd) => m_command.Commands.Remove(cmd);
    }

    public class LG_ComputerTerminalCommandInterpreter
    {
        public LG_ComputerTerminal m_terminal;
        public readonly List<TERM_Command> Commands = new();
        public TERM_Command ReceivedCommand;
        public string ReceivedParam1;

        public bool HasRegisteredCommand(TERM_Command cmd) => Commands.Contains(cmd);

        public void AddCommand(TERM_Command cmd, string command, string help) => Commands.Add(cmd);

        public void ReceiveCommand(TERM_Command cmd, string param1)
        {
            ReceivedCommand = cmd;
            ReceivedParam1 = param1;
        }
    }

    public class LG_WardenObjective_Reactor : Component
    {
        public LG_ComputerTerminal m_terminal;
        public AIG_CourseNode SpawnNode;
        public LG_LightCollection m_lightCollection = new();
        public CellSoundPlayer m_sound = new();
        public int m_waveCountMax;
        public string[] m_overrideCodes;
        public pReactorState m_currentState;
        public float m_currentWaveProgress;
        public int m_currentWaveCount;
        public ReactorWaveData m_currentWaveData;
        public readonly List<eReactorInteraction> Interactions = new();
        public string GUIMessage;

        public string CurrentStateOverrideCode => m_overrideCodes[m_currentWaveCount - 1];

        public void OnBuildDone()
        {
        }

        public void Update()
        {
        }

        public void OnTerminalStartupSequenceVerify()
        {
        }

        public void AttemptInteract(eReactorInteraction interaction, float timestamp) => Interactions.Add(interaction);

        public void SetGUIMessage(bool visible, string message, ePUIMessageStyle style, bool printTimerInText, string timerPrefix, string timerSuffix) => GUIMessage = message;
    }
}
