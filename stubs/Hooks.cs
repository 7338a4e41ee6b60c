// Stand-in for the hook namespace `On` that the loader generates for the game's methods: for each
// hooked method the delegate types orig_X and hook_X, and a static field that `+=` adds a hook to.
using System;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;

namespace On
{
    public static class Hooks
    {
        // Wraps a method's own body in the hooks added to it, each handed the one inside it as orig.
        public static T Chain<T>(Delegate hooks, T body) where T : Delegate
        {
            var args = typeof(T).GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            foreach (var hook in hooks?.GetInvocationList() ?? new Delegate[0])
            {
                // A fresh wrapper is compiled on every call of the hooked method, where MonoMod
                // patches the method once when a hook is added. Later hooks still wrap earlier
                // ones, so the newest hook runs first.
                body = Expression.Lambda<T>(Expression.Invoke(Expression.Constant(hook), args.Prepend<Expression>(Expression.Constant(body))), args).Compile();
            }
            return body;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static hook_OnModsInit OnModsInit;

        public delegate void orig_PostModsInit(global::RainWorld self);
        public delegate void hook_PostModsInit(orig_PostModsInit orig, global::RainWorld self);
        public static hook_PostModsInit PostModsInit;
    }

    public static class Player
    {
        public delegate void orig_ctor(global::Player self, AbstractCreature abstractCreature, World world);
        public delegate void hook_ctor(orig_ctor orig, global::Player self, AbstractCreature abstractCreature, World world);
        public static hook_ctor ctor;

        public delegate void orig_Jump(global::Player self);
        public delegate void hook_Jump(orig_Jump orig, global::Player self);
        public static hook_Jump Jump;

        public delegate void orig_UpdateBodyMode(global::Player self);
        public delegate void hook_UpdateBodyMode(orig_UpdateBodyMode orig, global::Player self);
        public static hook_UpdateBodyMode UpdateBodyMode;

        public delegate void orig_UpdateAnimation(global::Player self);
        public delegate void hook_UpdateAnimation(orig_UpdateAnimation orig, global::Player self);
        public static hook_UpdateAnimation UpdateAnimation;

        public delegate float orig_DeathByBiteMultiplier(global::Player self);
        public delegate float hook_DeathByBiteMultiplier(orig_DeathByBiteMultiplier orig, global::Player self);
        public static hook_DeathByBiteMultiplier DeathByBiteMultiplier;

        public delegate bool orig_SpearStick(global::Player self, Weapon source, float dmg, BodyChunk chunk, PhysicalObject.Appendage.Pos appPos, Vector2 direction);
        public delegate bool hook_SpearStick(orig_SpearStick orig, global::Player self, Weapon source, float dmg, BodyChunk chunk, PhysicalObject.Appendage.Pos appPos, Vector2 direction);
        public static hook_SpearStick SpearStick;

        public delegate void orig_TerrainImpact(global::Player self, int chunk, RWCustom.IntVector2 direction, float speed, bool firstContact);
        public delegate void hook_TerrainImpact(orig_TerrainImpact orig, global::Player self, int chunk, RWCustom.IntVector2 direction, float speed, bool firstContact);
        public static hook_TerrainImpact TerrainImpact;

        public delegate void orig_Update(global::Player self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
        public static hook_Update Update;
    }
}
