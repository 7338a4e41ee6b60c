/*
 * Gives the "Snailcat" slugcat its abilities by hooking player methods: a higher jump, faster
 * crawling, less drag while deep-swimming, a zero bite-death multiplier, and spears that do not
 * stick in its second body chunk. The constructor hook attaches a SnailCatInfo to each Snailcat,
 * and the Update and TerrainImpact hooks drive it. Pressing jump and pickup together starts a
 * countdown that ends in a pop, and a hard landing pops at once. The pop pushes and stuns nearby
 * creatures and flings the player. DressMySlugcat sprites are registered once after mod init, but
 * only if that mod is active.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using RWCustom;
using BepInEx;
using System.Linq;
using DressMySlugcat;
using System.Runtime.CompilerServices;
using SlugBase.Features;
using Random = UnityEngine.Random;

namespace Snailcatproject;

[BepInPlugin(MOD_ID, "Snailcat", "0.1.0")]
class Plugin : BaseUnityPlugin
{
    private const string MOD_ID = "torvevan.snailcatproject";
    /// <summary>
    /// The value is read per player in the jump hook, which multiplies jumpBoost by one plus this
    /// value, so 0.5 gives 1.5 times the boost.
    /// </summary>
    public static readonly PlayerFeature<float> SuperJump = FeatureTypes.PlayerFloat("snailcatproject/super_jump");

    /// <summary>
    /// The flag is set before the setup runs, so a later PostModsInit call, or a retry after an
    /// exception, skips the setup.
    /// </summary>
    public static bool IsPostInit;
    /// <summary>
    /// Holds one SnailCatInfo per Snailcat player, keyed weakly by the Player, so an entry lasts
    /// only as long as its player is alive.
    /// </summary>
    public static ConditionalWeakTable<Player, SnailCatInfo> SnailCatCWT = new ConditionalWeakTable<Player, SnailCatInfo>();

    public void OnEnable()
    {
        // WrapInit runs LoadResources once, after the original OnModsInit, and logs any exception
        // instead of letting it escape.
        On.RainWorld.OnModsInit += Extras.WrapInit(LoadResources);
        On.Player.Jump += Player_Jump;
        On.Player.UpdateBodyMode += PlayerOnUpdateBodyMode;
        On.Player.UpdateAnimation += PlayerSwim;
        On.Player.DeathByBiteMultiplier += DeathByBiteMultiplier;
        On.Player.SpearStick += Player_SpearStick;
        On.Player.TerrainImpact += Player_TerrainImpact;
        On.Player.Update += Player_Update;
        On.Player.ctor += Player_ctor;
        On.RainWorld.PostModsInit += RainWorld_PostModsInit;
    }

    void LoadResources(RainWorld rainWorld) { }

    private void RainWorld_PostModsInit(On.RainWorld.orig_PostModsInit orig, RainWorld self)
    {
        orig(self);
        try
        {
            if (IsPostInit) return;
            IsPostInit = true;

            if (ModManager.ActiveMods.Any(mod => mod.id == "dressmyslugcat")) { SetupDMSSprites(); }

            Debug.Log("Plugin dressmyslugcat.snailcat is loaded!");
        }
        catch (Exception ex) { Debug.LogException(ex); }
    }

    public void SetupDMSSprites()
    {
        string spriteSheetID = "torvevan.snailcat";

        // Registers one default customization for each of player numbers 0 to 3, all using the
        // same sheet for the five body parts.
        for (int playerNumber = 0; playerNumber < 4; playerNumber++)
        {
            SpriteDefinitions.AddSlugcatDefault(new Customization
            {
                Slugcat = "Snailcat",
                PlayerNumber = playerNumber,
                CustomSprites = new List<CustomSprite>
                {
                    new() { Sprite = "HEAD", SpriteSheetID = spriteSheetID },
                    new() { Sprite = "BODY", SpriteSheetID = spriteSheetID },
                    new() { Sprite = "ARMS", SpriteSheetID = spriteSheetID },
                    new() { Sprite = "HIPS", SpriteSheetID = spriteSheetID },
                    new() { Sprite = "TAIL", SpriteSheetID = spriteSheetID }
                }
            });
        }
    }

    void Player_Jump(On.Player.orig_Jump orig, Player self)
    {
        orig(self);

        // Use the feature value
        if (SuperJump.TryGet(self, out var superJumpFloat))
        {
            // This runs after the original so it scales the boost the original set. With a feature
            // value of 0.5, a boost of 8 becomes 12.
            self.jumpBoost *= 1f + superJumpFloat;
        }
    }

    public float DeathByBiteMultiplier(On.Player.orig_DeathByBiteMultiplier orig, Player self)
    {
        // A Snailcat gets a multiplier of 0, and the original is not called.
        if (self.SlugCatClass.value == "Snailcat")
            return 0f;

        return orig(self);
    }
    private bool Player_SpearStick(On.Player.orig_SpearStick orig, Player self, Weapon source, float dmg, BodyChunk chunk, PhysicalObject.Appendage.Pos appPos, Vector2 direction)
    {
        // Chunk 1 is the player's second body chunk. Returning false reports that the spear did
        // not stick, and the original is skipped.
        if (self.SlugCatClass.value == "Snailcat" && chunk.index == 1)
            return false;

        return orig(self, source, dmg, chunk, appPos, direction);
    }

    private void Player_TerrainImpact(On.Player.orig_TerrainImpact orig, Player self, int chunk, IntVector2 direction, float speed, bool firstContact)
    {
        orig(self, chunk, direction, speed, firstContact);

        if (SnailCatCWT.TryGetValue(self, out var snailInfo))
        {
            // Only players with an entry reach this call, which pops when speed is above 50.
            snailInfo.TerrainImpact(speed);
        }
    }

    private void PlayerSwim(On.Player.orig_UpdateAnimation orig, Player self)
    {
        orig(self);

        if (self.SlugCatClass.value == "Snailcat")
        {
            if (self.animation == Player.AnimationIndex.DeepSwim)
            {
                // This is set after the original animation update, so it overrides whatever
                // friction that update left.
                self.waterFriction = 0.97f;
            }
        }
    }

    private void PlayerOnUpdateBodyMode(On.Player.orig_UpdateBodyMode orig, Player self)
    {
        orig(self);

        if (self.SlugCatClass.value == "Snailcat")
        {
            if (self.bodyMode == Player.BodyModeIndex.Crawl)
            {
                // Both speed entries are scaled after the original has set them, so a speed of 4
                // becomes 7.6 while crawling.
                self.dynamicRunSpeed[0] *= 1.9f;
                self.dynamicRunSpeed[1] *= 1.9f;
            }
        }
    }

    private void Player_Update(On.Player.orig_Update orig, Player self, bool eu)
    {
        orig(self, eu);

        // update the effect
        if (SnailCatCWT.TryGetValue(self, out var snailInfo) && self.room != null)
        {
            snailInfo.Update();
        }
    }

    public static void Player_ctor(On.Player.orig_ctor orig, Player self, AbstractCreature abstractCreature, World world)
    {
        orig(self, abstractCreature, world);
        if (self.SlugCatClass.value == "Snailcat")
        {
            // ConditionalWeakTable.Add throws if the key already exists, so this check keeps a
            // second constructor call for the same Player from failing.
            if (!SnailCatCWT.TryGetValue(self, out _))
                SnailCatCWT.Add(self, new SnailCatInfo(self));
        }
    }
}

public class SnailCatInfo
{
    public WeakReference<Player> playerRef;
    /// <summary>
    /// Counts updates down to the delayed pop; 0 means no pop is pending.
    /// </summary>
    public int popTimer = 0;

    public SnailCatInfo(Player player)
    {
        playerRef = new WeakReference<Player>(player);
    }
    public void Update()
    {
        if (!playerRef.TryGetTarget(out var player)) return;

        if (this.popTimer > 0)
            this.popTimer--;

        // A press sets the timer to 31. It drops one per update and reaches 1 after 30 updates,
        // which fires the pop; the next update then brings it to 0. On every other update the
        // input check still runs, so a new press restarts the count at 31.
        if (this.popTimer == 1)
            this.SnailPop();
        else
        {
            // input[0] is this update's input and input[1] the previous one, so both buttons must
            // be newly pressed on the same update.
            if (player.input[0].jmp && !player.input[1].jmp && player.input[0].pckp && !player.input[1].pckp)
            {
                player.room.PlaySound(SoundID.Snail_Warning_Click, player.mainBodyChunk.pos);
                player.room.AddObject(new WaterDrip(player.mainBodyChunk.pos, Custom.DegToVec(Random.value * 360f) * Mathf.Lerp(4f, 21f, Random.value), false));
                player.room.AddObject(new WaterDrip(player.mainBodyChunk.pos, Custom.DegToVec(Random.value * 360f) * Mathf.Lerp(4f, 21f, Random.value), false));
                this.popTimer = 31;
            }
        }
    }

    public void TerrainImpact(float speed)
    {
        // This pops at once, regardless of any pending countdown.
        if (speed > 50f)
        {
            this.SnailPop();
        }
    }

    public void SnailPop()
    {
        if (!playerRef.TryGetTarget(out var player)) return;

        var room = player.room;
        var pos = player.mainBodyChunk.pos;
        room.PlaySound(SoundID.Snail_Pop, pos);
        room.AddObject(new ShockWave(pos, 330f, 0.045f, 5, false));

        for (int j = 0; j < room.physicalObjects.Length; j++)
        {
            foreach (PhysicalObject physicalObject in room.physicalObjects[j])
            {
                if (physicalObject == player) { continue; }

                // This first filter compares first chunks and uses a radius of 130. The push below
                // is measured from the player's chunk 1.
                if (Custom.DistLess(player.bodyChunks[0].pos, physicalObject.bodyChunks[0].pos, 130f))
                {
                    foreach (BodyChunk bodyChunk in physicalObject.bodyChunks)
                    {
                        float reach = 60f;
                        // Both chunks must be underwater to widen the reach. When both are fully
                        // submerged the factor is 5.5, which stretches the 60 reach to 330.
                        float waterFactor = 1f + bodyChunk.submersion * player.bodyChunks[1].submersion * 4.5f;
                        // The force is 0 at the outer edge (reach plus both radii) and 1 at half
                        // that distance. With a factor of 1 and radii of 5 each, the edges are 70
                        // and 35, so a distance of 52.5 gives 0.5.
                        float force = Mathf.InverseLerp(reach * waterFactor + bodyChunk.rad + player.bodyChunks[1].rad, (reach * waterFactor + bodyChunk.rad + player.bodyChunks[1].rad) / 2f, Vector2.Distance(bodyChunk.pos, player.bodyChunks[1].pos));
                        // The push points away from player chunk 1, whose origin is lowered by 20
                        // when the tile below is solid. Dividing by mass makes heavier chunks move
                        // less.
                        bodyChunk.vel += Custom.DirVec(player.bodyChunks[1].pos + new Vector2(0f, player.IsTileSolid(1, 0, -1) ? -20f : 0f), bodyChunk.pos) * force * waterFactor * 3f / bodyChunk.mass;
                    }
                    Creature creature = physicalObject as Creature;
                    if (creature == null)
                    {
                        continue;
                    }
                    if (physicalObject is Player saint && saint.SlugCatClass.value == "Saint")
                    {
                        saint.SaintStagger(1500);
                    }
                    creature.Stun(60);
                    // Spiders and leeches also die if their first chunk is within 130 of player
                    // chunk 1, after being stunned.
                    if (physicalObject is Spider || physicalObject is Leech)
                    {
                        if (Custom.DistLess(player.bodyChunks[1].pos, physicalObject.bodyChunks[0].pos, 130f))
                        {
                            creature.Die();
                        }
                    }
                }
            }
        }

        for (int m = 0; m < player.bodyChunks.Length; m++)
        {
            // A chunk resting on a solid tile is kicked within 50 degrees either side of the
            // 0-degree direction, while a chunk in the air is kicked in any direction, both at
            // speed 10.
            if (player.IsTileSolid(m, 0, -1))
            {
                player.bodyChunks[m].vel += Custom.DegToVec(-50f + 100f * Random.value) * 10f;
            }
            else
            {
                player.bodyChunks[m].vel += Custom.DegToVec(Random.value * 360f) * 10f;
            }
        }
    }
}
