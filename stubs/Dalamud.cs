// Stand-in for Dalamud, the game client's plugin host, which can't be had here. It holds the
// types the plugin and the Penumbra / Glamourer stand-ins call; stubs/Host builds them from a scene.
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using Dalamud.Bindings.ImGui;
using Dalamud.Configuration;
using Dalamud.Game.ClientState.Objects.SubKinds;
using Dalamud.Game.ClientState.Objects.Types;
using Dalamud.Game.Command;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.IoC;
using Dalamud.Plugin.Ipc;
using Dalamud.Plugin.Services;
using Newtonsoft.Json;

namespace Dalamud.Configuration
{
    public interface IPluginConfiguration
    {
        int Version { get; set; }
    }
}

namespace Dalamud.IoC
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PluginServiceAttribute : Attribute { }
}

namespace Dalamud.Game.Text.SeStringHandling
{
    public sealed class SeString(string text)
    {
        public override string ToString() => text;
    }
}

namespace Dalamud.Game.ClientState.Objects.Types
{
    public interface IGameObject
    {
        SeString Name { get; }
        ushort ObjectIndex { get; }
        nint Address { get; }
    }

    public class GameObject(string name, ushort objectIndex, nint address) : IGameObject
    {
        public SeString Name { get; } = new(name);
        public ushort ObjectIndex { get; } = objectIndex;
        public nint Address { get; } = address;
    }
}

namespace Dalamud.Game.ClientState.Objects.SubKinds
{
    public readonly record struct WorldRef(uint RowId);

    public interface IPlayerCharacter : IGameObject
    {
        WorldRef HomeWorld { get; }
    }

    public sealed class PlayerCharacter(string name, ushort objectIndex, nint address, uint homeWorld)
        : GameObject(name, objectIndex, address), IPlayerCharacter
    {
        public WorldRef HomeWorld { get; } = new(homeWorld);
    }
}

namespace Dalamud.Game.Command
{
    public sealed class CommandInfo(CommandInfo.HandlerDelegate handler)
    {
        public delegate void HandlerDelegate(string command, string arguments);

        public HandlerDelegate Handler { get; } = handler;
        public string HelpMessage { get; set; } = string.Empty;
    }
}

namespace Dalamud.Plugin.Services
{
    /// <summary>
    /// These three interfaces declare no members here, unlike Dalamud's, which offer texture
    /// loading, chat output and the framework's Update event.
    /// </summary>
    public interface ITextureProvider { }
    public interface IChatGui { }
    public interface IFramework { }

    public interface IPluginLog
    {
        void Debug(string message);
        void Information(string message);
        void Warning(string message);
        void Error(string message);
        void Error(Exception exception, string message);
    }

    public interface ICommandManager
    {
        bool AddHandler(string command, CommandInfo info);
        bool RemoveHandler(string command);
        bool ProcessCommand(string content);
    }

    public interface IClientState
    {
        delegate void LogoutDelegate(int type, int code);

        event Action Login;
        event LogoutDelegate Logout;
    }

    public interface IObjectTable : IEnumerable<IGameObject>
    {
        IPlayerCharacter? LocalPlayer { get; }
        IGameObject? this[int index] { get; }
    }

    public interface ITargetManager
    {
        IGameObject? Target { get; set; }
    }

