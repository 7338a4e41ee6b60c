// Stand-in for the Dress My Slugcat mod: the costume types and the list of default costumes.
using System.Collections.Generic;

namespace DressMySlugcat;

public class CustomSprite
{
    public string Sprite;
    public string SpriteSheetID;
}

public class Customization
{
    public string Slugcat;
    public int PlayerNumber;
    public List<CustomSprite> CustomSprites;
}

public static class SpriteDefinitions
{
    public static List<Customization> SlugcatDefaults = new();

    public static void AddSlugcatDefault(Customization customization) => SlugcatDefaults.Add(customization);
}
