/*
 * Writes ExtendedPbd objects with ExtendedPbdSerializer and parses the bytes back under each
 * FlatBufferDeserializationOption. The tests check that set fields return and absent ones read as
 * null, and that only GreedyMutable results can be changed. They also check that the written
 * vtable ends at the last present field.
 */
using System.Buffers.Binary;
using FlatSharp;
using FlatSharp.Compiler.Generated.N903C1DA95F520A86DCB2D97A443CF250E9040ADE43B75E5761B31332A790BC73;
using Penumbra.GameData.Files;
using Xunit;

namespace HeightAdjuster.Tests;

/// <summary>002_Luna: an ExtendedPbd written and read back through the generated helpers.</summary>
public class ExtendedPbdTests
{
    /// <summary>
    /// A negative count leaves Pbdist null, so the field is not written. Zero gives an empty list,
    /// which is still written.
    /// </summary>
    private static ExtendedPbd Sample(int entries, bool epbd1 = true) => new()
    {
        Epbd1 = epbd1 ? new Unknown() : null,
        Pbdist = entries < 0 ? null : Enumerable.Range(0, entries).Select(_ => new EpbdEntry()).ToList(),
    };

    [Fact]
    public void RoundTripsInEveryMode()
    {
        var bytes = ExtendedPbdSerializer.Write(Sample(3));
        foreach (var option in Enum.GetValues<FlatBufferDeserializationOption>())
        {
            var read = ExtendedPbdSerializer.Parse(bytes, option);
            Assert.NotNull(read.Epbd1);
            Assert.Null(read.Epbd2);
            Assert.Equal(3, read.Pbdist!.Count);
            Assert.Equal(option, ((IFlatBufferDeserializedObject)read).DeserializationContext.DeserializationOption);
        }
    }

    [Fact]
    public void AbsentFieldsReadAsNull()
    {
        var bytes = ExtendedPbdSerializer.Write(new ExtendedPbd());
        foreach (var option in Enum.GetValues<FlatBufferDeserializationOption>())
        {
            var read = ExtendedPbdSerializer.Parse(bytes, option);
            Assert.Null(read.Epbd1);
            Assert.Null(read.Epbd2);
            Assert.Null(read.Pbdist);
        }
    }

    [Fact]
    public void OnlyGreedyMutableAcceptsASet()
    {
        var bytes = ExtendedPbdSerializer.Write(Sample(1));
        foreach (var option in new[] { FlatBufferDeserializationOption.Lazy, FlatBufferDeserializationOption.Progressive, FlatBufferDeserializationOption.Greedy })
            Assert.ThrowsAny<InvalidOperationException>(() => ExtendedPbdSerializer.Parse(bytes, option).Epbd2 = new Unknown());

        var mutable = ExtendedPbdSerializer.Parse(bytes, FlatBufferDeserializationOption.GreedyMutable);
        mutable.Epbd2 = new Unknown();
        mutable.Pbdist!.Add(new EpbdEntry());
        Assert.NotNull(mutable.Epbd2);
        Assert.Equal(2, mutable.Pbdist.Count);
    }

    /// <summary>
    /// The length is 4 header bytes plus 2 per field slot up to the last present one. No fields
    /// gives 4, Epbd1 in the first slot gives 6, and an empty Pbdist in the third slot gives 4 + 3
    /// × 2 = 10.
    /// </summary>
    [Theory]
    [InlineData(false, -1, 4)]
    [InlineData(true, -1, 6)]
    [InlineData(false, 0, 10)]
    public void VTableIsTrimmedToTheLastPresentField(bool epbd1, int entries, int vtableLength)
    {
        var bytes = ExtendedPbdSerializer.Write(Sample(entries, epbd1));
        // The root offset at byte 0 locates the table. The table's first int is the signed
        // distance back to its vtable, and the vtable's first ushort is the vtable's own length in
        // bytes.
        var table = BinaryPrimitives.ReadInt32LittleEndian(bytes);
        var vtable = table - BinaryPrimitives.ReadInt32LittleEndian(bytes.AsSpan(table));
        Assert.Equal(vtableLength, BinaryPrimitives.ReadUInt16LittleEndian(bytes.AsSpan(vtable)));
    }
}
