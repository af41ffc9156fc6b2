// Stand-in for the Penumbra plugin, which can't be had here: it serves the IPC gates that the
// Penumbra.Api stand-in calls, and keeps collections, temporary mods (with their decoded
// manipulations and file redirects), installed mods and their settings, and redraw requests.
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using Dalamud.Plugin.Ipc;
using Newtonsoft.Json.Linq;
using Penumbra.Api.Enums;
using Penumbra.GameData.Enums;

namespace Penumbra;

public sealed record RspEntry(SubRace SubRace, string Attribute, float Entry);

public sealed record TemporaryMod(Dictionary<string, string> Redirects, List<RspEntry> Entries);

public sealed class PenumbraServer
{
    private sealed class Collection(string name, bool temporary)
    {
        public string Name { get; } = name;
        public bool Temporary { get; } = temporary;
        public Dictionary<(string Tag, int Priority), TemporaryMod> TemporaryMods { get; } = new();
        public Dictionary<string, (bool Enabled, int Priority)> Settings { get; } = new();
    }

    private static readonly Regex RspAttribute = new("^(Male|Female)(Min|Max)(Size|Tail)$");

    private readonly CallGates gates;
    private readonly Func<int, bool> objectExists;
    private readonly TextWriter log;
    private readonly Dictionary<Guid, Collection> collections = new();
    private readonly Dictionary<int, Guid> sceneAssignments = new();
    private readonly Dictionary<int, Guid> temporaryAssignments = new();
    private Guid defaultCollection;
    private readonly Dictionary<string, string> mods = new();
    private readonly Queue<string> pendingInstalls = new();
    private readonly SortedDictionary<int, int> redraws = new();

    public PenumbraServer(CallGates gates, Func<int, bool> objectExists, TextWriter log)
    {
        this.gates = gates;
        this.objectExists = objectExists;
        this.log = log;
        Serve(nameof(ApiVersion), new Func<(int, int)>(ApiVersion));
        Serve(nameof(RedrawObject), new Action<int>(RedrawObject));
        Serve(nameof(AddTemporaryMod), new Func<string, Guid, Dictionary<string, string>, string, int, PenumbraApiEc>(AddTemporaryMod));
        Serve(nameof(RemoveTemporaryMod), new Func<string, Guid, int, PenumbraApiEc>(RemoveTemporaryMod));
        Serve(nameof(CreateTemporaryCollection), new Func<string, string, (PenumbraApiEc, Guid)>(CreateTemporaryCollection));
        Serve(nameof(DeleteTemporaryCollection), new Func<Guid, PenumbraApiEc>(DeleteTemporaryCollection));
        Serve(nameof(AssignTemporaryCollection), new Func<Guid, int, bool, PenumbraApiEc>(AssignTemporaryCollection));
        Serve(nameof(GetCollectionForObject), new Func<int, (bool, bool, (Guid, string))>(GetCollectionForObject));
        Serve(nameof(GetModList), new Func<Dictionary<string, string>>(GetModList));
        Serve(nameof(InstallMod), new Func<string, PenumbraApiEc>(InstallMod));
        Serve(nameof(TrySetMod), new Func<Guid, string, bool, PenumbraApiEc>(TrySetMod));
        Serve(nameof(TrySetModPriority), new Func<Guid, string, int, PenumbraApiEc>(TrySetModPriority));
    }

    private void Serve(string name, Delegate provider) => gates["Penumbra." + name].Provider = provider;

    /// <summary>A collection of the scene, assigned to that object.</summary>
    public void AssignSceneCollection(int objectIndex, string name)
    {
        var existing = collections.FirstOrDefault(c => c.Value.Name == name && !c.Value.Temporary).Key;
        var id = existing != Guid.Empty ? existing : Guid.NewGuid();
        collections.TryAdd(id, new Collection(name, false));
        sceneAssignments[objectIndex] = id;
    }

    /// <summary>The shared default collection: the effective one of every object with none of its own.</summary>
    public void AssignDefaultCollection(string name)
    {
        defaultCollection = Guid.NewGuid();
        collections[defaultCollection] = new Collection(name, false);
    }

    public void AddMod(string directory, string name) => mods[directory] = name;

    /// <summary>
    /// This is fixed at (5, 0) in this stub. Penumbra reports the breaking and feature version of
    /// the API it actually serves.
    /// </summary>
    public (int, int) ApiVersion() => (5, 0);

