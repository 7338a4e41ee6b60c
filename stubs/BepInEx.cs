// Stand-in for the BepInEx plugin loader: the plugin attribute and base class, and the loader's one
// step that creates each plugin and enables it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) { }
    }

    public class BaseUnityPlugin : MonoBehaviour { }

    public static class Chainloader
    {
        // Creates each class of the assembly marked [BepInPlugin] and calls its OnEnable, as Unity would.
        public static List<BaseUnityPlugin> LoadPlugins(Assembly assembly) =>
            assembly.GetTypes().Where(type => type.GetCustomAttribute<BepInPlugin>() != null).Select(type =>
            {
                var plugin = (BaseUnityPlugin)Activator.CreateInstance(type, true);
                type.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(plugin, null);
                return plugin;
            }).ToList();
    }
}
