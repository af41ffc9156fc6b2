/*
 * Runs a fresh Harness session per test and checks three things: the text the host prints, the
 * saved configuration JSON and the Penumbra dump. Together they show how the Giant Steps pack is
 * queued, installed, found again and switched on or off. The self collection gets the pack at or
 * above scale 3.0. Other players get file redirects in their temporary collections instead. Run
 * returns only what its own lines printed, while Output keeps everything since construction, so
 * startup messages are read from Output.
 */
using System.IO.Compression;
using Xunit;

namespace HeightAdjuster.Tests;

/// <summary>The Giant Steps mod pack's install and toggling, and the file redirects for other players.</summary>
public class GiantStepsTests
{
    /// <summary>
    /// Expected dump text for the local player's collection, assigned to object 0, with the pack
    /// enabled at priority 150; the newline and four-space indent must match the dump layout
    /// exactly.
    /// </summary>
    private const string SelfEnabled = "collection 'Aria's Look' (scene), assigned to: 0\n    mod 'Giant Steps (Fenvoza)': enabled, priority 150";
    private const string SelfDisabled = "collection 'Aria's Look' (scene), assigned to: 0\n    mod 'Giant Steps (Fenvoza)': disabled, priority 150";
    /// <summary>
    /// Label of the window checkbox for the effects setting; each click flips it, and turning it on
    /// queues the pack again if it is missing.
    /// </summary>
    private const string Checkbox = "click Giant Steps effects at 3.0+ scale";

    [Fact]
    public void PackIsInstalledOnceAndItsDirectoryStored()
    {
        using var host = new Harness();
        Assert.Contains("GiantSteps.pmp queued for installation", host.Output);
        // The install is only reported on a draw tick after startup, not during construction.
        var tick = host.Run("draw");
        Assert.Contains("[Penumbra] Installed mod 'Giant Steps (Fenvoza)' from 'GiantSteps.pmp'.", tick);
        Assert.Contains("GiantSteps permanent mod installed as dir='Giant Steps (Fenvoza)'", tick);
        Assert.Contains("\"GiantStepsModDirectory\": \"Giant Steps (Fenvoza)\"", host.Config);

        // Restart keeps the config folder, so the stored directory is found and nothing is queued
        // a second time.
        var restarted = host.Run("restart");
        Assert.Contains("GiantSteps permanent mod already installed (dir='Giant Steps (Fenvoza)')", restarted);
        Assert.DoesNotContain("queued", restarted);
    }

    [Fact]
    public void SelfModFollowsTheThresholdAndIsOffAfterRelogin()
    {
        using var host = new Harness();
        // 2.99 is just below the 3.0 threshold, so the pack is not even listed in the collection
        // yet.
        host.Run("draw", "/adh 2.99");
        Assert.DoesNotContain("mod 'Giant Steps", host.Penumbra);
        host.Run("/adh 3");
        Assert.Contains(SelfEnabled, host.Penumbra);
        // Dropping below the threshold disables the pack but keeps it listed.
        host.Run("/adh 2");
        Assert.Contains(SelfDisabled, host.Penumbra);

        // Return to Default also disables it, even though the last scale typed was 3.
        host.Run("/adh 3", "/adh", "click Return to Default", "draw");
        Assert.Contains(SelfDisabled, host.Penumbra);

        // After logout and login the pack stays disabled, although scale 3 was set before logging
        // out.
        host.Run("/adh 3", "logout", "login");
        Assert.Contains(SelfDisabled, host.Penumbra);
    }

    [Fact]
    public void OtherPlayersGetTheFileRedirectsOfTheirRace()
    {
        using var host = new Harness();
        var anim = "chara/human/c0901/animation/a0001/bt_common/resident/";
        // Target 1 is another player, so the scale goes into a temporary collection that carries
        // the redirects.
        host.Run("target 1", "/adh 3");
        var penumbra = host.Penumbra;
        // 64 Rsp entries are two groups of 32, MaxSize and MinSize, both at 3; the target also
        // gets 49 file redirects.
        Assert.Contains("64 Rsp entries (MaxSize=3 x32, MinSize=3 x32), 49 redirects", penumbra);
        Assert.Contains("vfx/plume.avfx -> Resources/GiantSteps/vfx/plume.avfx", penumbra);
        Assert.Contains("sounds/stepenhance.scd -> Resources/GiantSteps/sounds/stepenhance.scd", penumbra);
        Assert.Contains("sound/foot/foot/fs_water_m_r_shoes.scd -> Resources/GiantSteps/sounds/stepbass.scd", penumbra);
        Assert.Contains("chara/human/c0801/animation/a0001/bt_common/resident/move_b.pap -> Resources/GiantSteps/anim/shared_c0801_move_b.pap", penumbra);
        Assert.Contains($"{anim}move_a.pap -> Resources/GiantSteps/anim/male/c0901_move_a.pap", penumbra);
        Assert.Contains($"{anim}move_b.pap -> Resources/GiantSteps/anim/male/c0901_move_b.pap", penumbra);

        // Below 3.0 the Rsp entries follow the scale but the redirect count drops to 0.
        host.Run("/adh 2.99");
        Assert.Contains("MinSize=2.99 x32), 0 redirects", host.Penumbra);
    }

