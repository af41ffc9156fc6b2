using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using Dalamud.Plugin;
using Dalamud.Game.ClientState.Objects.SubKinds;
using Dalamud.Game.ClientState.Objects.Types;
using Penumbra.Api.Enums;
using Penumbra.Api.IpcSubscribers;
using Glamourer.Api.IpcSubscribers;
using Glamourer.Api.Enums;
using Newtonsoft.Json.Linq;
using Dalamud.Plugin.Services;
using Penumbra.GameData.Enums;
using HeightAdjuster.Interop.Glamourer;
using HeightAdjuster.Models;
using HeightAdjuster.Utils;

namespace HeightAdjuster.Utils {
    /// <summary>
    /// Handles IPC communication with Penumbra and Glamourer for height modifications
    /// </summary>
    internal class PenumbraIpc {
        // Tag identifying our temporary mod in Penumbra.
        private const string ModTag = "Height Mod (Fenvoza)";

        /// <summary>
        /// Priority of the temporary height mod. Removal from a borrowed collection has to pass
        /// this same value.
        /// </summary>
        private const int ModPriority = 99;
        /// <summary>
        /// Scale at or above which the extra Giant Steps files (other players) or the permanent mod
        /// (local player) take effect; 3.0 counts.
        /// </summary>
        internal const float GiantStepsThreshold = 3.0f;

        /// <summary>
        /// Every subrace receives an entry, so the chosen scale applies whatever the target's clan
        /// turns out to be.
        /// </summary>
        private static readonly string[] AllSubRaces = [
            "Midlander", "Highlander", "Wildwood", "Duskwight", "Plainsfolk", "Dunesfolk",
            "SeekerOfTheSun", "KeeperOfTheMoon", "Seawolf", "Hellsguard", "Raen", "Xaela",
            "Helion", "Lost", "Rava", "Veena"
        ];

        private readonly IDalamudPluginInterface pluginInterface;

        private readonly RedrawObject redrawObject;
        private readonly AddTemporaryMod addMod;
        private readonly RemoveTemporaryMod removeMod;
        private readonly CreateTemporaryCollection createCollection;
        private readonly DeleteTemporaryCollection deleteCollection;
        private readonly AssignTemporaryCollection assignCollection;
        private readonly GetCollectionForObject getCollectionForObject;

        private readonly GetState getState;
        private readonly ApplyState applyState;

        private readonly Penumbra.Api.IpcSubscribers.ApiVersion penumbraApiVersion;
        private readonly Glamourer.Api.IpcSubscribers.ApiVersion glamourerApiVersion;

        /// <summary>
        /// Initializes a new instance of the PenumbraIpc class
        /// </summary>
        /// <param name="pluginInterface">The plugin interface from Dalamud</param>
        public PenumbraIpc(IDalamudPluginInterface pluginInterface) {
            this.pluginInterface = pluginInterface;

            this.redrawObject = new RedrawObject(pluginInterface);
            this.addMod = new AddTemporaryMod(pluginInterface);
            this.removeMod = new RemoveTemporaryMod(pluginInterface);
            this.createCollection = new CreateTemporaryCollection(pluginInterface);
            this.deleteCollection = new DeleteTemporaryCollection(pluginInterface);
            this.assignCollection = new AssignTemporaryCollection(pluginInterface);
            this.getCollectionForObject = new GetCollectionForObject(pluginInterface);

            this.getState = new GetState(pluginInterface);
            this.applyState = new ApplyState(pluginInterface);

            this.penumbraApiVersion = new Penumbra.Api.IpcSubscribers.ApiVersion(pluginInterface);
            this.glamourerApiVersion = new Glamourer.Api.IpcSubscribers.ApiVersion(pluginInterface);
        }

        /// <summary>
        /// Checks if both Penumbra and Glamourer IPC are available
        /// </summary>
        /// <returns>True if both plugins' IPC are available</returns>
        private bool CheckIpcAvailability() {
            // A successful version call on both plugins is treated as proof that their IPC is
            // reachable.
            try {
                // Try to get API versions - if this fails, the IPC is not available
                this.penumbraApiVersion.Invoke();
                this.glamourerApiVersion.Invoke();
                return true;
            } catch (Exception) {
                Plugin.Log.Error("[HeightAdjuster] Penumbra or Glamourer is not available. Make sure both plugins are installed and loaded.");
                return false;
            }
        }

