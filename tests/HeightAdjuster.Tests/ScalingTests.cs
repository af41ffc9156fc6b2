/*
 * Checks scaling through the Penumbra dump, Glamourer's printed customizations and the saved
 * config. For the local player the temporary mod is added to the player's existing collection. A
 * player with no collection gets a temporary collection, which is reused on rescale and deleted on
 * reset. The tests also cover the step commands and clamping, errors that leave nothing applied,
 * and reading gender and clan when Glamourer's state is locked or holds materials.
 */
using Xunit;

namespace HeightAdjuster.Tests;

/// <summary>Scaling, stepping and resetting through Penumbra's temporary mods and Glamourer's state.</summary>
public class ScalingTests
{
    /// <summary>
    /// Expected temporary mod line for Aria at scale 2.5: priority 99 and 32 MaxSize entries.
    /// </summary>
    private const string SelfMod = "temporary mod 'Height Mod (Fenvoza)' priority 99: 32 Rsp entries (MaxSize=2.5 x32)";

    [Fact]
    public void ScalingSelfBorrowsTheOwnCollectionAndMaxHeightIsPutBack()
    {
        // With max-height-on-change, Glamourer sets height to 100 on apply, and the prior 50 is
        // put back on return.
        using var host = new Harness(config: "\"SetHeightToMaxOnChange\": true");
        Assert.Contains("[Glamourer] Applied customization to object 0: Height 100", host.Run("/adh 2.5"));
        var penumbra = host.Penumbra;
        // Aria already has the 'Aria's Look' collection, so the mod is placed there and she is
        // redrawn once.
        Assert.Contains($"collection 'Aria's Look' (scene), assigned to: 0\n    {SelfMod}, 0 redirects", penumbra);
        Assert.Contains("redraws: object 0 x1", penumbra);
        Assert.Contains("ACTIVE — Scale: 2.50000", host.Run("/adh", "draw"));
        // A typed /adh scale leaves the saved step size at 1.0.
        Assert.Contains("\"size\": 1.0", host.Config);

        Assert.Contains("[Glamourer] Applied customization to object 0: Height 50", host.Run("click Return to Default", "draw"));
        penumbra = host.Penumbra;
        Assert.Contains("collection 'Aria's Look' (scene), assigned to: 0", penumbra);
        Assert.DoesNotContain("Height Mod", penumbra);
    }

    [Fact]
    public void ScalingAPlayerWithoutCollectionCreatesUpdatesAndDeletesOne()
    {
        using var host = new Harness();
        host.Run("target 1", "/adh 4");
        // Borin starts on the default collection, so a temporary 'HeightAdjuster_Borin Tide'
        // collection is created for object 1.
        Assert.Contains("collection 'Default' (scene), assigned to: default\n  collection 'HeightAdjuster_Borin Tide' (temporary), assigned to: 1\n    temporary mod 'Height Mod (Fenvoza)' priority 99: 64 Rsp entries (MaxSize=4 x32, MinSize=4 x32)", host.Penumbra);

        Assert.Contains("Updated scale 5 for Borin Tide (reused collection)", host.Run("/adh 5"));
        var penumbra = host.Penumbra;
        // Exactly one such collection exists after the rescale, so the second scale reused it.
        Assert.Single(penumbra.Split("HeightAdjuster_Borin Tide").Skip(1));
        Assert.Contains("64 Rsp entries (MaxSize=5 x32, MinSize=5 x32)", penumbra);

        Assert.Contains("Deleted temp collection for Borin Tide", host.Run("/adh reset"));
        Assert.DoesNotContain("HeightAdjuster_Borin Tide", host.Penumbra);
    }

    [Fact]
    public void StepCommandsChangeTheSavedSizeAndTypedScalesAreClamped()
    {
        using var host = new Harness();
        host.Run("/bigger");
        // Each step moves the saved size by 0.1 and reapplies it: 1.0, then 1.1, then 1.2.
        Assert.Contains("\"size\": 1.2", host.Run("/bigger") + host.Config);
        Assert.Contains("Updated scale 1.1 for Aria Lark", host.Run("/smaller"));
        Assert.Contains("\"size\": 1.1", host.Config);

        // Eleven more steps down from 1.1 would go below zero, but the saved size stops at 0.1.
        for (var i = 0; i < 11; i++)
            host.Run("/smaller");
        Assert.Contains("\"size\": 0.1", host.Config);

        // /bigger saves 0.2; the typed 0.01 is applied as 0.1 while the saved size stays 0.2.
        host.Run("/bigger", "/adh 0.01");
        Assert.Contains("MaxSize=0.1 x32", host.Penumbra);
        Assert.Contains("\"size\": 0.2", host.Config);
    }

    [Fact]
    public void ResetWithoutTargetRemovesEveryOverlay()
    {
        using var host = new Harness();
        // Target none clears the target, so reset acts on every overlay.
        host.Run("/adh 2", "target 1", "/adh 2", "target 2", "/adh 2", "target none");
        var reset = host.Run("/adh reset");
        Assert.Contains("Removed temp mod from borrowed collection for Aria Lark", reset);
        Assert.Contains("Deleted temp collection for Borin Tide", reset);
        Assert.Contains("Removed temp mod from borrowed collection for Cala Moon", reset);
        Assert.DoesNotContain("Height Mod", host.Penumbra);
    }

    [Fact]
    public void MistakesTheCodeChecksForChangeNothing()
    {
        using var host = new Harness();
        // Object index 4 holds no player character, so the command logs an error.
        Assert.Contains("[ERR] [HeightAdjuster] No player character at object index 4", host.Run("target 4", "/adh 2"));
        Assert.Contains("No active mod found for Borin Tide@34", host.Run("target 1", "/adh reset"));

        // Penumbra refuses NaN, and no collection, mod or redraw is left behind.
        var refused = host.Run("/adh NaN");
        Assert.Contains("Failed to add temp mod for Borin Tide: InvalidManipulation", refused);
        var penumbra = host.Penumbra;
        Assert.DoesNotContain("HeightAdjuster_Borin Tide", penumbra);
        Assert.DoesNotContain("Height Mod", penumbra);
        Assert.Contains("redraws: none", penumbra);
    }

    [Fact]
    public void WithoutPenumbraNothingIsApplied()
    {
        using var host = new Harness(loadPenumbra: false);
        Assert.Contains("Penumbra or Glamourer is not available", host.Run("/adh 2"));
        Assert.Contains("Inactive", host.Run("/adh", "draw"));
    }

    [Fact]
    public void LockedGlamourerStateFallsBackToGameMemory()
    {
        using var host = new Harness();
        // Locking object 1's Glamourer state makes the plugin read gender and clan from game
        // memory instead.
        var applied = host.Run("lock 1", "target 1", "/adh 2");
        Assert.Contains("Glamourer state locked for Borin Tide, reading gender/clan from game memory", applied);
        Assert.Contains("Applied scale 2 to Borin Tide (Male Seawolf)", applied);
        Assert.Contains("64 Rsp entries (MaxSize=2 x32, MinSize=2 x32)", host.Penumbra);
    }

    [Fact]
    public void StateWithMaterialsIsRead()
    {
        using var host = new Harness();
        // Cala Moon's Glamourer state includes materials; reading it must not log an error.
        var applied = host.Run("target 2", "/adh 2");
        Assert.DoesNotContain("[ERR]", applied);
        Assert.Contains("Applied scale 2 to Cala Moon (Female KeeperOfTheMoon)", applied);
    }
}
