// Does the host's part: loads the plugin, initialises the mods and plays one slugcat.
using BepInEx;
using UnityEngine;

// Must run before any hooked game method. Chain reads the hook fields at each call, so a method
// called earlier would run without the mod's hooks.
Chainloader.LoadPlugins(System.Reflection.Assembly.Load("Snailcatproject"));
// PlayerFeature.TryGet finds features only in files read here, keyed by the id inside the file.
SlugBase.SlugBaseCharacter.Read("mod/slugbase/snailcat.json");
ModManager.ActiveMods.Add(new ModManager.Mod { id = "dressmyslugcat" });
new RainWorld().OnModsInit();
new RainWorld().PostModsInit();
Console.WriteLine($"costumes: {DressMySlugcat.SpriteDefinitions.SlugcatDefaults.Count}");

var room = new Room { floor = 0f };
// args[0] picks the slugcat. A class without a file that was read keeps the stubs' plain values.
var player = new Player(new AbstractCreature { slugcat = new(args.Length > 0 ? args[0] : "Snailcat") }, new World());
var spider = new Spider();
spider.bodyChunks[0].pos = spider.bodyChunks[1].pos = new Vector2(50f, 0f);
room.AddObject(player);
room.AddObject(spider);

player.Jump();
player.bodyMode = Player.BodyModeIndex.Crawl;
player.UpdateBodyMode();
player.animation = Player.AnimationIndex.DeepSwim;
player.UpdateAnimation();
// For the Snailcat the tests expect 12, 1.9 and 0.97 here, against the stub bodies' own 8, 1 and
// 0.9.
Console.WriteLine($"jump boost: {player.jumpBoost}\ncrawl speed: {player.dynamicRunSpeed[0]}\nwater friction: {player.waterFriction}");
Console.WriteLine($"bite: {player.DeathByBiteMultiplier()}\nspear sticks in the rear: {player.SpearStick(null, 1f, player.bodyChunks[1], null, default)}");

player.input[0] = new Player.InputPackage { jmp = true, pckp = true };
// input[1] is still default, so jump and grab count as newly pressed. The copy below keeps them
// held through the 30 updates that the tests show the pop takes.
player.Update(false);
player.input[1] = player.input[0];
for (int i = 0; i < 30; i++) player.Update(false);
Console.WriteLine($"sounds: {string.Join(", ", room.sounds)}\nobjects added: {string.Join(", ", room.objects.Select(o => o.GetType().Name))}");
Console.WriteLine($"spider: stun {spider.stun}, dead {spider.dead}, velocity {spider.mainBodyChunk.vel}");

player.TerrainImpact(1, default, 60f, true);
Console.WriteLine($"sounds after landing: {string.Join(", ", room.sounds)}");
