/*
 * Checks the Snailcat plugin against the stubs. The static constructor reads the character file
 * and loads the plugin once, and each test then builds its own Room and players and calls the
 * hooked game methods. Place sets both body chunks of an object to one x on the line y 0 and adds
 * the object to the room, and Spawn does the same at x 0 for a new player of the given slugcat.
 * Results are read from what the stubs record: fields on players and creatures, room.sounds and
 * room.objects. The hooks and static lists such as SpriteDefinitions.SlugcatDefaults are shared by
 * every test.
 */
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using DressMySlugcat;
using Snailcatproject;
using UnityEngine;
using Xunit;

public class SnailcatTests
{
    /// <summary>
    /// Every plugin that LoadPlugins created; LoaderEnablesThePlugin expects exactly one.
    /// </summary>
    static readonly BaseUnityPlugin[] Plugins;

    // Loaded once, as the host loads the mod: hooks added twice would run twice.
    static SnailcatTests()
    {
        SlugBase.SlugBaseCharacter.Read("mod/slugbase/snailcat.json");
        Plugins = Chainloader.LoadPlugins(Assembly.Load("Snailcatproject")).ToArray();
    }

    static T Place<T>(Room room, T obj, float x = 0f) where T : PhysicalObject
    {
        obj.bodyChunks[0].pos = obj.bodyChunks[1].pos = new Vector2(x, 0f);
        room.AddObject(obj);
        return obj;
    }

    /// <summary>
    /// Any slugcat other than the default, such as "White" in the theory below, gets no Snailcat
    /// state.
    /// </summary>
    static Player Spawn(Room room, string slugcat = "Snailcat") => Place(room, new Player(new AbstractCreature { slugcat = new(slugcat) }, new World()));

    [Fact]
    public void LoaderEnablesThePlugin()
    {
        Assert.IsType<Plugin>(Assert.Single(Plugins));
        // The other nine hooks are each caught by their job's test.
        Assert.NotNull(On.RainWorld.OnModsInit);
    }

    [Fact]
    public void ModsInitRunsTheGameEachTimeAndTheCallbackOnceWithoutThrowing()
    {
        int game = 0, calls = 0;
        // The callback throws on purpose. The hook built from it must still call orig on both
        // calls, keep the exception from escaping and not call the callback again.
        var hook = Extras.WrapInit(rainWorld => { calls++; throw new InvalidOperationException(); });
        hook(rainWorld => game++, new RainWorld());
        hook(rainWorld => game++, new RainWorld());
        Assert.Equal((2, 1), (game, calls));
    }

    [Fact]
    public void PostInitRegistersFourFiveSpriteCostumesOnce()
    {
        ModManager.ActiveMods.Add(new ModManager.Mod { id = "dressmyslugcat" });
        new RainWorld().PostModsInit();
        // PostModsInit is called twice, but four costumes are expected, so the second call must
        // add none.
        new RainWorld().PostModsInit();
        var costumes = SpriteDefinitions.SlugcatDefaults;
        // One costume for each player number 0 to 3, each giving the Snailcat the same five
        // sprites from one sheet.
        Assert.Equal(new[] { 0, 1, 2, 3 }, costumes.Select(costume => costume.PlayerNumber));
        Assert.All(costumes, costume => Assert.Equal("Snailcat HEAD BODY ARMS HIPS TAIL", string.Join(" ", costume.CustomSprites.Select(sprite => sprite.Sprite).Prepend(costume.Slugcat))));
        Assert.All(costumes.SelectMany(costume => costume.CustomSprites), sprite => Assert.Equal("torvevan.snailcat", sprite.SpriteSheetID));
    }