    /// <summary>Every service of the host in one object; each line logged goes to the writer.</summary>
    public sealed class HostServices(TextWriter output, IReadOnlyList<IGameObject> objects)
        : ITextureProvider, IChatGui, IFramework, IPluginLog, ICommandManager, IClientState, IObjectTable, ITargetManager
    {
        private readonly Dictionary<string, CommandInfo> commands = new();

        public void Debug(string message) => output.WriteLine($"[DBG] {message}");
        public void Information(string message) => output.WriteLine($"[INF] {message}");
        public void Warning(string message) => output.WriteLine($"[WRN] {message}");
        public void Error(string message) => output.WriteLine($"[ERR] {message}");
        public void Error(Exception exception, string message) => output.WriteLine($"[ERR] {message}: {exception.Message}");

        public bool AddHandler(string command, CommandInfo info) => commands.TryAdd(command, info);
        public bool RemoveHandler(string command) => commands.Remove(command);

        public bool ProcessCommand(string content)
        {
            var space = content.IndexOf(' ');
            var command = space < 0 ? content : content[..space];
            if (!commands.TryGetValue(command, out var info))
                return false;
            info.Handler(command, space < 0 ? string.Empty : content[(space + 1)..]);
            return true;
        }

        public event Action? Login;
        public event IClientState.LogoutDelegate? Logout;
        public void RaiseLogin() => Login?.Invoke();
        /// <summary>
        /// Logout is raised with type and code both 0 here, where Dalamud passes the game's own
        /// logout type and code.
        /// </summary>
        public void RaiseLogout() => Logout?.Invoke(0, 0);

        public IPlayerCharacter? LocalPlayer => objects.Count > 0 ? objects[0] as IPlayerCharacter : null;
        public IGameObject? this[int index] => index >= 0 && index < objects.Count ? objects[index] : null;
        public IEnumerator<IGameObject> GetEnumerator() => objects.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public IGameObject? Target { get; set; }
    }
}

namespace Dalamud.Plugin.Ipc
{
    public sealed class IpcNotReadyError(string name) : Exception($"IPC method {name} was not registered yet");

    /// <summary>One named gate: the provider's delegate, and the subscribers of an event gate.</summary>
    public sealed class CallGate(string name)
    {
        private readonly List<Delegate> subscribers = new();

        public Delegate? Provider { get; set; }

        public object? Invoke(params object?[] args)
        {
            if (Provider == null)
                throw new IpcNotReadyError(name);
            try
            {
                return Provider.DynamicInvoke(args);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                throw ex.InnerException;
            }
        }

        public IDisposable Subscribe(Delegate handler)
        {
            subscribers.Add(handler);
            return new Unsubscriber(() => subscribers.Remove(handler));
        }

        public void Send(params object?[] args)
        {
            foreach (var handler in subscribers.ToArray())
                handler.DynamicInvoke(args);
        }

        private sealed class Unsubscriber(Action action) : IDisposable
        {
            public void Dispose() => action();
        }
    }

    public sealed class CallGates
    {
        private readonly Dictionary<string, CallGate> gates = new();

        public CallGate this[string name] => gates.TryGetValue(name, out var gate) ? gate : gates[name] = new CallGate(name);
    }

    /// <summary>
    /// Only RegisterAction and UnregisterAction exist on these providers, unlike Dalamud's, which
    /// also register functions and send messages to subscribers.
    /// </summary>
    public interface ICallGateProvider<TRet>
    {
        void RegisterAction(Action action);
        void UnregisterAction();
    }

    public interface ICallGateProvider<T1, TRet>
    {
        void RegisterAction(Action<T1> action);
        void UnregisterAction();
    }

    internal sealed class CallGateProvider<T1, TRet>(CallGate gate) : ICallGateProvider<TRet>, ICallGateProvider<T1, TRet>
    {
        public void RegisterAction(Action action) => gate.Provider = action;
        public void RegisterAction(Action<T1> action) => gate.Provider = action;
        public void UnregisterAction() => gate.Provider = null;
    }
}

namespace Dalamud.Plugin
{
    public interface IDalamudPlugin : IDisposable { }

    public interface IUiBuilder
    {
        event Action Draw;
        event Action OpenMainUi;
    }

    public interface IDalamudPluginInterface
    {
        FileInfo AssemblyLocation { get; }
        IUiBuilder UiBuilder { get; }
        void SavePluginConfig(IPluginConfiguration? currentConfig);
        IPluginConfiguration? GetPluginConfig();
        T? Create<T>(params object[] scopedObjects) where T : class;
        ICallGateProvider<TRet> GetIpcProvider<TRet>(string name);
        ICallGateProvider<T1, TRet> GetIpcProvider<T1, TRet>(string name);
    }