    [Fact]
    public void EffectsCheckboxDisablesAndEnsuresThePack()
    {
        // The config text is spliced into the saved JSON before the plugin loads, so the plugin
        // starts with effects off and skips the install.
        using var host = new Harness(config: "\"EnableGiantStepsEffects\": false");
        Assert.Contains("effects disabled, skipping install", host.Output);
        host.Run("/adh 3", "/adh");
        Assert.DoesNotContain("Giant Steps", host.Penumbra);

        // Turning effects back on queues the pack; the draw installs it and enables it at once,
        // because scale 3 is already applied.
        Assert.Contains("GiantSteps.pmp queued for installation", host.Run(Checkbox, "draw"));
        Assert.Contains(SelfEnabled, host.Penumbra);

        // A second click turns effects off: the self mod is disabled and the other player's
        // collection gets no redirects.
        host.Run(Checkbox, "draw", "target 1", "/adh 3");
        var penumbra = host.Penumbra;
        Assert.Contains(SelfDisabled, penumbra);
        Assert.Contains("64 Rsp entries (MaxSize=3 x32, MinSize=3 x32), 0 redirects", penumbra);
    }

    [Fact]
    public void PriorityIsReassertedOnEnableOnly()
    {
        using var host = new Harness();
        host.Run("draw", "/adh 3", "/adh 2");
        // The test edits the host's Penumbra directly to mimic a user changing the pack's
        // priority.
        var penumbra = host.Session.Penumbra!;
        var collection = penumbra.GetCollectionForObject(0).Item3.Item1;
        penumbra.TrySetModPriority(collection, "Giant Steps (Fenvoza)", 10);
        // While the pack stays disabled the plugin leaves the changed priority of 10 alone.
        host.Run("/adh 2.5");
        Assert.Contains("mod 'Giant Steps (Fenvoza)': disabled, priority 10", host.Penumbra);
        // Enabling it puts the priority back to 150.
        host.Run("/adh 3");
        Assert.Contains(SelfEnabled, host.Penumbra);
    }

    [Fact]
    public void ModAddedForAnotherModIsIgnored()
    {
        using var host = new Harness(config: "\"EnableGiantStepsEffects\": false");
        // A minimal pack whose meta.json holds only a different name, written next to the config
        // file.
        var otherPack = Path.Combine(Path.GetDirectoryName(host.Session.ConfigFile)!, "other.pmp");
        using (var archive = ZipFile.Open(otherPack, ZipArchiveMode.Create))
        using (var meta = new StreamWriter(archive.CreateEntry("meta.json").Open()))
            meta.Write("{\"Name\": \"Other Mod\"}");

        // Turning effects on queues our pack; the other pack is installed first, so its ModAdded
        // event must be told apart by name.
        host.Run("/adh", Checkbox);
        host.Session.Penumbra!.InstallMod(otherPack);
        var installed = host.Run("draw");
        Assert.Contains("ModAdded 'Other Mod' ('Other Mod') is not our GiantSteps mod; ignoring.", installed);
        Assert.Contains("GiantSteps permanent mod installed as dir='Giant Steps (Fenvoza)'", installed);
        Assert.Contains("\"GiantStepsModDirectory\": \"Giant Steps (Fenvoza)\"", host.Config);
    }

    [Fact]
    public void StaleStoredDirectoryIsFoundAgainByName()
    {
        // The scene's mods map holds a directory 'GS Copy' whose mod carries the Giant Steps name.
        const string scene = """
            { "players": [ { "name": "Aria Lark", "world": 21, "sex": "Female", "clan": "Midlander", "collection": "Aria's Look" } ],
              "mods": { "GS Copy": "Giant Steps (Fenvoza)" } }
            """;
        // The stored 'Old Dir' does not exist, so startup searches by name, stores the found
        // directory and queues nothing.
        using var host = new Harness(scene, "\"GiantStepsModDirectory\": \"Old Dir\"");
        Assert.Contains("GiantSteps mod found by name at dir='GS Copy'; storing.", host.Output);
        Assert.DoesNotContain("queued", host.Output);
        Assert.Contains("\"GiantStepsModDirectory\": \"GS Copy\"", host.Config);
    }

    [Fact]
    public void ModMissingClearsTheStoredDirectory()
    {
        // The stale 'Gone' directory is only noticed when scale 3 is applied; it is cleared, the
        // pack is reinstalled and then enabled.
        using var host = new Harness(config: "\"GiantStepsModDirectory\": \"Gone\"");
        var applied = host.Run("/adh 3");
        Assert.Contains("GiantSteps mod dir 'Gone' not found; clearing stored dir.", applied);
        Assert.Contains("GiantSteps permanent mod installed as dir='Giant Steps (Fenvoza)'", applied);
        Assert.Contains(SelfEnabled, host.Penumbra);
    }
}
