/*
 * Drives the plugin through the host's text commands and checks what they print. The commands
 * cover chat input, window draws with clicks and value sets, target changes, logout, restart, IPC
 * calls and session dispose. Each draw prints the current window layout, so the tests read widget
 * state from that text. Window edits only change the shown values; scales are applied only by
 * Adjust Height, the /adh scale command or IPC.
 */
using Xunit;

namespace HeightAdjuster.Tests;

/// <summary>The host's commands reach the plugin: chat commands, the window, login events, IPC, dispose.</summary>
public class HostTests
{
    [Fact]
    public void AdhWithoutAScaleTogglesTheWindow()
    {
        using var host = new Harness();
        // /adh with no argument opens the window, and the next draw prints its layout with the
        // three tabs.
        var drawn = host.Run("/adh", "draw");
        Assert.Contains("=== Height Adjuster ===", drawn);
        Assert.Contains("tab <Self>", drawn);
        Assert.Contains("tab Other Players", drawn);
        Assert.Contains("tab Players List", drawn);
        Assert.Contains("Edit Value [input]: 1.00000", drawn);

        // /adh window toggles visibility: the first call closes the window opened above, the
        // second opens it again.
        Assert.DoesNotContain("Height Adjuster ===", host.Run("/adh window", "draw"));
        Assert.Contains("Height Adjuster ===", host.Run("/adh window", "draw"));
    }

    [Fact]
    public void SelfTabEditsSavesAndAppliesTheSize()
    {
        using var host = new Harness();
        host.Run("/adh");
        // Setting the edit value applies nothing yet, so the status stays Inactive while the
        // height readout follows the value.
        var drawn = host.Run("set Edit Value 2.5", "draw");
        Assert.Contains("Inactive", drawn);
        Assert.Contains("Edit Value [input]: 2.50000", drawn);
        Assert.Contains("~402 cm  (13'2\")", drawn);

        // Both options start checked, so one click each unchecks them.
        drawn = host.Run("click Always set to Max Height", "click Giant Steps effects at 3.0+ scale", "draw");
        Assert.Contains("[ ] Always set to Max Height", drawn);
        Assert.Contains("[ ] Giant Steps effects at 3.0+ scale", drawn);

        // Restart keeps the saved config, so the edited value and unchecked option are still there
        // when the window reopens.
        host.Run("restart", "/adh");
        drawn = host.Run("draw");
        Assert.Contains("Edit Value [input]: 2.50000", drawn);
        Assert.Contains("[ ] Always set to Max Height", drawn);

        // Adjust Height applies the value that is being edited; the following draw shows the
        // active state.
        Assert.Contains("Applied scale 2.5 to Aria Lark", host.Run("click Adjust Height", "draw"));
        Assert.Contains("ACTIVE — Scale: 2.50000", host.Run("draw"));
        Assert.Contains("Removed temp mod from borrowed collection for Aria Lark", host.Run("click Return to Default", "draw"));
    }

    [Fact]
    public void OtherPlayersTabActsOnTheTarget()
    {
        using var host = new Harness();
        host.Run("/adh", "tab Other Players");
        Assert.Contains("No player targeted.", host.Run("draw"));

        // Target 1 is Borin Tide, who has no collection of his own, so reset deletes the temporary
        // collection made for him.
        var drawn = host.Run("target 1", "set Edit Value 2", "click Adjust Height", "draw");
        Assert.Contains("Target: Borin Tide  [Inactive]", drawn);
        Assert.Contains("Applied scale 2 to Borin Tide", drawn);
        Assert.Contains("Target: Borin Tide  [ACTIVE — Scale: 2.00000]", host.Run("draw"));
        Assert.Contains("Deleted temp collection for Borin Tide", host.Run("click Return to Default", "draw"));
    }

    [Fact]
    public void PlayersListPopupActsOnTheChosenPlayer()
    {
        using var host = new Harness();
        host.Run("/adh", "tab Players List");
        var drawn = host.Run("draw");
        // The list shows other players only, each with a button tagged by object index; index 0,
        // the local player, is left out.
        Assert.Contains("Borin Tide  [Adjust##1]", drawn);
        Assert.Contains("Cala Moon  [Adjust##2]", drawn);
        Assert.Contains("Dain Ash  [Adjust##3]", drawn);
        Assert.DoesNotContain("Adjust##0", drawn);
        // Remove All appears only once some player has an active scale.
        Assert.DoesNotContain("[Remove All]", drawn);

        drawn = host.Run("click Adjust##2", "draw");
        Assert.Contains("Cala Moon\n----\n##PopupSlider [slider]: 1.00000", drawn);
        // Return to Default is hidden in the popup while the chosen player has no scale applied.
        Assert.DoesNotContain("Return to Default", drawn);

        drawn = host.Run("set ##PopupInput 3.5", "click Adjust Height", "draw");
        Assert.Contains("Applied scale 3.5 to Cala Moon", drawn);
        // Reopening the popup after close shows the applied 3.5 in the input, and the list marks
        // the player as active.
        drawn = host.Run("close", "click Adjust##2", "draw");
        Assert.Contains("Cala Moon  [ACTIVE 3.50000]  [Adjust##2]", drawn);
        Assert.Contains("##PopupInput [input]: 3.50000", drawn);
        Assert.Contains("[Remove All]", drawn);

        Assert.Contains("Removed temp mod from borrowed collection for Cala Moon", host.Run("click Return to Default", "draw"));
        Assert.DoesNotContain("[Remove All]", host.Run("draw"));
    }

    [Fact]
    public void LogoutForgetsOverlaysAndSavesTheResetFlags()
    {
        // With max-height-on-change, scaling saves the previous height (50) to put back later.
        using var host = new Harness(config: "\"SetHeightToMaxOnChange\": true");
        host.Run("/adh 2", "target 1", "/adh 2");
        Assert.Contains("\"IsModActive\": true", host.Config);
        Assert.Contains("\"LastHeight\": 50", host.Config);

        // Logout clears the saved flags and forgets every overlay, so a later reset finds nothing
        // for Borin Tide.
        host.Run("logout");
        Assert.Contains("\"IsModActive\": false", host.Config);
        Assert.Contains("\"LastHeight\": 0", host.Config);
        Assert.Contains("No active mod found for Borin Tide@34", host.Run("/adh reset"));
    }

    [Fact]
    public void IpcCallsScaleAndResetTheLocalPlayer()
    {
        using var host = new Harness();
        // IPC scaling acts on the local player even while another player is targeted.
        Assert.Contains("Applied scale 2 to Aria Lark", host.Run("target 1", "ipc HeightAdjuster.SetScale 2"));
        Assert.Contains("Removed temp mod from borrowed collection for Aria Lark", host.Run("ipc HeightAdjuster.ResetScale"));
    }

    [Fact]
    public void DisposeUnregistersCommandsWindowAndIpc()
    {
        using var host = new Harness();
        host.Run("/adh");
        // The harness keeps running lines after dispose, so the commands, window and IPC methods
        // can be checked as gone.
        host.Session.Dispose();
        var after = host.Run("/adh", "draw", "ipc HeightAdjuster.SetScale 2", "ipc HeightAdjuster.ResetScale");
        Assert.Contains("Unknown command /adh", after);
        Assert.DoesNotContain("===", after);
        Assert.Contains("IPC method HeightAdjuster.SetScale was not registered yet", after);
        Assert.Contains("IPC method HeightAdjuster.ResetScale was not registered yet", after);
    }
}
