/*
 * Points a Harmony patch class at the AIG_CourseNode.LayerType property getter.
 */
using AIGraph;
using GameData;
using HarmonyLib;
using LevelGeneration;
namespace Modulation
{
    [HarmonyPatch(typeof(AIG_CourseNode), nameof(AIG_CourseNode.LayerType), MethodType.Getter)]
    class Patch_Dimension_LinkToLayer
    {
    }
}