    /// <summary>
    /// One plugin's view of the host: its assembly, its configuration file in the config folder,
    /// the UI events, service injection and the IPC gates shared by every plugin.
    /// </summary>
    public sealed class DalamudPluginInterface(Assembly assembly, string configDirectory, CallGates gates, params object[] services)
        : IDalamudPluginInterface, IUiBuilder
    {
        private static readonly JsonSerializerSettings ConfigSettings = new() { TypeNameHandling = TypeNameHandling.Objects, Formatting = Formatting.Indented };

        public CallGates Gates { get; } = gates;
        public FileInfo AssemblyLocation { get; } = new(assembly.Location);
        public IUiBuilder UiBuilder => this;
        public string ConfigFile => Path.Combine(configDirectory, assembly.GetName().Name + ".json");

        public event Action? Draw;
        public event Action? OpenMainUi;
        public void RaiseDraw() => Draw?.Invoke();
        public void RaiseOpenMainUi() => OpenMainUi?.Invoke();

        public void SavePluginConfig(IPluginConfiguration? currentConfig)
        {
            Directory.CreateDirectory(configDirectory);
            File.WriteAllText(ConfigFile, JsonConvert.SerializeObject(currentConfig, ConfigSettings));
        }

        public IPluginConfiguration? GetPluginConfig()
            => File.Exists(ConfigFile) ? JsonConvert.DeserializeObject<IPluginConfiguration>(File.ReadAllText(ConfigFile), ConfigSettings) : null;

        /// <summary>Sets every [PluginService] property, static or not, then runs the constructor.</summary>
        public T? Create<T>(params object[] scopedObjects) where T : class
        {
            var instance = RuntimeHelpers.GetUninitializedObject(typeof(T));
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
            foreach (var property in typeof(T).GetProperties(all))
            {
                if (property.GetCustomAttribute<PluginServiceAttribute>() == null)
                    continue;
                var service = scopedObjects.Concat(services).Append(this).First(property.PropertyType.IsInstanceOfType);
                property.SetValue(property.GetMethod!.IsStatic ? null : instance, service);
            }
            // Only a parameterless constructor is run, so a type without one fails here; Dalamud
            // can also fill constructor parameters from its services and the scoped objects.
            typeof(T).GetConstructor(all, Type.EmptyTypes)!.Invoke(instance, null);
            return (T)instance;
        }

        public ICallGateProvider<TRet> GetIpcProvider<TRet>(string name) => new CallGateProvider<object, TRet>(Gates[name]);
        public ICallGateProvider<T1, TRet> GetIpcProvider<T1, TRet>(string name) => new CallGateProvider<T1, TRet>(Gates[name]);

        /// <summary>The gate another plugin reaches through this interface.</summary>
        public static CallGate Gate(IDalamudPluginInterface pluginInterface, string name)
            => ((DalamudPluginInterface)pluginInterface).Gates[name];
    }
}

namespace Dalamud.Interface.Windowing
{
    public abstract class Window(string name, ImGuiWindowFlags flags = ImGuiWindowFlags.None)
    {
        public string WindowName { get; } = name;
        public ImGuiWindowFlags Flags { get; set; } = flags;
        public bool IsOpen { get; set; }
        public WindowSizeConstraints? SizeConstraints { get; set; }

        public void Toggle() => IsOpen = !IsOpen;

        public abstract void Draw();

        public struct WindowSizeConstraints
        {
            public Vector2 MinimumSize { get; set; }
            public Vector2 MaximumSize { get; set; }
        }
    }

    public sealed class WindowSystem(string? imNamespace = null)
    {
        private readonly List<Window> windows = new();

        public string? Namespace { get; } = imNamespace;

        public void AddWindow(Window window) => windows.Add(window);
        public void RemoveAllWindows() => windows.Clear();

        /// <summary>
        /// Flags and SizeConstraints are never passed on, and no PreDraw, PostDraw or draw
        /// conditions run, unlike Dalamud's window system, which applies them around each open
        /// window.
        /// </summary>
        public void Draw()
        {
            foreach (var window in windows.Where(w => w.IsOpen))
            {
                ImGui.Begin(window.WindowName);
                window.Draw();
                ImGui.End();
            }
        }
    }
}
