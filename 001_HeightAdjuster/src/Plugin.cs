/*
 * Plugin entry point that wires shared Service state, the main window, three chat commands, login
 * and logout hooks and two IPC actions, and undoes each of these registrations in Dispose.
 * Commands and IPC turn input into a scale passed to penumbraApi.ApplyTempMod with an object-table
 * index, or into RemoveTempMod and RemoveAllTempMods calls keyed by player identity. Constructor
 * order matters: Service must be populated before the configuration, tracker, IPC wrapper and
 * Giant Steps mod are stored on it and before its clientState events are hooked.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using Dalamud.Configuration;
using Dalamud.Game.Command;
using Dalamud.Game.Text;
using Dalamud.Interface.Windowing;
using Dalamud.IoC;
using Dalamud.Plugin;
using Dalamud.Plugin.Ipc;
using Dalamud.Plugin.Services;
using Dalamud.Game.ClientState.Objects.Types;
using Dalamud.Game.ClientState.Objects.SubKinds;
using HeightAdjuster.Models;
using HeightAdjuster.Windows;
using HeightAdjuster.Utils;

namespace HeightAdjuster;

public sealed class Plugin : IDalamudPlugin
{
    /// <summary>
    /// Filled in by Dalamud's [PluginService] injection; the null! initialisers only hold until
    /// then.
    /// </summary>
    [PluginService] internal static IDalamudPluginInterface PluginInterface { get; private set; } = null!;
    [PluginService] internal static ITextureProvider TextureProvider { get; private set; } = null!;
    [PluginService] internal static ICommandManager CommandManager { get; private set; } = null!;
    [PluginService] internal static IPluginLog Log { get; private set; } = null!;
    private const string CommandName = "/adh";

    public readonly WindowSystem WindowSystem = new("HeightAdjuster");

    /// <summary>
    /// Kept in fields so Dispose can unregister the actions registered in the constructor.
    /// </summary>
    private ICallGateProvider<float, object>? _ipcSetScale;
    private ICallGateProvider<object>? _ipcResetScale;

    private MainWindow MainWindow { get; init; }

    public Plugin()
    {
        // Must come first: later lines read Service.clientState, Service.objectTable and
        // Service.targetManager, which this call fills in.
        PluginInterface.Create<Service>();
        // A fresh Configuration with its defaults is used when nothing is saved or the saved
        // object is not this type.
        Service.configuration = PluginInterface.GetPluginConfig() as Configuration ?? new Configuration();
        Service.modTracker = new ActiveModTracker();
        Service.penumbraApi = new PenumbraIpc(PluginInterface);
        Service.giantStepsMod = new GiantStepsPermanentMod(PluginInterface);
        Service.giantStepsMod.EnsureInstalled();

        MainWindow = new MainWindow(this);
        WindowSystem.AddWindow(MainWindow);

        CommandManager.AddHandler(CommandName, new CommandInfo(OnCommand)
        {
            HelpMessage = "Open the window; /adh <scale> scales you or your target; /adh reset removes it."
        });
        CommandManager.AddHandler("/bigger", new CommandInfo(OnCommand) { HelpMessage = "Grow the saved size by 0.1 and apply it." });
        CommandManager.AddHandler("/smaller", new CommandInfo(OnCommand) { HelpMessage = "Shrink the saved size by 0.1 and apply it." });

        PluginInterface.UiBuilder.Draw += WindowSystem.Draw;
        PluginInterface.UiBuilder.OpenMainUi += ToggleMainUi;
        Service.clientState.Login += OnLogin;
        Service.clientState.Logout += OnLogout;

        _ipcSetScale = PluginInterface.GetIpcProvider<float, object>("HeightAdjuster.SetScale");
        // The IPC action always applies to object index 0, the same index the command path uses
        // when nothing is targeted.
        _ipcSetScale.RegisterAction(scale => Service.penumbraApi.ApplyTempMod(0, scale));
        _ipcResetScale = PluginInterface.GetIpcProvider<object>("HeightAdjuster.ResetScale");
        _ipcResetScale.RegisterAction(() =>
        {
            // Does nothing when there is no local player, such as before login.
            if (Service.objectTable.LocalPlayer is { } player)
                Service.penumbraApi.RemoveTempMod(PenumbraIpc.BuildPlayerIdentity(player));
        });
    }

    public void Dispose()
    {
        _ipcSetScale?.UnregisterAction();
        _ipcResetScale?.UnregisterAction();

        Service.clientState.Login -= OnLogin;
        Service.clientState.Logout -= OnLogout;
        PluginInterface.UiBuilder.Draw -= WindowSystem.Draw;
        PluginInterface.UiBuilder.OpenMainUi -= ToggleMainUi;

        CommandManager.RemoveHandler(CommandName);
        CommandManager.RemoveHandler("/bigger");
        CommandManager.RemoveHandler("/smaller");

        WindowSystem.RemoveAllWindows();
        MainWindow.Dispose();
        Service.giantStepsMod.Dispose();
    }

    private void OnLogin()
    {
        Service.giantStepsMod?.RefreshSelfState(redraw: true);
    }

    private void OnLogout(int type, int code)
    {
        // Logout drops all tracked mods and resets the mod-active flag and last height, then
        // persists that state.
        Service.modTracker.Clear();
        Service.configuration.IsModActive = false;
        Service.configuration.LastHeight = 0;
        Service.configuration.Save();
    }

    private void OnCommand(string command, string args)
    {
        Log.Information(command + " - " + args);

        // Split on an empty string gives one empty element, so a bare "/adh" reaches the
        // single-argument branch and toggles the window; two or more words, such as "1.5 x", match
        // no branch and do nothing.
        var splitArgs = args.Split(" ");
        int objectIndex = 0;

        // A selected target replaces the default index 0 for every command below.
        var selectedTarget = Service.targetManager.Target;
        if (selectedTarget != null)
        {
            objectIndex = selectedTarget.ObjectIndex;
        }

        if (command == "/smaller")
        {
            // Example: a size of 0.15 drops to about 0.05 and is then clamped back to 0.1; float
            // steps of 0.1 can drift slightly.
            Service.configuration.size -= 0.1f;
            if (Service.configuration.size < 0.1f)
                Service.configuration.size = 0.1f;

            Service.configuration.Save();
            Service.penumbraApi.ApplyTempMod(objectIndex, Service.configuration.size);
            return;
        }

        if (command == "/bigger")
        {
            // There is no upper bound here, unlike the window slider's 15.
            Service.configuration.size += 0.1f;
            Service.configuration.Save();
            Service.penumbraApi.ApplyTempMod(objectIndex, Service.configuration.size);
            return;
        }

        if (splitArgs.Length == 1)
        {
            if (float.TryParse(splitArgs[0], out float parsedScale))
            {
                // The clamped value is applied but not written to configuration.size.
                if (parsedScale < 0.1f)
                    parsedScale = 0.1f;

                Service.penumbraApi.ApplyTempMod(objectIndex, parsedScale);
                return;
            }
            else if (splitArgs[0] == "reset")
            {
                // With any target selected, including yourself, only that target's mod is removed,
                // and a target that is not a player character leaves everything unchanged; with no
                // target every temporary mod is removed.
                if (objectIndex != 0 || Service.targetManager.Target != null)
                {
                    if (Service.objectTable[objectIndex] is IPlayerCharacter player)
                        Service.penumbraApi.RemoveTempMod(PenumbraIpc.BuildPlayerIdentity(player));
                }
                else
                {
                    Service.penumbraApi.RemoveAllTempMods();
                }
                return;
            }
            else
            {
                // Any other single word, including an empty argument, toggles the window.
                MainWindow.Toggle();
            }
        }
    }

    public void ToggleMainUi() => MainWindow.Toggle();
}
