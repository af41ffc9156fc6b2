// The library's example: writes an ExtendedPbd with Epbd1 set, Epbd2 absent and N Pbdist entries,
// then reads it back in each deserialization mode.
using FlatSharp;
using FlatSharp.Compiler.Generated.N903C1DA95F520A86DCB2D97A443CF250E9040ADE43B75E5761B31332A790BC73;
using Penumbra.GameData.Files;

var count = args.Length > 0 ? int.Parse(args[0]) : 3;
var pbd = new ExtendedPbd
{
    Epbd1 = new Unknown(),
    Pbdist = Enumerable.Range(0, count).Select(_ => new EpbdEntry()).ToList(),
};

var bytes = ExtendedPbdSerializer.Write(pbd);
Console.WriteLine($"Wrote an ExtendedPbd with {count} Pbdist entries: {bytes.Length} bytes");

foreach (var option in Enum.GetValues<FlatBufferDeserializationOption>())
{
    var read = ExtendedPbdSerializer.Parse(bytes, option);
    var fields = $"Epbd1 {(read.Epbd1 != null ? "present" : "absent")}, "
        + $"Epbd2 {(read.Epbd2 != null ? "present" : "absent")}, {read.Pbdist?.Count ?? 0} entries";
    string setEpbd2;
    try
    {
        read.Epbd2 = new Unknown();
        setEpbd2 = "allowed";
    }
    catch (InvalidOperationException)
    {
        setEpbd2 = "refused";
    }
    Console.WriteLine($"{option}: {fields}; setting Epbd2 {setEpbd2}");
}
