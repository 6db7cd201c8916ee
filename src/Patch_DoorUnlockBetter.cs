/*
 * Runs after OpenLockedSecurityDoor. It reads the door's LastStatus, and if that is one of five
 * closed-and-locked states, it requests an Open interaction through the door's sync object with
 * both float arguments at zero. Any other status leaves the door untouched.
 */
using HarmonyLib;
using LevelGeneration;

namespace Modulation
{
    [HarmonyPatch(typeof(LG_SecurityDoor), nameof(LG_SecurityDoor.OpenLockedSecurityDoor))]
    class Patch_DoorUnlockBetter
    {
        static void Postfix(LG_SecurityDoor __instance)
        {
            var status = __instance.LastStatus;
            var shouldOpen = status == eDoorStatus.Closed_LockedWithPowerGenerator || status == eDoorStatus.Closed_LockedWithChainedPuzzle || status == eDoorStatus.Closed_LockedWithChainedPuzzle_Alarm || status == eDoorStatus.Closed_LockedWithBulkheadDC || status == eDoorStatus.Closed_LockedWithNoKey;

            if (shouldOpen)
            {
                __instance.m_sync.AttemptDoorInteraction(eDoorInteractionType.Open, 0f, 0f);
            }
        }
    }
}
