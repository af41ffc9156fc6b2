/*
 * Each change swaps in a new immutable dictionary, so a dictionary already returned by GetAll
 * stays unchanged while Add, Remove or Clear replace the field.
 */
using System.Collections.Immutable;
using HeightAdjuster.Models;

namespace HeightAdjuster.Utils;

/// <summary>
/// Tracker of currently applied temporary height mods.
/// Keyed by Penumbra player identity string.
/// </summary>
internal class ActiveModTracker
{
    private ImmutableDictionary<string, ActiveHeightMod> _mods = ImmutableDictionary<string, ActiveHeightMod>.Empty;

    public bool HasMod(string playerIdentity) => _mods.ContainsKey(playerIdentity);
    public int Count => _mods.Count;

    public bool TryGet(string playerIdentity, out ActiveHeightMod? mod)
        => _mods.TryGetValue(playerIdentity, out mod);

    public IReadOnlyDictionary<string, ActiveHeightMod> GetAll() => _mods;

    /// <summary>
    /// SetItem overwrites an existing entry for the same identity instead of throwing.
    /// </summary>
    public void Add(ActiveHeightMod mod)
        => _mods = _mods.SetItem(mod.PlayerIdentity, mod);

    public void Remove(string playerIdentity)
        => _mods = _mods.Remove(playerIdentity);

    public void Clear()
        => _mods = ImmutableDictionary<string, ActiveHeightMod>.Empty;
}
