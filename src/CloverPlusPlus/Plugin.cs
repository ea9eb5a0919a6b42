/*
 * BepInEx entry point. On Awake it exposes the plugin logger statically, then applies every
 * Harmony patch class in this assembly, using the plugin GUID as the Harmony id.
 */
using HarmonyLib;
using BepInEx;
using BepInEx.Logging;

namespace CloverPlusPlus
{
    [BepInPlugin(PLUGIN_GUID, PLUGIN_NAME, PLUGIN_VERSION)]
    public class Plugin : BaseUnityPlugin
    {
        public const string PLUGIN_GUID = "com.cloverpit.cloverplusplus";
        public const string PLUGIN_NAME = "CloverPlusPlus";
        public const string PLUGIN_VERSION = "1.0.0";
        internal static ManualLogSource Logger;

        private void Awake()
        {
            Logger = base.Logger;
            Logger.LogInfo($"[{PLUGIN_NAME}] Initializing {PLUGIN_NAME} v{PLUGIN_VERSION}...");

            var harmony = new Harmony(PLUGIN_GUID);
            // PatchAll scans this assembly for HarmonyPatch attributes, so a new patch class needs
            // only the attribute to be applied.
            harmony.PatchAll();

            Logger.LogInfo($"[{PLUGIN_NAME}] All patches applied successfully!");
        }
    }
}
