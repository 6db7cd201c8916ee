/*
 * BepInEx IL2CPP plugin entry point. Load creates one Harmony instance and applies every Harmony
 * patch class in this assembly through PatchAll.
 */
using BepInEx;
using HarmonyLib;
using Modulation;
using UnityEngine;

namespace Modulation
{
    [BepInPlugin("Modulation", "Modulation", "1.0.0")]
    [BepInDependency("com.dak.MTFO")]
    public class EntryPoint : BepInEx.IL2CPP.BasePlugin
    {
        private Harmony m_Harmony;
        public override void Load()
        {
            m_Harmony = new Harmony("Modulation");
            m_Harmony.PatchAll();
        }
    }
}
