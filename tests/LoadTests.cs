/*
 * Checks the loading side of the plugin: that loading puts a patch owned by "Modulation" on each
 * of six game methods, that scanner prefabs get their speeds rewritten, and that the door patch
 * opens only locked doors. Each test loads through Level.LoadPlugin, so the patches go on once
 * however many tests run. Parallel runs are off because every test shares static game state.
 */
using System.Linq;
using ChainedPuzzles;
using HarmonyLib;
using LevelGeneration;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Modulation.Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadAppliesEveryPatchClassToItsGameMethod()
        {
            Level.LoadPlugin();
            var reactor = typeof(LG_WardenObjective_Reactor);
            var targets = new[]
            {
                AccessTools.Method(typeof(ChainedPuzzleManager), "OnAssetsLoaded"),
                AccessTools.Method(typeof(LG_SecurityDoor), "OpenLockedSecurityDoor"),
                AccessTools.Method(reactor, "OnBuildDone"),
                AccessTools.Method(reactor, "Update"),
                AccessTools.Method(reactor, "OnTerminalStartupSequenceVerify"),
                AccessTools.Method(typeof(LG_ComputerTerminalCommandInterpreter), "ReceiveCommand"),
            };
            // GetPatchInfo lists the owner IDs of the patches on a method, so a method this plugin
            // has not patched fails here.
            Assert.All(targets, m => Assert.Contains("Modulation", Harmony.GetPatchInfo(m).Owners));
        }

        [Fact]
        public void ListedScannersTakeIndexThreeSpeedOthersKeepTheirOwn()
        {
            Level.LoadPlugin();
            var manager = new ChainedPuzzleManager();
            // Uses the same eleven indices as the example, and all of them start with speeds 1, 2,
            // 3, 4.
            foreach (uint index in new uint[] { 10, 11, 12, 6, 8, 13, 32, 17, 18, 14, 5 })
            {
                var prefab = new GameObject();
                prefab.AddComponent<CP_PlayerScanner>().m_scanSpeeds = new[] { 1f, 2f, 3f, 4f };
                manager.m_puzzleComponentPrefabs[index] = prefab;
            }
            manager.OnAssetsLoaded();
            var speeds = manager.m_puzzleComponentPrefabs.ToDictionary(p => p.Key, p => p.Value.GetComponent<CP_PlayerScanner>().m_scanSpeeds);
            // Every listed index except 5 ends up with the value at position 3, which is 4, in all
            // four entries. Index 5 is left as it was.
            Assert.All(speeds.Where(p => p.Key != 5), p => Assert.Equal(new[] { 4f, 4f, 4f, 4f }, p.Value));
            Assert.Equal(new[] { 1f, 2f, 3f, 4f }, speeds[5]);
        }

        /// <summary>
        /// Each of the five locked statuses opens the door, while plain Closed does not.
        /// </summary>
        [Theory]
        [InlineData(eDoorStatus.Closed_LockedWithPowerGenerator, true)]
        [InlineData(eDoorStatus.Closed_LockedWithChainedPuzzle, true)]
        [InlineData(eDoorStatus.Closed_LockedWithChainedPuzzle_Alarm, true)]
        [InlineData(eDoorStatus.Closed_LockedWithBulkheadDC, true)]
        [InlineData(eDoorStatus.Closed_LockedWithNoKey, true)]
        [InlineData(eDoorStatus.Closed, false)]
        public void OnlyLockedDoorsAreAskedToOpen(eDoorStatus status, bool opens)
        {
            Level.LoadPlugin();
            var door = new LG_SecurityDoor { LastStatus = status };
            door.OpenLockedSecurityDoor();
            Assert.Equal(opens ? new[] { eDoorInteractionType.Open } : new eDoorInteractionType[0], door.m_sync.Interactions);
        }
    }
}