        /// <summary>
        /// Builds a player identity string (name@homeWorldId) from a player character
        /// </summary>
        /// <param name="character">The player character</param>
        /// <returns>A unique identity string for the player</returns>
        public static string BuildPlayerIdentity(IPlayerCharacter character) {
            // Name plus home world row ID, e.g. "Some Name@21", so players who share a name on
            // different worlds stay apart.
            return $"{character.Name}@{character.HomeWorld.RowId}";
        }

        /// <summary>
        /// Resolves the object table index for a tracked player by name and world ID
        /// </summary>
        /// <param name="playerIdentity">The player identity in name@homeWorldId format</param>
        /// <returns>The ObjectIndex if the player is found, or null if not nearby</returns>
        public static int? ResolveObjectIndex(string playerIdentity) {
            // Linear scan; returns null when the player is not in the current object table.
            foreach (var obj in Service.objectTable) {
                if (obj is not IPlayerCharacter pc) continue;
                if (BuildPlayerIdentity(pc) == playerIdentity)
                    return obj.ObjectIndex;
            }
            return null;
        }

        /// <summary>
        /// Generates an RSP manipulation for height scaling (compressed)
        /// </summary>
        /// <param name="scale">The scale factor (1.0 = default)</param>
        /// <param name="pinMinSize">If true, MinSize entries are emitted alongside the MaxSize entries</param>
        /// <returns>Base64-encoded compressed manipulation JSON</returns>
        public string GenerateRspManipulation(float scale, bool pinMinSize = false) {
            // Invariant culture keeps the decimal point a '.' in the JSON, e.g. 2.5 stays "2.5"
            // and never "2,5".
            var heightValue = scale.ToString(CultureInfo.InvariantCulture);
            var sb = new StringBuilder("[");
            bool first = true;

            foreach (var subRace in AllSubRaces) {
                foreach (var gender in new[] { "Male", "Female" }) {
                    if (!first) sb.Append(',');
                    first = false;
                    // One MaxSize entry per subrace and gender: 16 subraces × 2 genders = 32
                    // entries, or 64 when pinMinSize adds the MinSize entries.
                    sb.Append($"{{\"Type\":\"Rsp\",\"Manipulation\":{{\"Entry\":{heightValue},\"SubRace\":\"{subRace}\",\"Attribute\":\"{gender}MaxSize\"}}}}");
                    if (pinMinSize)
                        sb.Append($",{{\"Type\":\"Rsp\",\"Manipulation\":{{\"Entry\":{heightValue},\"SubRace\":\"{subRace}\",\"Attribute\":\"{gender}MinSize\"}}}}");
                }
            }
            sb.Append(']');

            Plugin.Log.Information($"[HeightAdjuster] Generated RSP manipulation: {sb}");
            return CompressToBase64(sb.ToString());
        }

        /// <summary>
        /// Compresses JSON data using GZip and converts to base64
        /// </summary>
        /// <param name="jsonData">The JSON string to compress</param>
        /// <returns>Base64-encoded compressed data</returns>
        private string CompressToBase64(string jsonData) {
            using var msCompressed = new MemoryStream();

            // leaveOpen keeps the memory stream alive after the GZip stream is disposed, and
            // disposing is what flushes the final compressed block.
            using (var gzipStream = new GZipStream(msCompressed, CompressionMode.Compress, leaveOpen: true)) {
                // A single zero byte is written ahead of the JSON inside the compressed payload,
                // so the JSON starts at byte 1 once decompressed.
                gzipStream.WriteByte(0x00);

                // Write JSON data after the leading zero byte
                var jsonBytes = Encoding.UTF8.GetBytes(jsonData);
                gzipStream.Write(jsonBytes, 0, jsonBytes.Length);
            }

            msCompressed.Flush();
            msCompressed.Position = 0;
            return Convert.ToBase64String(msCompressed.ToArray());
        }

