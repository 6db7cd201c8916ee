using System.Linq;
using ChainedPuzzles;
using HarmonyLib;
using LevelGeneration;
using Modulation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Modulation.Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadAppliesEveryPatchClassToItsGameMethod()
        {
            new EntryPoint().Load();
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
            Assert.All(targets, m => Assert.Contains("Modulation", Harmony.GetPatchInfo(m).Owners));
        }
    }
}
