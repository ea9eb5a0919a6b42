using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using HarmonyLib;
using Xunit;

// The game's state is static and Harmony's patches are process-wide: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CloverPlusPlus.Tests
{
    internal static class PluginStart
    {
        /// <summary>Starts the plug-in once for the whole run, as the example host does.</summary>
        [ModuleInitializer]
        internal static void StartPlugin() => Host.Start();
    }

    public class StartTests
    {
        [Fact]
        public void StartAppliesEveryPatchClassUnderThePluginsOwnerId()
        {
            Type[] patchClasses = typeof(Plugin).Assembly.GetTypes().Where(t => t.IsDefined(typeof(HarmonyPatch), false)).ToArray();
            Assert.NotEmpty(patchClasses);
            foreach (Type patchClass in patchClasses)
            {
                HarmonyMethod target = HarmonyMethod.Merge(HarmonyMethodExtensions.GetFromType(patchClass));
                MethodBase original = AccessTools.Method(target.declaringType, target.methodName, target.argumentTypes);
                Assert.Contains(Plugin.PLUGIN_GUID, Harmony.GetPatchInfo(original).Owners);
            }
        }
    }
}
