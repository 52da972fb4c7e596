// Plays the game's part: fills the player's choices and the feature table, loads the plug-in and
// hands the Taiwu title from a predecessor to a successor.
using System;
using Config;
using GameData.Common;
using GameData.Domains;
using GameData.Domains.Character;
using GameData.Domains.Character.AvatarSystem;
using GameData.Domains.Taiwu;
using HarmonyLib;
using TransferTaiwuModDotNetCore;

public static class Game
{
    /// <summary>
    /// Key under which Load stores every choice in DomainManager.Mod.Settings; the plug-in gets the
    /// same string as its ModIdStr.
    /// </summary>
    public const string ModId = "1";
    public static readonly DataContext Context = new();

    public static TransferTaiwu Load(params string[] choices)
    {
        foreach (var choice in choices)
        {
            // Splits at the first '=' only, so "a=b=c" stores "b=c" under "a"; a choice with no
            // '=' leaves one part and parts[1] throws. A repeated key keeps its last value.
            var parts = choice.Split('=', 2);
            DomainManager.Mod.Settings[(ModId, parts[0])] = parts[1];
        }
        // Gives features 1 to 4 a genetic chance of featureId % 2 * 50, so 1 and 3 get 50 while 2
        // and 4 get 0.
        for (short featureId = 1; featureId <= 4; featureId++)
            CharacterFeature.Instance[featureId] = new((sbyte)(featureId % 2 * 50));
        // The settings and the feature table are filled before the plug-in is built. The plug-in
        // is returned still loaded, so the caller disposes it, as Main and the tests do.
        var plugin = new TransferTaiwu { ModIdStr = ModId };
        plugin.Initialize();
        plugin.OnModSettingUpdate();
        return plugin;
    }

    /// <summary>
    /// Derives every part from n. For n = 1 that is avatar (gender, 1), name Family1 Given1, both
    /// qualifications [1, 1], features [1, 2], personalities [1, 1] and morality 100; for n = 3 the
    /// features are [3, 4] and the morality is 300.
    /// </summary>
    public static Character Make(sbyte gender, short n)
    {
        var character = new Character(gender);
        character.SetAvatar(new AvatarData(gender, n), Context);
        character.SetFullName(new FullName($"Family{n}", $"Given{n}"), Context);
        var combat = new CombatSkillShorts([n, n]);
        character.SetBaseCombatSkillQualifications(ref combat, Context);
        var life = new LifeSkillShorts([n, n]);
        character.SetBaseLifeSkillQualifications(ref life, Context);
        character.SetFeatureIds([n, (short)(n + 1)], Context);
        // Character has no personality setter, so the private field is written through Traverse.
        Traverse.Create(character).Field("_personalities").SetValue(new Personalities([(sbyte)n, (sbyte)n]));
        character.SetBaseMorality((short)(n * 100), Context);
        return character;
    }

    /// <summary>
    /// Puts every part on one line, including the private _transgender flag read through Traverse,
    /// so a hand-over can be checked by comparing two strings.
    /// </summary>
    public static string Describe(Character c) =>
        $"{c.GetAvatar()}, transgender {Traverse.Create(c).Field("_transgender").GetValue()}, {c.GetFullName()}, "
        + $"combat {string.Join(' ', c.GetBaseCombatSkillQualifications().Items)}, life {string.Join(' ', c.GetBaseLifeSkillQualifications().Items)}, "
        + $"features {string.Join(' ', c.GetFeatureIds())}, personalities {string.Join(' ', c.GetPersonalities().Items)}, morality {c.GetBaseMorality()}";

    public static void Main(string[] args)
    {
        var plugin = Load(args);
        // Different genders and n values of 1 and 3 make every described part differ between the
        // two, and their features do not overlap.
        Character predecessor = Make(0, 1), successor = Make(1, 3);
        Console.WriteLine("before: " + Describe(successor));
        new TaiwuDomain().TransferTaiwuData(Context, successor, predecessor, false);
        Console.WriteLine("after:  " + Describe(successor));
        plugin.Dispose();
    }
}
