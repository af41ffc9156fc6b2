// Stand-in for Penumbra.GameData, which is on no registry: the clan enum, ItemId, and the
// ExtendedPbd table with its field-less Unknown and EpbdEntry tables and the generated helpers
// of those two, which 002_Luna's ExtendedPbd helpers call.
using FlatSharp;
using FlatSharp.Internal;
using Penumbra.GameData.Files;

namespace Penumbra.GameData.Enums
{
    public enum SubRace : byte
    {
        Unknown,
        Midlander,
        Highlander,
        Wildwood,
        Duskwight,
        Plainsfolk,
        Dunesfolk,
        SeekerOfTheSun,
        KeeperOfTheMoon,
        Seawolf,
        Hellsguard,
        Raen,
        Xaela,
        Helion,
        Lost,
        Rava,
        Veena,
    }
}

namespace Penumbra.GameData.Structs
{
    public readonly record struct ItemId(ulong Id);
}

namespace Penumbra.GameData.Files
{
    public class ExtendedPbd
    {
        public ExtendedPbd() { }

        protected ExtendedPbd(FlatBufferDeserializationContext context) { }

        public virtual Unknown? Epbd1 { get; set; }
        public virtual Unknown? Epbd2 { get; set; }
        public virtual IList<EpbdEntry>? Pbdist { get; set; }

        protected virtual void OnFlatSharpDeserialized(FlatBufferDeserializationContext? context) { }
    }

    public class Unknown { }

    public class EpbdEntry { }

    /// <summary>A table with no fields: a 4-byte table holding only its vtable offset, and a 4-byte vtable.</summary>
    internal static class FieldlessTable
    {
        public const int MaxSize = 12;

        public static void Serialize<TSpanWriter>(TSpanWriter spanWriter, Span<byte> span, int offset, SerializationContext context) where TSpanWriter : ISpanWriter
        {
            var tableOffset = context.AllocateSpace(4, 4);
            spanWriter.WriteUOffset(span, offset, tableOffset);
            Span<byte> vtable = stackalloc byte[4];
            spanWriter.WriteUShort(vtable, 4, 0);
            spanWriter.WriteUShort(vtable, 4, 2);
            spanWriter.WriteInt(span, tableOffset - context.FinishVTable(span, vtable), tableOffset);
        }

        /// <summary>Follows the offset stored at offset and checks the table's vtable.</summary>
        public static void Parse<TInputBuffer>(TInputBuffer buffer, int offset) where TInputBuffer : IInputBuffer
            => VTable4.Create(buffer, offset + buffer.ReadUOffset(offset), out _);
    }
}

namespace FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2
{
    /// <summary>Helpers of the field-less table Unknown.</summary>
    public static class Helpers
    {
        public static int GetMaxSize(Unknown value) => FieldlessTable.MaxSize;

        public static void Serialize<TSpanWriter>(TSpanWriter spanWriter, Span<byte> span, Unknown value, int offset, SerializationContext context) where TSpanWriter : ISpanWriter
            => FieldlessTable.Serialize(spanWriter, span, offset, context);

        /// <summary>
        /// All four modes parse at once here and ignore remainingDepth. In FlatSharp's generated
        /// code, Lazy reads fields only when they are accessed, and the depth bound rejects input
        /// nested too deeply.
        /// </summary>
        public static Unknown Parse_Lazy<TInputBuffer>(TInputBuffer buffer, int offset, short remainingDepth) where TInputBuffer : IInputBuffer => Parse(buffer, offset);
        public static Unknown Parse_Progressive<TInputBuffer>(TInputBuffer buffer, int offset, short remainingDepth) where TInputBuffer : IInputBuffer => Parse(buffer, offset);
        public static Unknown Parse_Greedy<TInputBuffer>(TInputBuffer buffer, int offset, short remainingDepth) where TInputBuffer : IInputBuffer => Parse(buffer, offset);
        public static Unknown Parse_GreedyMutable<TInputBuffer>(TInputBuffer buffer, int offset, short remainingDepth) where TInputBuffer : IInputBuffer => Parse(buffer, offset);

        private static Unknown Parse<TInputBuffer>(TInputBuffer buffer, int offset) where TInputBuffer : IInputBuffer
        {
            FieldlessTable.Parse(buffer, offset);
            return new Unknown();
        }
    }
}

namespace FlatSharp.Compiler.Generated.N7374832296F346D094C88095C8A767707CA8A5E4DCA24CB32FCC55602ABFC8A8
{
    /// <summary>Helpers of a vector of EpbdEntry tables: a count, then an offset to each table.</summary>
    public static class Helpers
    {
        public static int GetMaxSize(IList<EpbdEntry> value) => 4 + 3 + value.Count * (4 + FieldlessTable.MaxSize);

        public static void Serialize<TSpanWriter>(TSpanWriter spanWriter, Span<byte> span, IList<EpbdEntry> value, int offset, SerializationContext context) where TSpanWriter : ISpanWriter
        {
            var vectorOffset = context.AllocateSpace(4 + 4 * value.Count, 4);
            spanWriter.WriteUOffset(span, offset, vectorOffset);
            spanWriter.WriteInt(span, value.Count, vectorOffset);
            for (var i = 0; i < value.Count; i++)
                FieldlessTable.Serialize(spanWriter, span, vectorOffset + 4 + 4 * i, context);
        }

        /// <summary>
        /// Lazy and Progressive read every entry at once in this stub, and fieldContext is ignored.
        /// FlatSharp's vectors in those modes read an entry only when it is accessed.
        /// </summary>
        public static IList<EpbdEntry> Parse_Lazy<TInputBuffer>(TInputBuffer buffer, int offset, short remainingDepth, TableFieldContext fieldContext) where TInputBuffer : IInputBuffer
            => Parse(buffer, offset).AsReadOnly();
        public static IList<EpbdEntry> Parse_Progressive<TInputBuffer>(TInputBuffer buffer, int offset, short remainingDepth, TableFieldContext fieldContext) where TInputBuffer : IInputBuffer
            => Parse(buffer, offset).AsReadOnly();
        public static IList<EpbdEntry> Parse_Greedy<TInputBuffer>(TInputBuffer buffer, int offset, short remainingDepth, TableFieldContext fieldContext) where TInputBuffer : IInputBuffer
            => Parse(buffer, offset).AsReadOnly();
        public static IList<EpbdEntry> Parse_GreedyMutable<TInputBuffer>(TInputBuffer buffer, int offset, short remainingDepth, TableFieldContext fieldContext) where TInputBuffer : IInputBuffer
            => Parse(buffer, offset);

        private static List<EpbdEntry> Parse<TInputBuffer>(TInputBuffer buffer, int offset) where TInputBuffer : IInputBuffer
        {
            var vectorOffset = offset + buffer.ReadUOffset(offset);
            var count = buffer.ReadInt(vectorOffset);
            var entries = new List<EpbdEntry>(count);
            for (var i = 0; i < count; i++)
            {
                FieldlessTable.Parse(buffer, vectorOffset + 4 + 4 * i);
                entries.Add(new EpbdEntry());
            }
            return entries;
        }
    }
}
