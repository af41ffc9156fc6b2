// Console host standing in for Dalamud, the game client's plugin host: it builds the services
// from a scene file, loads the Penumbra and Glamourer stand-ins, then the plugin, and runs one
// command line at a time, each followed by one framework tick.
using System.Globalization;
using System.Runtime.InteropServices;
using Dalamud.Bindings.ImGui;
using Dalamud.Game.ClientState.Objects.SubKinds;
using Dalamud.Game.ClientState.Objects.Types;
using Dalamud.Plugin;
using Dalamud.Plugin.Ipc;
using Dalamud.Plugin.Services;
using FFXIVClientStructs.FFXIV.Client.Game.Character;
using Glamourer;
using HeightAdjuster;
using Newtonsoft.Json.Linq;
using Penumbra;
using Penumbra.GameData.Enums;

namespace Host;

public sealed class HostSession : IDisposable
{
    private readonly TextWriter output;
    private readonly List<IGameObject> objects = new();
    private readonly HostServices services;
    private readonly CallGates gates = new();
    private readonly DalamudPluginInterface pluginInterface;
    private Plugin? plugin;

    public PenumbraServer? Penumbra { get; }
    public GlamourerServer Glamourer { get; }
    public string ConfigFile => pluginInterface.ConfigFile;

    public HostSession(string scenePath, TextWriter output, string configDirectory, bool loadPenumbra = true)
    {
        this.output = output;
        var scene = JObject.Parse(File.ReadAllText(scenePath));
        services = new HostServices(output, objects);
        Glamourer = new GlamourerServer(gates, output);
        if (loadPenumbra)
            Penumbra = new PenumbraServer(gates, index => services[index] != null, output);

        foreach (var player in scene["players"] ?? new JArray())
            AddPlayer(player);
        foreach (var obj in scene["objects"] ?? new JArray())
            objects.Add(new GameObject((string)obj["name"]!, (ushort)objects.Count, nint.Zero));
        if ((string?)scene["defaultCollection"] is { } defaultCollection)
            Penumbra?.AssignDefaultCollection(defaultCollection);
        foreach (var (directory, name) in (JObject?)scene["mods"] ?? new JObject())
            Penumbra?.AddMod(directory, (string)name!);

        ImGui.Reset();
        ImGui.Output = output;
        pluginInterface = new DalamudPluginInterface(typeof(Plugin).Assembly, configDirectory, gates, services);
        Load();
    }

    /// <summary>Lays the player out in unmanaged memory, and gives Glamourer and Penumbra its state.</summary>
    private void AddPlayer(JToken player)
    {
        var index = objects.Count;
        var isMale = (string?)player["sex"] == "Male";
        var clan = Enum.Parse<SubRace>((string)player["clan"]!);
        var address = Marshal.AllocHGlobal(Marshal.SizeOf<Character>());
        Marshal.StructureToPtr(new Character { DrawData = { CustomizeData = { Sex = (byte)(isMale ? 0 : 1), Tribe = (byte)clan } } }, address, false);
        objects.Add(new PlayerCharacter((string)player["name"]!, (ushort)index, address, (uint)player["world"]!));

        var state = new JObject
        {
            ["Customize"] = new JObject
            {
                ["ModelId"] = 0,
                ["Race"] = Option(((int)clan + 1) / 2),
                ["Gender"] = Option(isMale ? 0 : 1),
                ["Clan"] = Option((int)clan),
                ["Height"] = Option((int?)player["height"] ?? 50),
            },
        };
        if (player["materials"] != null)
            state["Materials"] = player["materials"]!.DeepClone();
        Glamourer.SetState(index, state);

        if ((string?)player["collection"] is { } collection)
            Penumbra?.AssignSceneCollection(index, collection);
    }

    private static JObject Option(int value) => new() { ["Value"] = value, ["Apply"] = true };

    private void Load()
    {
        plugin = pluginInterface.Create<Plugin>();
        output.WriteLine("[host] Plugin loaded.");
    }

    private void Unload()
    {
        plugin?.Dispose();
        plugin = null;
        output.WriteLine("[host] Plugin disposed.");
    }

    /// <summary>Runs one command line, then one framework tick.</summary>
    public void Execute(string line)
    {
        line = line.Trim();
        output.WriteLine($"> {line}");
        var space = line.IndexOf(' ');
        var word = space < 0 ? line : line[..space];
        var rest = space < 0 ? string.Empty : line[(space + 1)..].Trim();
        switch (word)
        {
            case "":
                break;
            case var _ when line.StartsWith('/'):
                if (!services.ProcessCommand(line))
                    output.WriteLine($"[host] Unknown command {word}");
                break;
            case "target":
                services.Target = rest == "none" ? null : services[int.Parse(rest, CultureInfo.InvariantCulture)];
                output.WriteLine($"[host] Target: {services.Target?.Name.ToString() ?? "none"}");
                break;
            case "tab":
                ImGui.SelectedTab = rest;
                break;
            case "click":
                ImGui.QueuedClicks.Add(rest);
                break;
            case "set":
                var valueAt = rest.LastIndexOf(' ');
                ImGui.QueuedValues[rest[..valueAt]] = float.Parse(rest[(valueAt + 1)..], CultureInfo.InvariantCulture);
                break;
            case "close":
                ImGui.OpenPopups.Clear();
                break;
            case "draw":
                pluginInterface.RaiseDraw();
                break;
            case "login":
                services.RaiseLogin();
                break;
            case "logout":
                services.RaiseLogout();
                break;
            case "ipc":
                CallIpc(rest);
                break;
            case "lock":
                Glamourer.Lock(int.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "penumbra":
                if (Penumbra != null)
                    Penumbra.Print(output);
                else
                    output.WriteLine("[host] Penumbra is not loaded.");
                break;
            case "restart":
                Unload();
                Load();
                break;
            default:
                output.WriteLine($"[host] Unknown host command '{word}'");
                break;
        }
        Penumbra?.Tick();
    }

    /// <summary>Calls a gate as another plugin would: with one float argument, or with none.</summary>
    private void CallIpc(string rest)
    {
        var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (parts.Length > 1)
                gates[parts[0]].Invoke(float.Parse(parts[1], CultureInfo.InvariantCulture));
            else
                gates[parts[0]].Invoke();
            output.WriteLine($"[host] {parts[0]} called.");
        }
        catch (IpcNotReadyError ex)
        {
            output.WriteLine($"[host] {ex.Message}");
        }
    }

    public void Dispose()
    {
        Unload();
        foreach (var obj in objects.Where(o => o.Address != nint.Zero))
            Marshal.FreeHGlobal(obj.Address);
        objects.Clear();
    }
}
