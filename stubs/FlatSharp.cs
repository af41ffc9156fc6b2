// Stand-in for the FlatSharp runtime, which can't be had here: the members the generated helpers
// call, writing and reading the little-endian FlatBuffer layout (tables reach their vtable through
// a signed offset, references are unsigned offsets relative to where they are stored).
using System.Buffers.Binary;
using System.Diagnostics.CodeAnalysis;

namespace FlatSharp
{
    public enum FlatBufferDeserializationOption
    {
        Lazy,
        Progressive,
        Greedy,
        GreedyMutable,
    }

    public sealed class FlatBufferDeserializationContext(FlatBufferDeserializationOption option)
    {
        public FlatBufferDeserializationOption DeserializationOption { get; } = option;
    }

    public interface IFlatBufferDeserializedObject
    {
        Type TableOrStructType { get; }
        FlatBufferDeserializationContext DeserializationContext { get; }
        IInputBuffer? InputBuffer { get; }
        bool CanSerializeWithMemoryCopy { get; }
    }

    public interface ISpanWriter
    {
        void WriteUShort(Span<byte> span, ushort value, int offset);
        void WriteInt(Span<byte> span, int value, int offset);
        /// <summary>Writes at offset the distance from offset forward to targetOffset.</summary>
        void WriteUOffset(Span<byte> span, int offset, int targetOffset);
    }

    public readonly struct SpanWriter : ISpanWriter
    {
        public void WriteUShort(Span<byte> span, ushort value, int offset) => BinaryPrimitives.WriteUInt16LittleEndian(span[offset..], value);
        public void WriteInt(Span<byte> span, int value, int offset) => BinaryPrimitives.WriteInt32LittleEndian(span[offset..], value);

        public void WriteUOffset(Span<byte> span, int offset, int targetOffset)
        {
            if (targetOffset <= offset)
                throw new InvalidOperationException("An offset must point forward.");
            BinaryPrimitives.WriteUInt32LittleEndian(span[offset..], (uint)(targetOffset - offset));
        }
    }

    public interface IInputBuffer
    {
        ushort ReadUShort(int offset);
        int ReadInt(int offset);
        /// <summary>The unsigned offset stored at offset, relative to offset.</summary>
        int ReadUOffset(int offset);
    }

    public readonly struct ArrayInputBuffer(byte[] data) : IInputBuffer
    {
        public ushort ReadUShort(int offset) => BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(offset));
        public int ReadInt(int offset) => BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(offset));
        public int ReadUOffset(int offset) => checked((int)BinaryPrimitives.ReadUInt32LittleEndian(data.AsSpan(offset)));
    }
}

namespace FlatSharp.Internal
{
    /// <summary>Hands out space front to back: each table, vtable and vector at an aligned offset.</summary>
    public sealed class SerializationContext
    {
        public int Offset { get; set; }

        public int AllocateSpace(int bytesNeeded, int alignment)
        {
            Offset += SerializationHelpers.GetAlignmentError(Offset, alignment);
            var start = Offset;
            Offset += bytesNeeded;
            return start;
        }

        /// <summary>Copies the finished vtable into the buffer and returns where it went.</summary>
        public int FinishVTable(Span<byte> buffer, Span<byte> vtable)
        {
            var offset = AllocateSpace(vtable.Length, sizeof(ushort));
            vtable.CopyTo(buffer[offset..]);
            return offset;
        }
    }

    public static class SerializationHelpers
    {
        /// <summary>Bytes to add to offset to reach the next multiple of size (a power of two).</summary>
        public static int GetAlignmentError(int offset, int size) => (~offset + 1) & (size - 1);

        public static void CombineMask(ref byte mask, byte value) => mask |= value;
    }

    /// <summary>The first four field slots of a table's vtable; a slot past its end reads as 0.</summary>
    public struct VTable4
    {
        private ushort offset0;
        private ushort offset1;
        private ushort offset2;
        private ushort offset3;

        public static void Create<TInputBuffer>(TInputBuffer buffer, int offset, out VTable4 item) where TInputBuffer : IInputBuffer
        {
            var vtableOffset = offset - buffer.ReadInt(offset);
            var length = buffer.ReadUShort(vtableOffset);
            if (length < 4 || length % 2 != 0)
                throw new InvalidDataException($"Invalid vtable length {length}.");
            var slots = new ushort[4];
            for (var i = 0; i < slots.Length && 4 + 2 * i < length; i++)
                slots[i] = buffer.ReadUShort(vtableOffset + 4 + 2 * i);
            item = new VTable4 { offset0 = slots[0], offset1 = slots[1], offset2 = slots[2], offset3 = slots[3] };
        }

        public readonly ushort OffsetOf<TInputBuffer>(TInputBuffer buffer, int index) where TInputBuffer : IInputBuffer => index switch
        {
            0 => offset0,
            1 => offset1,
            2 => offset2,
            3 => offset3,
            _ => 0,
        };
    }

    public sealed class NotMutableException() : InvalidOperationException("This object is read-only.");

    public static class FSThrow
    {
        [DoesNotReturn]
        public static void NotMutable() => throw new NotMutableException();
    }

    public sealed class TableFieldContext(string fullName, bool sharedString, bool writeThrough)
    {
        public string FullName { get; } = fullName;
        public bool SharedString { get; } = sharedString;
        public bool WriteThrough { get; } = writeThrough;
    }
}
