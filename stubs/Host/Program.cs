// Entry of the console host: dotnet run --project stubs/Host [-- SCENE.json] [--no-penumbra] [--config DIR]
// reads one command a line from standard input and disposes the plugin at the end of input.
using Host;

var scene = Path.Combine(AppContext.BaseDirectory, "scene.json");
var configDirectory = Path.Combine(AppContext.BaseDirectory, "pluginConfigs");
var loadPenumbra = true;
for (var i = 0; i < args.Length; i++)
{
    if (args[i] == "--no-penumbra")
        loadPenumbra = false;
    else if (args[i] == "--config")
        configDirectory = args[++i];
    else
        scene = args[i];
}

using var session = new HostSession(scene, Console.Out, configDirectory, loadPenumbra);
while (Console.ReadLine() is { } line)
    session.Execute(line);