        /// <summary>
        /// Applies a temporary mod to a player character with the specified height scale
        /// </summary>
        /// <param name="objectIndex">The object index of the player character</param>
        /// <param name="size">The scale value</param>
        public void ApplyTempMod(int objectIndex, float size) {
            try {
                if (!CheckIpcAvailability()) {
                    return;
                }

                var character = Service.objectTable[objectIndex];
                if (character is not IPlayerCharacter pc) {
                    Plugin.Log.Error($"[HeightAdjuster] No player character at object index {objectIndex}");
                    return;
                }

                var playerIdentity = BuildPlayerIdentity(pc);
                var characterName = character.Name.ToString();

                // Get Glamourer state for gender and subrace detection.
                // If the state is locked, fall back to reading gender/clan directly from the game's character memory.
                var (glamourerResult, jsonObj) = this.getState.Invoke(objectIndex);
                bool isMale;
                string subRace;
                JObject? glamourerState = null;
                GlamourerState? gs = null;

                if (glamourerResult == GlamourerApiEc.Success) {
                    // On Success the state object is expected to be present, which is why the
                    // null-forgiving operator is used.
                    glamourerState = jsonObj!;
                    gs = glamourerState;
                    if (gs == null) {
                        Plugin.Log.Error($"[HeightAdjuster] Glamourer state was null for {characterName}");
                        return;
                    }
                    isMale = gs.Customize.Gender.Value == 0;
                    subRace = ((SubRace)gs.Customize.Clan.Value).ToString();
                } else if (glamourerResult == GlamourerApiEc.InvalidKey) {
                    Plugin.Log.Warning($"[HeightAdjuster] Glamourer state locked for {characterName}, reading gender/clan from game memory");
                    (isMale, subRace) = ReadCustomizeFromGameObject(pc);
                } else {
                    Plugin.Log.Error($"[HeightAdjuster] Failed to get Glamourer state for {characterName}: {glamourerResult}");
                    return;
                }

                // Handle Set Height to Max on Change — for the local player only:
                // the Glamourer height slider is set to max (100) and the previous value is kept for restoring.
                int? heightBefore = null; // Saved as the revert value; stays null if max-on-change is inactive
                // Needs the Glamourer state object, so this is skipped when the state came from
                // game memory.
                if (gs != null && objectIndex == 0 && Service.configuration.SetHeightToMaxOnChange) {
                    var heightValue = gs.Customize.Height?.Value;
                    if (heightValue != 100) {
                        // Only the first application records a height; the update branch keeps the
                        // tracked SavedHeight, so repeated changes still restore the original.
                        heightBefore = gs.Customize.Height?.Value ?? 0;

                        glamourerState!["Customize"]!["Height"]!["Value"] = 100;
                        var applyResult = this.applyState.Invoke(glamourerState, objectIndex, 0, ApplyFlag.Customization);
                        if (applyResult != GlamourerApiEc.Success) {
                            Plugin.Log.Error($"[HeightAdjuster] Failed to set height to max for {characterName}: {applyResult}");
                            // Not fatal — proceed with RSP manipulation
                        }
                    }
                }

                // Other players get MinSize pinned as well; the local player only gets MaxSize.
                var pinMinSize = objectIndex != 0;
                var manipulation = GenerateRspManipulation(size, pinMinSize);

                // Build Giant Step paths only when enabled, above threshold, and for non-self targets.
                var giantStepsPaths = (objectIndex != 0 && size >= GiantStepsThreshold && Service.configuration.EnableGiantStepsEffects)
                    ? GiantStepsFileProvider.BuildFileMap(pluginInterface, subRace, isMale)
                    : new Dictionary<string, string>();

                // If we already have an active mod for this player, just update it
                if (Service.modTracker.TryGet(playerIdentity, out var existing) && existing != null) {
                    var updateResult = this.addMod.Invoke(ModTag, existing.TempCollectionId, giantStepsPaths, manipulation, ModPriority);
                    if (updateResult != PenumbraApiEc.Success) {
                        Plugin.Log.Error($"[HeightAdjuster] Failed to update temp mod for {characterName}: {updateResult}");
                        return;
                    }
                    Plugin.Log.Information($"[HeightAdjuster] Updated scale {size} for {characterName} (reused collection)");
                    Service.modTracker.Add(existing with {
                        Scale = size,
                        SubRace = subRace,
                        IsMale = isMale,
                    });
                } else {
                    Guid collectionId;
                    bool ownsCollection;

                    // Borrow the player's own individual collection if Penumbra has one set, so
                    // their other applied mods stay in place.
                    var gcResult = this.getCollectionForObject.Invoke(objectIndex);
                    // Without one, the effective collection is shared with other players (or an
                    // Empty id), so a private temporary collection is created instead.
                    if (gcResult.ObjectValid && gcResult.IndividualSet && gcResult.EffectiveCollection.Id != Guid.Empty) {
                        collectionId = gcResult.EffectiveCollection.Id;
                        ownsCollection = false;
                        Plugin.Log.Information($"[HeightAdjuster] Borrowing collection '{gcResult.EffectiveCollection.Name}' for {characterName}");
                    } else {
                        // Assigned in the next step with forced replacement; when that fails, the
                        // new collection is deleted so it is not left behind.
                        var createResult = this.createCollection.Invoke(playerIdentity, $"HeightAdjuster_{characterName}", out collectionId);
                        if (createResult != PenumbraApiEc.Success) {
                            Plugin.Log.Error($"[HeightAdjuster] Failed to create temp collection for {characterName}: {createResult}");
                            return;
                        }

                        var assignResult = this.assignCollection.Invoke(collectionId, objectIndex, true);
                        if (assignResult != PenumbraApiEc.Success) {
                            Plugin.Log.Error($"[HeightAdjuster] Failed to assign temp collection to {characterName}: {assignResult}");
                            this.deleteCollection.Invoke(collectionId);
                            return;
                        }
                        ownsCollection = true;
                        Plugin.Log.Information($"[HeightAdjuster] Created new temp collection for {characterName}");
                    }

                    var addResult = this.addMod.Invoke(ModTag, collectionId, giantStepsPaths, manipulation, ModPriority);

                    if (addResult != PenumbraApiEc.Success) {
                        Plugin.Log.Error($"[HeightAdjuster] Failed to add temp mod for {characterName}: {addResult}");

                        // A borrowed collection belongs to the player and is never deleted here.
                        if (ownsCollection)
                            this.deleteCollection.Invoke(collectionId);
                        return;
                    }

                    Plugin.Log.Information($"[HeightAdjuster] Applied scale {size} to {characterName} ({(isMale ? "Male" : "Female")} {subRace})");

                    // Track the active mod
                    Service.modTracker.Add(new ActiveHeightMod(
                        PlayerIdentity: playerIdentity,
                        DisplayName: characterName,
                        TempCollectionId: collectionId,
                        Scale: size,
                        SavedHeight: heightBefore,
                        SubRace: subRace,
                        IsMale: isMale,
                        OwnsCollection: ownsCollection
                    ));
                }

                // Update legacy config flags for self
                if (objectIndex == 0) {
                    Service.configuration.IsModActive = true;
                    // Gets 0 unless max-on-change replaced the height on this call, so an update
                    // resets it to 0.
                    Service.configuration.LastHeight = heightBefore ?? 0;
                    Service.configuration.Save();

                    // Toggle the pre-installed Giant Steps Penumbra mod based on whether self height crosses the threshold.
                    var giantStepsEnabled = Service.configuration.EnableGiantStepsEffects && size >= GiantStepsThreshold;
                    // redraw is false because the redraw requested below already covers the
                    // change.
                    Service.giantStepsMod?.SetSelfEnabled(giantStepsEnabled, redraw: false);
                }

                // Request redraw
                this.redrawObject.Invoke(objectIndex);

            } catch (Exception ex) {
                Plugin.Log.Error(ex, "[HeightAdjuster] Error applying temp mod");
            }
        }

