using FlatSharp.Internal;

namespace FlatSharp.Compiler.Generated.N903C1DA95F520A86DCB2D97A443CF250E9040ADE43B75E5761B31332A790BC73
{
    /// <summary>
    /// Writes an ExtendedPbd as a FlatBuffer (the root offset first, then the table) and reads one
    /// back in any deserialization mode, through the generated helpers.
    /// </summary>
    public static class ExtendedPbdSerializer
    {
        /// <summary>
        /// How deep nested tables may go while reading.
        /// </summary>
        private const short MaxDepth = 1000;

        public static byte[] Write(global::Penumbra.GameData.Files.ExtendedPbd value)
        {
            // 4 bytes for the root offset, plus the helpers' upper bound for the table.
            var buffer = new byte[4 + Helpers.GetMaxSize(value)];
            var context = new SerializationContext { Offset = 4 };
            Helpers.Serialize(new global::FlatSharp.SpanWriter(), buffer, value, 0, context);
            return buffer[..context.Offset];
        }

        public static global::Penumbra.GameData.Files.ExtendedPbd Parse(byte[] data, global::FlatSharp.FlatBufferDeserializationOption option)
        {
            var buffer = new global::FlatSharp.ArrayInputBuffer(data);
            return option switch
            {
                global::FlatSharp.FlatBufferDeserializationOption.Lazy => Helpers.Parse_Lazy(buffer, 0, MaxDepth),
                global::FlatSharp.FlatBufferDeserializationOption.Progressive => Helpers.Parse_Progressive(buffer, 0, MaxDepth),
                global::FlatSharp.FlatBufferDeserializationOption.Greedy => Helpers.Parse_Greedy(buffer, 0, MaxDepth),
                global::FlatSharp.FlatBufferDeserializationOption.GreedyMutable => Helpers.Parse_GreedyMutable(buffer, 0, MaxDepth),
                _ => throw new ArgumentOutOfRangeException(nameof(option)),
            };
        }
    }
}
