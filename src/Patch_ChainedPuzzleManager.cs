/*
 * Runs after the chained puzzle manager loads its assets. For each listed player scanner prefab,
 * it rewrites the scan speed table so slots 0 to 2 take the value already in slot 3.
 */
using HarmonyLib;
using ChainedPuzzles;

namespace Modulation
{
    [HarmonyPatch(typeof(ChainedPuzzleManager), "OnAssetsLoaded")]
    class Patch_ChainedPuzzleManager
    {
        static void Postfix(ChainedPuzzleManager __instance)
        {
            var prefabs = __instance.m_puzzleComponentPrefabs;
            // These are indices into m_puzzleComponentPrefabs, and each listed prefab is expected
            // to carry a CP_PlayerScanner component.
            uint[] scannerIndices = { 10, 11, 12, 6, 8, 13, 32, 17, 18, 14 };

            foreach (uint index in scannerIndices)
            {
                var playerScanner = prefabs[index].GetComponent<CP_PlayerScanner>();
                // Slot 3 is read once before any write, so all four slots end equal. The edit
                // changes the prefab's component rather than a spawned instance.
                var speed = playerScanner.m_scanSpeeds[3];
                playerScanner.m_scanSpeeds[0] = speed;
                playerScanner.m_scanSpeeds[1] = speed;
                playerScanner.m_scanSpeeds[2] = speed;
                playerScanner.m_scanSpeeds[3] = speed;
            }
            
        }
    }
}
