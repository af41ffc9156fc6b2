/*
 * Persisted plugin settings: Plugin loads them at startup, falling back to these defaults, and
 * Save writes them back through the plugin interface.
 */
using Dalamud.Configuration;
using System;

namespace HeightAdjuster;

[Serializable]
public class Configuration : IPluginConfiguration
{
    public int Version { get; set; }
    public bool SetHeightToMaxOnChange { get; set; } = true;
    public int LastHeight { get; set; }
    /// <summary>
    /// Saved scale; /smaller keeps it at least 0.1, while the window's controls allow down to
    /// 0.00001.
    /// </summary>
    public float size { get; set; } = 1f;

    // ── Giant Steps ──────────────────────────────────────────────────────────

    public bool IsModActive { get; set; } = false;

    public bool EnableGiantStepsEffects { get; set; } = true;

    public string GiantStepsModDirectory { get; set; } = string.Empty;

    public void Save()
    {
        Plugin.PluginInterface.SavePluginConfig(this);
    }
}
