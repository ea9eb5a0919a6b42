// The part of the host that starts the plug-in, standing in for BepInEx and Unity: BepInEx finds
// the plug-in's class by its [BepInPlugin] attribute and creates it, and Unity sends it Awake.
using System;
using System.Linq;
using System.Reflection;
using BepInEx;

public static class Host
{
    public static void Main()
    {
        Start();
    }

    /// <summary>Loads the plug-in's assembly, creates its plug-in class and sends it Awake the way
    /// Unity sends a message: by reflection on the private method.</summary>
    public static BaseUnityPlugin Start()
    {
        Assembly assembly = Assembly.Load("CloverPlusPlus");
        Type type = assembly.GetTypes().Single(t => t.GetCustomAttribute<BepInPlugin>() != null);
        var plugin = (BaseUnityPlugin)Activator.CreateInstance(type);
        type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);
        return plugin;
    }
}
