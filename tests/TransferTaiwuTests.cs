/*
 * Checks the plug-in's hand-over through the example's Load, Make and Describe. The predecessor is
 * always built with gender 0 and n = 1, and the successor with a chosen gender and n = 3. Each
 * test compares Describe strings of the successor taken before the hand-over, after it, or against
 * the predecessor. HandOver disposes the plug-in after each hand-over, and also before it when
 * unload is set.
 */
using GameData.Domains.Character;
using GameData.Domains.Taiwu;
using Xunit;

// One class, so that xunit runs these one at a time: the settings and Harmony's patches are process-wide.
public class TransferTaiwuTests
{
    static string[] Everything(int featureMode) =>
        ["inheritAvator=true", "overwriteName=true", "inheritTF=true", $"inheritTX={featureMode}", "inheritPersonalities=true", "inheritMorality=true"];

    static (Character, Character, string) HandOver(sbyte successorGender, bool unload, params string[] choices)
    {
        var plugin = Game.Load(choices);
        if (unload)
            plugin.Dispose();
        Character predecessor = Game.Make(0, 1), successor = Game.Make(successorGender, 3);
        var before = Game.Describe(successor);
        new TaiwuDomain().TransferTaiwuData(Game.Context, successor, predecessor, false);
        // Disposing here keeps the patches of one test from reaching the next.
        plugin.Dispose();
        return (predecessor, successor, before);
    }

    [Fact]
    public void AfterDisposeAHandOverChangesNothing()
    {
        var (_, successor, before) = HandOver(1, true, Everything(1));
        Assert.Equal(before, Game.Describe(successor));
    }

    [Fact]
    public void ChoicesTurnedOffLeaveTheirPartsAsTheyWere()
    {
        var (_, successor, before) = HandOver(1, false, "inheritAvator=false", "overwriteName=false", "inheritTF=false", "inheritTX=0", "inheritPersonalities=false", "inheritMorality=false");
        Assert.Equal(before, Game.Describe(successor));
    }

    [Fact]
    public void EveryPartTurnedOnLandsOnTheSuccessor()
    {
        var (predecessor, successor, _) = HandOver(1, false, Everything(1));
        // The successor's gender 1 differs from the predecessor's 0, so only the transgender flag
        // is expected to differ from the predecessor's description.
        Assert.Equal(Game.Describe(predecessor).Replace("transgender False", "transgender True"), Game.Describe(successor));
        Assert.NotSame(predecessor.GetAvatar(), successor.GetAvatar());
        (_, successor, _) = HandOver(0, false, Everything(2));
        Assert.Contains("transgender False", Game.Describe(successor));
        // With feature mode 2 the successor keeps 3 and 4 and gains only 1, the predecessor's
        // feature with a genetic chance of 50; feature 2 has 0.
        Assert.Contains("features 3 4 1,", Game.Describe(successor));
    }
}