    /// <summary>
    /// In the Snailcat row, jump 8 becomes 12, crawl 1 becomes 1.9 on both entries, water friction
    /// 0.9 becomes 0.97, the bite multiplier 1 becomes 0, and spears no longer stick in the rear
    /// chunk. The White row keeps the stub bodies' values.
    /// </summary>
    [Theory]
    [InlineData("Snailcat", true, 12f, 1.9f, 0.97f, 0f, false)]
    [InlineData("White", false, 8f, 1f, 0.9f, 1f, true)]
    public void AbilitiesBelongToTheSnailcatOnly(string slugcat, bool state, float boost, float crawl, float friction, float bite, bool rearStuck)
    {
        var player = Spawn(new Room(), slugcat);
        player.Jump();
        player.bodyMode = Player.BodyModeIndex.Crawl;
        player.UpdateBodyMode();
        player.animation = Player.AnimationIndex.DeepSwim;
        player.UpdateAnimation();
        // SnailCatCWT has an entry only for the Snailcat player.
        Assert.Equal((state, boost, crawl, crawl, friction, bite), (Plugin.SnailCatCWT.TryGetValue(player, out _), player.jumpBoost,
            player.dynamicRunSpeed[0], player.dynamicRunSpeed[1], player.waterFriction, player.DeathByBiteMultiplier()));
        Assert.Equal(rearStuck, player.SpearStick(null, 1f, player.bodyChunks[1], null, default));
        // A hit on chunk 0 sticks for either slugcat.
        Assert.True(player.SpearStick(null, 1f, player.bodyChunks[0], null, default));
    }

    [Fact]
    public void JumpAndGrabNewlyPressedPopThirtyUpdatesLater()
    {
        var room = new Room();
        var player = Spawn(room);
        player.input[0] = new Player.InputPackage { jmp = true, pckp = true };
        // Jump was already held last update, so only grab is new, and nothing starts.
        player.input[1] = new Player.InputPackage { jmp = true };
        player.Update(false);
        // Now grab was held and jump is new. Still nothing starts, because both must be new in the
        // same update.
        player.input[1] = new Player.InputPackage { pckp = true };
        player.Update(false);
        Assert.Empty(room.sounds);

        // Neither was held before, so this update starts the countdown and adds two WaterDrips.
        player.input[1] = default;
        player.Update(false);
        // Both count as held from now on, so no new press happens during the countdown.
        player.input[1] = player.input[0];
        Assert.Equal(2, room.objects.OfType<WaterDrip>().Count());
        // After 29 more updates comes the warning click, and the 30th gives the pop.
        for (int i = 0; i < 29; i++) player.Update(false);
        Assert.Equal(new[] { SoundID.Snail_Warning_Click }, room.sounds);
        player.Update(false);
        Assert.Equal(new[] { SoundID.Snail_Warning_Click, SoundID.Snail_Pop }, room.sounds);
    }

    [Fact]
    public void OnlyALandingFasterThanFiftyPops()
    {
        var room = new Room();
        var player = Spawn(room);
        // A speed of exactly 50 gives no pop and 50.5 does, so the limit is strictly above 50.
        player.TerrainImpact(1, default, 50f, true);
        Assert.Empty(room.sounds);
        player.TerrainImpact(1, default, 50.5f, true);
        Assert.Equal(new[] { SoundID.Snail_Pop }, room.sounds);
    }

    [Fact]
    public void TheBurstPushesStunsAndKillsWhatIsInRange()
    {
        // With floor 0, the tile under an object at y 0 lies at 0 - 20 = -20 < 0, so it is solid.
        // A default room has no solid tiles.
        var room = new Room { floor = 0f };
        var player = Spawn(room);
        var saint = Place(room, new Player(new AbstractCreature { slugcat = new("Saint") }, new World()), 60f);
        // The objects sit at 140, 50 and 50, and the spider and leech at 40. The Saint is at 60.
        var (far, near, creature) = (Place(room, new Creature(), 140f), Place(room, new Weapon(), 50f), Place(room, new Creature(), 50f));
        var (spider, leech) = (Place(room, new Spider(), 40f), Place(room, new Leech(), 40f));
        player.TerrainImpact(1, default, 60f, true);

        // Nothing at 140 is touched, while the Saint at 60 is staggered, so the burst reaches
        // farther than 60 but not as far as 140.
        Assert.Equal((default, 0), (far.mainBodyChunk.vel, far.stun));
        // Lifted off the ground; the Snailcat kicked up within a 100 degree cone.
        Assert.True(near.mainBodyChunk.vel.y > 0f && player.mainBodyChunk.vel.y > 6f);
        // The creature at 50 is stunned for 60 but lives, the spider and leech at 40 die, and the
        // Saint gets a saintStagger of 1500 instead of a stun.
        Assert.Equal((60, false, true, true, 1500), (creature.stun, creature.dead, spider.dead, leech.dead, saint.saintStagger));
        // A single burst adds exactly one ShockWave.
        Assert.Single(room.objects.OfType<ShockWave>());
    }
}
