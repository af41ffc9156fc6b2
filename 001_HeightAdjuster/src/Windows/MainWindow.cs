/*
 * ImGui window with three tabs for scaling the local player, the current target, or a player
 * picked from the nearby list. The first two tabs share one scale, held in configuration.size and
 * edited by DrawSizeControls, while the list uses a popup with its own scale and the player
 * captured when its Adjust button is clicked. Applying calls penumbraApi.ApplyTempMod with an
 * object index, resetting calls RemoveTempMod with the identity from BuildPlayerIdentity, and each
 * ACTIVE label reads modTracker by that same identity.
 */
using System.Numerics;
using Dalamud.Game.ClientState.Objects.SubKinds;
using Dalamud.Game.ClientState.Objects.Types;
using Dalamud.Interface.Utility.Raii;
using Dalamud.Interface.Windowing;
using Dalamud.Bindings.ImGui;
using HeightAdjuster.Models;
using HeightAdjuster.Windows;
using HeightAdjuster.Utils;

namespace HeightAdjuster.Windows;

public class MainWindow : Window, IDisposable
{
    private readonly Plugin plugin;
    /// <summary>
    /// Copied from configuration.size whenever DrawSizeControls runs, which happens before the
    /// Adjust buttons read it.
    /// </summary>
    private float size = 1f;
    /// <summary>
    /// Lower bound enforced on every slider and input edit; there is no matching upper clamp for
    /// typed values.
    /// </summary>
    private float minSize = 0.00001f;

    /// <summary>
    /// Set when a row's Adjust button is clicked and read by the popup on later frames.
    /// </summary>
    private string? _selectedPlayerIdentity;
    private int _selectedObjectIndex;
    private string _selectedPlayerName = string.Empty;
    private float _popupSize = 1f;

    public MainWindow(Plugin plugin)
        : base("Height Adjuster##With a hidden ID", ImGuiWindowFlags.NoScrollbar | ImGuiWindowFlags.NoScrollWithMouse)
    {
        SizeConstraints = new WindowSizeConstraints
        {
            MinimumSize = new Vector2(420, 260),
            MaximumSize = new Vector2(float.MaxValue, float.MaxValue)
        };

        this.plugin = plugin;
    }

    public void Dispose() { }

    public override void Draw()
    {
        // The using scopes close the tab bar and each tab item; when the bar is not shown nothing
        // else is drawn.
        using var tabs = ImRaii.TabBar("MainTabs");
        if (!tabs) return;

        using (var tab = ImRaii.TabItem("Self"))
            if (tab) DrawSelfTab();

        using (var tab = ImRaii.TabItem("Other Players"))
            if (tab) DrawOtherPlayersTab();

        using (var tab = ImRaii.TabItem("Players List"))
            if (tab) DrawPlayersListTab();
    }

    private void DrawSelfTab()
    {
        var player = Service.objectTable.LocalPlayer;
        if (player == null)
        {
            ImGui.TextColored(new Vector4(0.5f, 0.5f, 0.5f, 1f), "Not logged in.");
            return;
        }

        string identity = PenumbraIpc.BuildPlayerIdentity(player);

        // TryGet's out value is nullable, so it is checked as well as the return value.
        if (Service.modTracker.TryGet(identity, out var mod) && mod != null)
            ImGui.TextColored(new Vector4(0f, 1f, 0f, 1f), $"ACTIVE — Scale: {mod.Scale:F5}");
        else
            ImGui.TextColored(new Vector4(0.5f, 0.5f, 0.5f, 1f), "Inactive");

        ImGui.Separator();
        DrawSizeControls();
        ImGui.Separator();

        // Copied to a local because ImGui.Checkbox needs a ref and a property cannot be passed by
        // ref.
        bool setMaxOnChange = Service.configuration.SetHeightToMaxOnChange;
        if (ImGui.Checkbox("Always set to Max Height", ref setMaxOnChange))
        {
            Service.configuration.SetHeightToMaxOnChange = setMaxOnChange;
            Service.configuration.Save();
        }

        bool enableEffects = Service.configuration.EnableGiantStepsEffects;
        if (ImGui.Checkbox("Giant Steps effects at 3.0+ scale", ref enableEffects))
        {
            Service.configuration.EnableGiantStepsEffects = enableEffects;
            Service.configuration.Save();
            // Turning effects on reinstalls the mod first, and either change refreshes the local
            // player's state with a redraw.
            if (enableEffects) Service.giantStepsMod?.EnsureInstalled();
            Service.giantStepsMod?.RefreshSelfState(redraw: true);
        }

        ImGui.Spacing();
        if (ImGui.Button("Adjust Height"))
            Service.penumbraApi?.ApplyTempMod(0, size);

        ImGui.SameLine();
        if (ImGui.Button("Return to Default"))
            Service.penumbraApi?.RemoveTempMod(PenumbraIpc.BuildPlayerIdentity(player));
    }

    private void DrawOtherPlayersTab()
    {
        // The type pattern also rejects targets that are not player characters, such as NPCs.
        if (Service.targetManager.Target is not IPlayerCharacter target)
        {
            ImGui.TextColored(new Vector4(0.5f, 0.5f, 0.5f, 1f), "No player targeted.");
            ImGui.TextColored(new Vector4(0.6f, 0.6f, 0.6f, 1f), "Target a player character to adjust their height.");
            return;
        }

        string identity = PenumbraIpc.BuildPlayerIdentity(target);
        ImGui.TextColored(new Vector4(0.4f, 0.8f, 1f, 1f), $"Target: {target.Name}");
        ImGui.SameLine();

        if (Service.modTracker.TryGet(identity, out var mod) && mod != null)
            ImGui.TextColored(new Vector4(0f, 1f, 0f, 1f), $"[ACTIVE — Scale: {mod.Scale:F5}]");
        else
            ImGui.TextColored(new Vector4(0.5f, 0.5f, 0.5f, 1f), "[Inactive]");

        ImGui.Separator();
        DrawSizeControls();
        ImGui.Spacing();

        if (ImGui.Button("Adjust Height"))
            Service.penumbraApi?.ApplyTempMod(target.ObjectIndex, size);

        ImGui.SameLine();
        if (ImGui.Button("Return to Default"))
            Service.penumbraApi?.RemoveTempMod(identity);
    }

