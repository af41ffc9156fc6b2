using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HeightAdjuster.Tests;

/// <summary>A host session on the default scene (or another), with its own config folder.</summary>
public sealed class Harness : IDisposable
{
    private readonly StringWriter output = new();
    private readonly string configDirectory = Directory.CreateTempSubdirectory("adh-test").FullName;

    public HostSession Session { get; }

    /// <param name="scene">A scene's JSON in place of the default scene.</param>
    /// <param name="config">Configuration members saved before the plugin loads, as JSON members.</param>
    public Harness(string? scene = null, string? config = null, bool loadPenumbra = true)
    {
        var scenePath = Path.Combine(AppContext.BaseDirectory, "scene.json");
        if (scene != null)
            File.WriteAllText(scenePath = Path.Combine(configDirectory, "scene.json"), scene);
        if (config != null)
            File.WriteAllText(Path.Combine(configDirectory, "HeightAdjuster.json"), $"{{\"$type\": \"HeightAdjuster.Configuration, HeightAdjuster\", {config}}}");
        Session = new HostSession(scenePath, output, configDirectory, loadPenumbra);
    }

    /// <summary>Runs the lines and returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        var start = output.GetStringBuilder().Length;
        foreach (var line in lines)
            Session.Execute(line);
        return output.ToString()[start..];
    }

    /// <summary>Everything printed since the host started.</summary>
    public string Output => output.ToString();

    public string Config => File.ReadAllText(Session.ConfigFile);

    public string Penumbra => Run("penumbra");

    public void Dispose()
    {
        Session.Dispose();
        Directory.Delete(configDirectory, true);
    }
}
