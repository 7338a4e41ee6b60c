// Stand-in for the host game: the types and members the mod's hooks touch, with plain bodies that
// record their effects; no physics, drawing, sound or AI. Each hooked method runs its hooks.
using System;
using System.Collections.Generic;
using UnityEngine;
using static On.Hooks;

public class RainWorld
{
    public void OnModsInit() => Chain<On.RainWorld.orig_OnModsInit>(On.RainWorld.OnModsInit, self => { })(this);
    public void PostModsInit() => Chain<On.RainWorld.orig_PostModsInit>(On.RainWorld.PostModsInit, self => { })(this);
}

public static class ModManager
{
    public static List<Mod> ActiveMods = new();

    public class Mod { public string id; }
}

public class SlugcatStats
{
    public class Name
    {
        public string value;

        public Name(string value) { this.value = value; }
    }
}

public class AbstractCreature { public SlugcatStats.Name slugcat; }

public class World { }

public class BodyChunk
{
    public int index;
    public Vector2 pos, vel;
    public float rad = 5f, mass = 1f, submersion;
}

public class PhysicalObject
{
    public Room room;
    public BodyChunk[] bodyChunks = { new() { index = 0 }, new() { index = 1 } };
    public float waterFriction;

    public BodyChunk mainBodyChunk => bodyChunks[0];

    // Tiles are 20 wide; those below the room's floor are solid.
    public bool IsTileSolid(int chunk, int relX, int relY) => room != null && bodyChunks[chunk].pos.y + relY * 20f < room.floor;

    public class Appendage { public class Pos { } }
}

public class Weapon : PhysicalObject { }

public class Creature : PhysicalObject
{
    public int stun;
    public bool dead;

    public void Stun(int st) => stun = st;
    public void Die() => dead = true;
}

public class Spider : Creature { }

public class Leech : Creature { }

public class Player : Creature
{
    public enum AnimationIndex { None, DeepSwim }
    public enum BodyModeIndex { Default, Crawl }
    public struct InputPackage { public bool jmp, pckp; }

    public SlugcatStats.Name SlugCatClass;
    public AnimationIndex animation;
    public BodyModeIndex bodyMode;
    // This update's buttons, then the last update's.
    public InputPackage[] input = new InputPackage[2];
    public float jumpBoost;
    public float[] dynamicRunSpeed = new float[2];
    public int saintStagger;

    public Player(AbstractCreature abstractCreature, World world) =>
        Chain<On.Player.orig_ctor>(On.Player.ctor, (self, creature, w) => self.SlugCatClass = creature.slugcat)(this, abstractCreature, world);

    public void Jump() => Chain<On.Player.orig_Jump>(On.Player.Jump, self => self.jumpBoost = 8f)(this);
    public void UpdateBodyMode() => Chain<On.Player.orig_UpdateBodyMode>(On.Player.UpdateBodyMode, self => self.dynamicRunSpeed[0] = self.dynamicRunSpeed[1] = 1f)(this);
    public void UpdateAnimation() => Chain<On.Player.orig_UpdateAnimation>(On.Player.UpdateAnimation, self => self.waterFriction = 0.9f)(this);
    public float DeathByBiteMultiplier() => Chain<On.Player.orig_DeathByBiteMultiplier>(On.Player.DeathByBiteMultiplier, self => 1f)(this);
    public bool SpearStick(Weapon source, float dmg, BodyChunk chunk, PhysicalObject.Appendage.Pos appPos, Vector2 direction) =>
        Chain<On.Player.orig_SpearStick>(On.Player.SpearStick, (self, s, d, c, a, v) => true)(this, source, dmg, chunk, appPos, direction);
    public void TerrainImpact(int chunk, RWCustom.IntVector2 direction, float speed, bool firstContact) =>
        Chain<On.Player.orig_TerrainImpact>(On.Player.TerrainImpact, (self, c, d, s, f) => { })(this, chunk, direction, speed, firstContact);
    public void Update(bool eu) => Chain<On.Player.orig_Update>(On.Player.Update, (self, e) => { })(this, eu);
    public void SaintStagger(int time) => saintStagger = time;
}

public class Room
{
    public float floor = float.NegativeInfinity;
    public List<PhysicalObject>[] physicalObjects = { new() };
    public List<object> objects = new();
    public List<SoundID> sounds = new();

    // Records the object; a physical one is also placed in the room.
    public void AddObject(object obj)
    {
        objects.Add(obj);
        if (obj is PhysicalObject physicalObject)
        {
            physicalObject.room = this;
            physicalObjects[0].Add(physicalObject);
        }
    }

    /// <summary>
    /// This only records the id and ignores pos, while Rain World's Room.PlaySound plays the sound
    /// at that position.
    /// </summary>
    public void PlaySound(SoundID soundId, Vector2 pos) => sounds.Add(soundId);
}

public enum SoundID { Snail_Warning_Click, Snail_Pop }

/// <summary>
/// This ignores its arguments. In Rain World a WaterDrip is a drop that starts at pos and moves
/// with vel.
/// </summary>
public class WaterDrip { public WaterDrip(Vector2 pos, Vector2 vel, bool waterColor) { } }

/// <summary>
/// This ignores its arguments. In Rain World a ShockWave is a visual effect drawn at pos.
/// </summary>
public class ShockWave { public ShockWave(Vector2 pos, float size, float intensity, int lifeTime, bool highLayer) { } }

namespace RWCustom
{
    public struct IntVector2
    {
        public int x, y;

        public IntVector2(int x, int y) { this.x = x; this.y = y; }
    }

    public static class Custom
    {
        // 0 degrees points up, 90 to the right.
        public static Vector2 DegToVec(float deg) => new((float)Math.Sin(deg * Math.PI / 180.0), (float)Math.Cos(deg * Math.PI / 180.0));
        public static Vector2 DirVec(Vector2 from, Vector2 to) => (to - from).normalized;
        public static bool DistLess(Vector2 a, Vector2 b, float dist) => Vector2.Distance(a, b) < dist;
    }
}
