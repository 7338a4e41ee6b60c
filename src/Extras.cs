using System;
using UnityEngine;

static class Extras // highly recommend to keep in all mods for debug and error logging
{
    /// <summary>
    /// Guards against the hook running the resource callback more than once when mods are
    /// initialized again.
    /// </summary>
    static bool _initialized;

    public static On.RainWorld.hook_OnModsInit WrapInit(Action<RainWorld> loadResources) => delegate (On.RainWorld.orig_OnModsInit orig, RainWorld self) {
        orig(self);
        try
        {
            // Set before the call so a throwing callback is still not retried later.
            if (!_initialized)
            {
                _initialized = true;
                loadResources(self);
            }
        }
        catch (Exception e) { Debug.LogException(e); }
    };
}
