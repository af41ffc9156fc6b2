/*
 * Keeps one Penumbra mod, installed from a .pmp archive bundled with the plugin, and switches it
 * on or off for the local player in the collection Penumbra resolves for object index 0.
 * EnsureInstalled tries the directory saved in the shared configuration, then a name match in
 * Penumbra's mod list, and only then installs. The install stays pending until a ModAdded event
 * reports a directory holding the expected mod name, which is then saved. SetSelfEnabled and
 * RefreshSelfState do nothing until that directory exists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Dalamud.Plugin;
using Dalamud.Plugin.Services;
using Dalamud.Game.ClientState.Objects.SubKinds;
using Dalamud.Game.ClientState.Objects.Types;
using Penumbra.Api.Enums;
using Penumbra.Api.IpcSubscribers;
using HeightAdjuster.Models;

namespace HeightAdjuster.Utils {
    // Maintains a permanent Penumbra mod ("Giant Steps (Fenvoza)") built from GiantSteps.pmp and
    // toggles it at priority 150 in the player's effective Penumbra collection.
    internal sealed class GiantStepsPermanentMod : IDisposable {
        /// <summary>
        /// Looked up in a Resources folder beside the plugin assembly, e.g. &lt;assembly
        /// dir&gt;/Resources/GiantSteps.pmp.
        /// </summary>
        private const string PmpFilename = "GiantSteps.pmp";
        /// <summary>
        /// Compared ordinally against mod display names (the mod list's values), both to find an
        /// existing copy and to recognise the ModAdded event for this install.
        /// </summary>
        private const string ExpectedModName = "Giant Steps (Fenvoza)";
        private const int PermanentModPriority = 150;

        private readonly IDalamudPluginInterface pluginInterface;
        private readonly GetModList getModList;
        private readonly InstallMod installMod;
        private readonly GetCollectionForObject getCollectionForObject;
        private readonly TrySetMod trySetMod;
        private readonly TrySetModPriority trySetModPriority;
        private readonly RedrawObject redrawObject;

        /// <summary>
        /// Live only while an install is pending; released on the matching ModAdded event, on a
        /// failed or throwing install, and in Dispose.
        /// </summary>
        private IDisposable? _modAddedSub;
        /// <summary>
        /// True from the InstallMod call, unless it fails, until the matching ModAdded event
        /// arrives; blocks a second install and gates OnModAdded.
        /// </summary>
        private bool _installPending;

        public GiantStepsPermanentMod(IDalamudPluginInterface pi) {
            pluginInterface        = pi;
            getModList             = new GetModList(pi);
            installMod             = new InstallMod(pi);
            getCollectionForObject = new GetCollectionForObject(pi);
            trySetMod              = new TrySetMod(pi);
            trySetModPriority      = new TrySetModPriority(pi);
            redrawObject           = new RedrawObject(pi);
        }

        /// <summary>
        /// Releases only a pending ModAdded subscription; the installed mod, its enabled state and
        /// the saved directory are left as they are.
        /// </summary>
        public void Dispose() {
            _modAddedSub?.Dispose();
            _modAddedSub = null;
        }

        /// <summary>
        /// Three checks in order, each ending the call on a hit: saved directory still in the mod
        /// list, then a mod with the expected name (its directory is saved), else Install. A null
        /// mod list means Penumbra could not be queried, so nothing changes.
        /// </summary>
        public void EnsureInstalled() {
            if (!Service.configuration.EnableGiantStepsEffects) {
                Plugin.Log.Debug("[HeightAdjuster] GiantStepsPermanentMod: effects disabled, skipping install.");
                return;
            }

            try {
                var modList = SafeGetModList();
                if (modList == null) return;

                var storedDir = Service.configuration.GiantStepsModDirectory;
                // A saved directory no longer in the list (the mod was removed) falls through to
                // the name search and, failing that, a fresh install.
                if (!string.IsNullOrEmpty(storedDir) && modList.ContainsKey(storedDir)) {
                    Plugin.Log.Debug($"[HeightAdjuster] GiantSteps permanent mod already installed (dir='{storedDir}').");
                    return;
                }

                // With no match FirstOrDefault yields a default pair whose Key is null, hence the
                // Key test; if several mods share the name, the first enumerated is taken.
                var existing = modList.FirstOrDefault(kvp => string.Equals(kvp.Value, ExpectedModName, StringComparison.Ordinal));
                if (existing.Key != null) {
                    Plugin.Log.Information($"[HeightAdjuster] GiantSteps mod found by name at dir='{existing.Key}'; storing.");
                    Service.configuration.GiantStepsModDirectory = existing.Key;
                    Service.configuration.Save();
                    return;
                }

                Install();
            } catch (Exception ex) {
                Plugin.Log.Error(ex, "[HeightAdjuster] GiantStepsPermanentMod.EnsureInstalled failed");
                // An install that threw is not pending, and its subscription is released.
                _installPending = false;
                _modAddedSub?.Dispose();
                _modAddedSub = null;
            }
        }

        /// <summary>
        /// Enables only when effects are on and the local player's tracked scale reaches the
        /// threshold; a tracked scale of 2.5, no tracker entry, or no local player all disable.
        /// </summary>
        public void RefreshSelfState(bool redraw = true) {
            var shouldEnable = Service.configuration.EnableGiantStepsEffects && IsSelfActiveGiant();
            SetSelfEnabled(shouldEnable, redraw);
        }

        /// <summary>
        /// Without a saved directory nothing is sent to Penumbra; a disable request passes
        /// silently, an enable request is logged at debug level.
        /// </summary>
        public void SetSelfEnabled(bool enabled, bool redraw) {
            var dir = Service.configuration.GiantStepsModDirectory;
            if (string.IsNullOrEmpty(dir)) {
                if (enabled) Plugin.Log.Debug("[HeightAdjuster] GiantStepsPermanentMod: mod not installed yet, cannot enable.");
                return;
            }

            try {
                // Object index 0 is the local player.
                var (resolved, _, collection) = getCollectionForObject.Invoke(0);
                if (!resolved || collection.Id == Guid.Empty) {
                    Plugin.Log.Warning("[HeightAdjuster] GiantStepsPermanentMod: could not resolve player effective collection.");
                    return;
                }

                var result = trySetMod.Invoke(collection.Id, dir, enabled, "");
                switch (result) {
                    case PenumbraApiEc.Success:
                        Plugin.Log.Information($"[HeightAdjuster] GiantSteps permanent mod {(enabled ? "enabled" : "disabled")} in collection '{collection.Name}'.");
                        break;
                    case PenumbraApiEc.NothingChanged:
                        // Returning here also skips the priority call and the redraw, so an
                        // unchanged state costs no redraw.
                        return; // Already in the desired state — silent
                    case PenumbraApiEc.ModMissing:
                        Plugin.Log.Warning($"[HeightAdjuster] GiantSteps mod dir '{dir}' not found; clearing stored dir.");
                        // Clearing the directory lets the next EnsureInstalled find the mod by
                        // name or reinstall it, and turns SetSelfEnabled into a no-op until then.
                        Service.configuration.GiantStepsModDirectory = string.Empty;
                        Service.configuration.Save();
                        return;
                    default:
                        Plugin.Log.Error($"[HeightAdjuster] Failed to {(enabled ? "enable" : "disable")} GiantSteps permanent mod in '{collection.Name}': {result}");
                        return;
                }

                // Re-assert priority on enable only.
                if (enabled) {
                    // Both Success and NothingChanged mean the priority is already 150; any other
                    // result is only logged and the mod stays enabled.
                    var priorityResult = trySetModPriority.Invoke(collection.Id, dir, PermanentModPriority, "");
                    if (priorityResult is not (PenumbraApiEc.Success or PenumbraApiEc.NothingChanged)) {
                        Plugin.Log.Error($"[HeightAdjuster] Failed to set GiantSteps mod priority to {PermanentModPriority}: {priorityResult}");
                    }
                }

                // Only object 0 is redrawn; callers that redraw the player themselves afterwards
                // pass false to avoid a second redraw.
                if (redraw) {
                    redrawObject.Invoke(0);
                }
            } catch (Exception ex) {
                Plugin.Log.Error(ex, "[HeightAdjuster] GiantStepsPermanentMod.SetSelfEnabled failed");
            }
        }

        private static bool IsSelfActiveGiant() {
            var player = Service.objectTable.LocalPlayer;
            if (player == null) return false;
            var id = PenumbraIpc.BuildPlayerIdentity(player);
            // Tracker keys are name@homeWorldId strings, so the entry is found by rebuilding that
            // identity; a scale equal to the threshold counts, e.g. 3.0 yes, 2.99 no.
            return Service.modTracker.TryGet(id, out var active) && active != null && active.Scale >= PenumbraIpc.GiantStepsThreshold;
        }

        private void Install() {
            // Blocks a second InstallMod while the first is not yet confirmed by ModAdded.
            if (_installPending) {
                Plugin.Log.Debug("[HeightAdjuster] GiantSteps permanent mod install already pending.");
                return;
            }

            var pmpPath = System.IO.Path.Combine(pluginInterface.AssemblyLocation.Directory!.FullName, "Resources", PmpFilename);
            if (!System.IO.File.Exists(pmpPath)) {
                Plugin.Log.Error($"[HeightAdjuster] GiantSteps.pmp not found at '{pmpPath}'; cannot install permanent mod.");
                return;
            }

            // Subscribed, and marked pending, before InstallMod is invoked so that a ModAdded
            // event raised during the call is not missed.
            _modAddedSub = ModAdded.Subscriber(pluginInterface, OnModAdded);
            _installPending = true;

            var result = installMod.Invoke(pmpPath);
            // A non-success result undoes the subscription and the pending flag so a later
            // EnsureInstalled can retry.
            if (result != PenumbraApiEc.Success) {
                Plugin.Log.Error($"[HeightAdjuster] InstallMod returned {result} for '{pmpPath}'.");
                _installPending = false;
                _modAddedSub.Dispose();
                _modAddedSub = null;
                return;
            }

            Plugin.Log.Information($"[HeightAdjuster] GiantSteps.pmp queued for installation from '{pmpPath}'.");
        }

        /// <summary>
        /// Events with no install pending are ignored; while pending, another mod's addition
        /// returns early and leaves the subscription active to wait for this one.
        /// </summary>
        private void OnModAdded(string dirName) {
            if (!_installPending) return;

            try {
                var modList = SafeGetModList();
                if (modList == null) return;
                if (!modList.TryGetValue(dirName, out var name)) return;

                if (!string.Equals(name, ExpectedModName, StringComparison.Ordinal)) {
                    Plugin.Log.Debug($"[HeightAdjuster] ModAdded '{dirName}' ('{name}') is not our GiantSteps mod; ignoring.");
                    return;
                }

                Plugin.Log.Information($"[HeightAdjuster] GiantSteps permanent mod installed as dir='{dirName}'.");
                _installPending = false;
                _modAddedSub?.Dispose();
                _modAddedSub = null;

                Service.configuration.GiantStepsModDirectory = dirName;
                Service.configuration.Save();

                // The permanent mod is only toggled for the local player.
                if (Service.objectTable.LocalPlayer != null) {
                    // Applies the current enable decision at once, since SetSelfEnabled did
                    // nothing while no directory was saved.
                    RefreshSelfState(redraw: true);
                }
            } catch (Exception ex) {
                Plugin.Log.Error(ex, "[HeightAdjuster] GiantStepsPermanentMod.OnModAdded failed");
            }
        }

        /// <summary>
        /// Turns an exception from GetModList into a logged null, which callers take as stop for
        /// now; keys are mod directories, values display names.
        /// </summary>
        private Dictionary<string, string>? SafeGetModList() {
            try {
                return getModList.Invoke();
            } catch (Exception ex) {
                Plugin.Log.Error(ex, "[HeightAdjuster] GiantStepsPermanentMod: failed to invoke GetModList");
                return null;
            }
        }
    }
}