    /// <summary>
    /// This only counts requests per object index, which Print lists, and no object is redrawn.
    /// Penumbra redraws the actor.
    /// </summary>
    public void RedrawObject(int objectIndex) => redraws[objectIndex] = redraws.GetValueOrDefault(objectIndex) + 1;

    public PenumbraApiEc AddTemporaryMod(string tag, Guid collectionId, Dictionary<string, string> paths, string manipString, int priority)
    {
        if (!collections.TryGetValue(collectionId, out var collection))
            return PenumbraApiEc.CollectionMissing;
        var entries = DecodeManipulations(manipString);
        if (entries == null)
            return PenumbraApiEc.InvalidManipulation;
        collection.TemporaryMods[(tag, priority)] = new TemporaryMod(new Dictionary<string, string>(paths), entries);
        return PenumbraApiEc.Success;
    }

    /// <summary>
    /// Base64 of a gzip stream holding a 0 byte and a JSON array of Rsp entries; null when any
    /// part is wrong.
    /// </summary>
    public static List<RspEntry>? DecodeManipulations(string manipString)
    {
        // Only Rsp manipulations are accepted here, and any other Type makes the whole string
        // invalid. Penumbra also decodes other kinds, such as Eqp, Eqdp, Imc and Gmp. An empty
        // string gives an empty list rather than null.
        if (manipString.Length == 0)
            return new List<RspEntry>();
        try
        {
            using var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(manipString)), CompressionMode.Decompress);
            using var data = new MemoryStream();
            gzip.CopyTo(data);
            var bytes = data.ToArray();
            if (bytes.Length == 0 || bytes[0] != 0)
                return null;
            var entries = new List<RspEntry>();
            foreach (var item in JArray.Parse(Encoding.UTF8.GetString(bytes, 1, bytes.Length - 1)))
            {
                var manipulation = item["Manipulation"]!;
                var entry = manipulation["Entry"]!;
                var attribute = (string?)manipulation["Attribute"] ?? string.Empty;
                if ((string?)item["Type"] != "Rsp" || entry.Type is not (JTokenType.Float or JTokenType.Integer)
                    || !Enum.TryParse<SubRace>((string?)manipulation["SubRace"], out var subRace) || subRace == SubRace.Unknown
                    || !RspAttribute.IsMatch(attribute) || !float.IsFinite((float)entry) || (float)entry <= 0)
                    return null;
                entries.Add(new RspEntry(subRace, attribute, (float)entry));
            }
            return entries;
        }
        catch (Exception ex) when (ex is FormatException or InvalidDataException or Newtonsoft.Json.JsonException or NullReferenceException)
        {
            return null;
        }
    }

    public PenumbraApiEc RemoveTemporaryMod(string tag, Guid collectionId, int priority)
    {
        if (!collections.TryGetValue(collectionId, out var collection))
            return PenumbraApiEc.CollectionMissing;
        return collection.TemporaryMods.Remove((tag, priority)) ? PenumbraApiEc.Success : PenumbraApiEc.NothingChanged;
    }

    public (PenumbraApiEc, Guid) CreateTemporaryCollection(string identity, string name)
    {
        var id = Guid.NewGuid();
        collections[id] = new Collection(name, true);
        return (PenumbraApiEc.Success, id);
    }

    public PenumbraApiEc DeleteTemporaryCollection(Guid collectionId)
    {
        if (!collections.TryGetValue(collectionId, out var collection) || !collection.Temporary)
            return PenumbraApiEc.CollectionMissing;
        collections.Remove(collectionId);
        foreach (var index in temporaryAssignments.Where(a => a.Value == collectionId).Select(a => a.Key).ToList())
            temporaryAssignments.Remove(index);
        return PenumbraApiEc.Success;
    }

    public PenumbraApiEc AssignTemporaryCollection(Guid collectionId, int objectIndex, bool forceAssignment)
    {
        if (!collections.ContainsKey(collectionId))
            return PenumbraApiEc.CollectionMissing;
        if (!objectExists(objectIndex) || (!forceAssignment && temporaryAssignments.ContainsKey(objectIndex)))
            return PenumbraApiEc.InvalidArgument;
        temporaryAssignments[objectIndex] = collectionId;
        return PenumbraApiEc.Success;
    }

    public (bool, bool, (Guid, string)) GetCollectionForObject(int objectIndex)
    {
        if (!objectExists(objectIndex))
            return (false, false, (Guid.Empty, string.Empty));
        if (temporaryAssignments.TryGetValue(objectIndex, out var id) || sceneAssignments.TryGetValue(objectIndex, out id))
            return (true, true, (id, collections[id].Name));
        if (collections.TryGetValue(defaultCollection, out var shared))
            return (true, false, (defaultCollection, shared.Name));
        return (true, false, (Guid.Empty, "None"));
    }

    public Dictionary<string, string> GetModList() => new(mods);

    /// <summary>Queues the archive; it is installed on the next framework tick.</summary>
    public PenumbraApiEc InstallMod(string modFilePackagePath)
    {
        if (!File.Exists(modFilePackagePath))
            return PenumbraApiEc.FileMissing;
        pendingInstalls.Enqueue(modFilePackagePath);
        return PenumbraApiEc.Success;
    }

    /// <summary>One framework tick: finishes the queued installs and raises ModAdded for each.</summary>
    public void Tick()
    {
        while (pendingInstalls.TryDequeue(out var path))
        {
            try
            {
                using var archive = ZipFile.OpenRead(path);
                using var meta = new StreamReader(archive.GetEntry("meta.json")!.Open());
                var name = (string)JObject.Parse(meta.ReadToEnd())["Name"]!;
                mods[name] = name;
                log.WriteLine($"[Penumbra] Installed mod '{name}' from '{Path.GetFileName(path)}'.");
                gates["Penumbra.ModAdded"].Send(name);
            }
            catch (Exception ex) when (ex is IOException or InvalidDataException or NullReferenceException or Newtonsoft.Json.JsonException)
            {
                log.WriteLine($"[Penumbra] Failed to install '{path}': {ex.Message}");
            }
        }
    }

    public PenumbraApiEc TrySetMod(Guid collectionId, string modDirectory, bool enabled)
        => ChangeSettings(collectionId, modDirectory, s => (enabled, s.Priority));

    public PenumbraApiEc TrySetModPriority(Guid collectionId, string modDirectory, int priority)
        => ChangeSettings(collectionId, modDirectory, s => (s.Enabled, priority));

    private PenumbraApiEc ChangeSettings(Guid collectionId, string modDirectory, Func<(bool Enabled, int Priority), (bool, int)> change)
    {
        if (!collections.TryGetValue(collectionId, out var collection))
            return PenumbraApiEc.CollectionMissing;
        if (!mods.ContainsKey(modDirectory))
            return PenumbraApiEc.ModMissing;
        var before = collection.Settings.GetValueOrDefault(modDirectory);
        var after = change(before);
        if (after == before)
            return PenumbraApiEc.NothingChanged;
        collection.Settings[modDirectory] = after;
        return PenumbraApiEc.Success;
    }

    public void Print(TextWriter output)
    {
        output.WriteLine("Penumbra:");
        foreach (var (id, collection) in collections)
        {
            var assigned = sceneAssignments.Concat(temporaryAssignments).Where(a => a.Value == id).Select(a => a.Key.ToString());
            output.WriteLine($"  collection '{collection.Name}' ({(collection.Temporary ? "temporary" : "scene")}), assigned to: {string.Join(", ", assigned.DefaultIfEmpty(id == defaultCollection ? "default" : "none"))}");
            foreach (var (dir, settings) in collection.Settings)
                output.WriteLine($"    mod '{dir}': {(settings.Enabled ? "enabled" : "disabled")}, priority {settings.Priority}");
            foreach (var ((tag, priority), mod) in collection.TemporaryMods)
            {
                var groups = mod.Entries.GroupBy(e => (Kind: RspAttribute.Match(e.Attribute).Groups[2].Value + e.Attribute[^4..], e.Entry))
                    .Select(g => $"{g.Key.Kind}={g.Key.Entry.ToString(System.Globalization.CultureInfo.InvariantCulture)} x{g.Count()}");
                output.WriteLine($"    temporary mod '{tag}' priority {priority}: {mod.Entries.Count} Rsp entries ({string.Join(", ", groups)}), {mod.Redirects.Count} redirects");
                foreach (var (gamePath, localPath) in mod.Redirects)
                    output.WriteLine($"      {gamePath} -> {localPath[Math.Max(0, localPath.IndexOf("Resources", StringComparison.Ordinal))..]}");
            }
        }
        output.WriteLine($"  mods: {string.Join(", ", mods.Select(m => $"'{m.Key}' ({m.Value})").DefaultIfEmpty("none"))}");
        output.WriteLine($"  redraws: {string.Join(", ", redraws.Select(r => $"object {r.Key} x{r.Value}").DefaultIfEmpty("none"))}");
    }
}