    private void DrawPlayersListTab()
    {
        var localPlayer = Service.objectTable.LocalPlayer;
        ImGui.Text("Nearby Players:");
        ImGui.Separator();

        // A height of -28 fills the space but leaves a row below for the Remove All button.
        if (ImGui.BeginChild("PlayersList", new Vector2(0, -28), true))
        {
            bool anyPlayers = false;
            foreach (var obj in Service.objectTable)
            {
                if (obj is not IPlayerCharacter player) continue;
                // The local player is skipped by object index, so the list shows only other
                // players.
                if (localPlayer != null && obj.ObjectIndex == localPlayer.ObjectIndex) continue;
                anyPlayers = true;

                string identity = PenumbraIpc.BuildPlayerIdentity(player);
                bool hasMod = Service.modTracker.TryGet(identity, out var mod) && mod != null;

                ImGui.Text($"{player.Name}");

                if (hasMod)
                {
                    ImGui.SameLine();
                    ImGui.TextColored(new Vector4(0f, 1f, 0f, 1f), $"[ACTIVE {mod!.Scale:F5}]");
                }

                ImGui.SameLine();
                // The "##" suffix gives each row's button a unique ID while every label reads
                // "Adjust".
                if (ImGui.SmallButton($"Adjust##{player.ObjectIndex}"))
                {
                    _selectedPlayerIdentity = identity;
                    _selectedObjectIndex = player.ObjectIndex;
                    _selectedPlayerName = player.Name.ToString();
                    // The popup opens at the player's current scale if one is tracked, otherwise
                    // at the saved size.
                    _popupSize = hasMod ? mod!.Scale : Service.configuration.size;
                    ImGui.OpenPopup("PlayerPopup");
                }
            }

            if (!anyPlayers)
                ImGui.TextColored(new Vector4(0.5f, 0.5f, 0.5f, 1f), "No nearby players.");

            // Drawn inside the child because OpenPopup there and BeginPopup must share the same ID
            // stack to find "PlayerPopup".
            DrawPlayerPopup();
        }
        // ImGui needs EndChild even when BeginChild returns false.
        ImGui.EndChild();

        if (Service.modTracker.Count > 0)
        {
            if (ImGui.Button("Remove All"))
                Service.penumbraApi?.RemoveAllTempMods();
        }
    }

    private void DrawPlayerPopup()
    {
        if (!ImGui.BeginPopup("PlayerPopup")) return;

        ImGui.TextColored(new Vector4(0.4f, 0.8f, 1f, 1f), _selectedPlayerName);
        ImGui.Separator();

        // The slider stops at 15, but the input field can go higher; only the lower bound is
        // enforced after both.
        ImGui.SliderFloat("##PopupSlider", ref _popupSize, minSize, 15f, "%.5f");
        ImGui.TextDisabled(ScaleToIrlHeight(_popupSize));
        ImGui.InputFloat("##PopupInput", ref _popupSize, minSize, 0.1f, "%.5f");
        _popupSize = Math.Max(_popupSize, minSize);

        ImGui.Spacing();
        if (ImGui.Button("Adjust Height"))
            Service.penumbraApi?.ApplyTempMod(_selectedObjectIndex, _popupSize);

        // The reset button shows only while the tracker still holds a mod for the selected
        // identity.
        if (_selectedPlayerIdentity != null && Service.modTracker.HasMod(_selectedPlayerIdentity))
        {
            ImGui.SameLine();
            if (ImGui.Button("Return to Default"))
                Service.penumbraApi?.RemoveTempMod(_selectedPlayerIdentity);
        }

        ImGui.EndPopup();
    }

    private static string ScaleToIrlHeight(float scale)
    {
        // Example: scale 1 gives 161 cm, about 63.39 in, rounded to 63, shown as "~161 cm
        // (5'3")"; scale 2 gives 322 cm, 127 in, "10'7"".
        float cm = scale * 161f;
        int totalInches = (int)Math.Round(cm / 2.54f);
        int ft = totalInches / 12;
        int inch = totalInches % 12;
        return $"~{cm:F0} cm  ({ft}'{inch}\")";
    }

    private void DrawSizeControls()
    {
        // Reloaded every frame so changes from /bigger, /smaller or the other tab show here.
        size = Service.configuration.size;
        bool sliderChanged = ImGui.SliderFloat("Height Slider", ref size, minSize, 15f, "%.5f");
        // Must be read right after the slider, since it reports only on the most recently drawn
        // item; the later call reports on the input field.
        bool sliderDone    = ImGui.IsItemDeactivatedAfterEdit();
        bool inputChanged  = ImGui.InputFloat("Edit Value", ref size, minSize, 0.1f, "%.5f");

        if (sliderChanged || inputChanged)
        {
            size = Math.Max(size, minSize);
            Service.configuration.size = size;
        }
        // Saved when an edit of either field finishes, which can be a frame after its last
        // change; until then the size only changes in memory.
        if (sliderDone || ImGui.IsItemDeactivatedAfterEdit())
            Service.configuration.Save();

        ImGui.TextDisabled(ScaleToIrlHeight(size));
    }
}