        /// <summary>
        /// Removes the temporary mod and restores the original height for a specific player
        /// </summary>
        /// <param name="playerIdentity">The player identity in name@homeWorldId format</param>
        public void RemoveTempMod(string playerIdentity) {
            RemoveTempModInternal(playerIdentity, redraw: true);
        }

        /// <summary>
        /// Restores the saved height when the player is nearby, then releases the collection or the
        /// mod entry. The tracker entry is removed even if the Penumbra calls fail.
        /// </summary>
        private void RemoveTempModInternal(string playerIdentity, bool redraw) {
            try {
                if (!CheckIpcAvailability()) {
                    return;
                }

                if (!Service.modTracker.TryGet(playerIdentity, out var mod) || mod == null) {
                    Plugin.Log.Warning($"[HeightAdjuster] No active mod found for {playerIdentity}");
                    return;
                }

                // Try to resolve the object index for Glamourer restore
                var objectIndex = ResolveObjectIndex(playerIdentity);

                // Restore the original height via Glamourer if the player is nearby
                if (objectIndex != null && mod.SavedHeight != null) {
                    var (getResult, jsonObj) = this.getState.Invoke(objectIndex.Value);
                    if (getResult == GlamourerApiEc.Success && jsonObj != null) {
                        jsonObj["Customize"]!["Height"]!["Value"] = mod.SavedHeight;
                        var applyResult = this.applyState.Invoke(jsonObj, objectIndex.Value, 0, ApplyFlag.Customization);
                        if (applyResult != GlamourerApiEc.Success) {
                            Plugin.Log.Error($"[HeightAdjuster] Failed to restore height for {mod.DisplayName}: {applyResult}");
                        }
                    } else {
                        Plugin.Log.Error($"[HeightAdjuster] Failed to get Glamourer state for height restore ({mod.DisplayName}): {getResult}");
                    }
                }

                // Delete the collection (also removes the mod) if we created it; otherwise just
                // remove our entry from the borrowed collection so we don't disturb other mods.
                if (mod.OwnsCollection) {
                    var deleteResult = this.deleteCollection.Invoke(mod.TempCollectionId);
                    if (deleteResult != PenumbraApiEc.Success) {
                        Plugin.Log.Error($"[HeightAdjuster] Failed to delete temp collection for {mod.DisplayName}: {deleteResult}");
                    } else {
                        Plugin.Log.Information($"[HeightAdjuster] Deleted temp collection for {mod.DisplayName}");
                    }
                } else {
                    var removeResult = this.removeMod.Invoke(ModTag, mod.TempCollectionId, ModPriority);
                    if (removeResult != PenumbraApiEc.Success) {
                        Plugin.Log.Error($"[HeightAdjuster] Failed to remove temp mod for {mod.DisplayName}: {removeResult}");
                    } else {
                        Plugin.Log.Information($"[HeightAdjuster] Removed temp mod from borrowed collection for {mod.DisplayName}");
                    }
                }

                // Remove from tracker
                Service.modTracker.Remove(playerIdentity);

                // Update legacy config flags if this was the local player
                var localPlayer = Service.objectTable.LocalPlayer;
                if (localPlayer != null && BuildPlayerIdentity(localPlayer) == playerIdentity) {
                    Service.configuration.IsModActive = false;
                    Service.configuration.LastHeight = 0;
                    Service.configuration.Save();

                    // Returning to baseline — ensure the Giant Steps mod is off for self.
                    Service.giantStepsMod?.SetSelfEnabled(false, redraw: false);
                }

                // Request redraw if the object is still visible
                if (redraw && objectIndex != null) {
                    this.redrawObject.Invoke(objectIndex.Value);
                }

            } catch (Exception ex) {
                Plugin.Log.Error(ex, "[HeightAdjuster] Error removing temp mod");
            }
        }

        /// <summary>
        /// Removes all active temporary mods
        /// </summary>
        public void RemoveAllTempMods() {
            // Keys are copied first because each removal changes the tracker while the loop is
            // still running.
            var identities = Service.modTracker.GetAll().Keys.ToList();
            foreach (var identity in identities) {
                RemoveTempModInternal(identity, redraw: true);
            }
        }

        // Reads gender and clan from the game's in-memory character structs.
        private static unsafe (bool isMale, string subRace) ReadCustomizeFromGameObject(IPlayerCharacter pc) {
            // A null pointer can't be read, so Female Midlander is assumed without dereferencing.
            if (pc.Address == IntPtr.Zero) {
                Plugin.Log.Warning("[HeightAdjuster] Character pointer is null, defaulting to Female Midlander");
                return (false, SubRace.Midlander.ToString());
            }

            var chara = (FFXIVClientStructs.FFXIV.Client.Game.Character.Character*)pc.Address;
            // A Sex value of 0 is read as male, the same rule as the Glamourer Gender check above.
            var isMale = chara->DrawData.CustomizeData.Sex == 0;
            var subRace = ((SubRace)chara->DrawData.CustomizeData.Tribe).ToString();
            return (isMale, subRace);
        }

    }
}
