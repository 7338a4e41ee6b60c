// Stand-in for the SlugBase mod: reads character files and finds a player's features in them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace SlugBase
{
    public static class SlugBaseCharacter
    {
        // The character files read so far, by the character's id.
        public static Dictionary<string, JsonElement> Registry = new();

        /// <summary>
        /// A character is known only once this is called on its file, whereas SlugBase itself loads
        /// the character files of the active mods.
        /// </summary>
        public static void Read(string path)
        {
            var character = JsonDocument.Parse(File.ReadAllText(path)).RootElement;
            Registry[character.GetProperty("id").GetString()] = character;
        }
    }
}

namespace SlugBase.Features
{
    public static class FeatureTypes
    {
        public static PlayerFeature<float> PlayerFloat(string id) => new(id, json => json.GetSingle());
    }

    public class PlayerFeature<T>
    {
        readonly string id;
        readonly Func<JsonElement, T> parse;

        public PlayerFeature(string id, Func<JsonElement, T> parse) { this.id = id; this.parse = parse; }

        public bool TryGet(Player player, out T value)
        {
            if (SlugBaseCharacter.Registry.TryGetValue(player.SlugCatClass.value, out var character)
                && character.TryGetProperty("features", out var features) && features.TryGetProperty(id, out var json))
            {
                value = parse(json);
                return true;
            }
            value = default;
            return false;
        }
    }
}
