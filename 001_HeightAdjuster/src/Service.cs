/*
 * Shared static registry read across the plugin: plugin-owned objects (configuration, the Penumbra
 * IPC wrapper, the active-mod tracker and the permanent Giant Steps mod) plus Dalamud services in
 * the [PluginService] properties, which Dalamud's service injection fills. Each starts as null!,
 * so every one must be assigned before first use or readers get null.
 */
using Dalamud.Plugin;
using Dalamud.IoC;
using Dalamud.Plugin.Services;
using HeightAdjuster.Utils;

namespace HeightAdjuster {
    internal class Service {
        internal static Configuration configuration { get; set; } = null!;
        public static PenumbraIpc penumbraApi { get; set; } = null!;
        public static ActiveModTracker modTracker { get; set; } = null!;
        public static GiantStepsPermanentMod giantStepsMod { get; set; } = null!;

        [PluginService] public static IDalamudPluginInterface pluginInterface { get; set; } = null!;
        [PluginService] public static IChatGui chatGui { get; private set; } = null!;
        [PluginService] public static ICommandManager commandManager { get; private set; } = null!;
        [PluginService] public static IClientState clientState { get; private set; } = null!;
        [PluginService] public static IFramework framework { get; private set; } = null!;
        [PluginService] public static IObjectTable objectTable { get; private set; } = null!;
        [PluginService] public static ITargetManager targetManager { get; private set; } = null!;
    }
}
