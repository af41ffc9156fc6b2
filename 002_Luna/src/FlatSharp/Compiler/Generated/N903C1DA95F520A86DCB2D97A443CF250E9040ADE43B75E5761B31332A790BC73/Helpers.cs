/*
 * Reads and writes the ExtendedPbd table in the FlatBuffers wire format. The table has three
 * reference fields: Epbd1 and Epbd2, which are Unknown tables, and Pbdist, which is a list of
 * EpbdEntry. GetMaxSize gives an upper bound on the bytes needed. Serialize lays out the table and
 * a vtable for it through the shared SerializationContext, then passes each present field to the
 * helper for that field's type. Each Parse_ factory follows a uoffset to the table and builds one
 * of four ExtendedPbd subclasses, which differ in when they read fields and whether their setters
 * work. Vtable field indexes 0, 1 and 2 stand for Epbd1, Epbd2 and Pbdist throughout.
 */
using FlatSharp.Internal;

namespace FlatSharp.Compiler.Generated.N903C1DA95F520A86DCB2D97A443CF250E9040ADE43B75E5761B31332A790BC73
{
    /// <summary>
    /// Holds the size bound, the writer, the four parse factories and the reader classes those
    /// factories construct, all for ExtendedPbd.
    /// </summary>
    internal static class Helpers
    {
        /// <summary>
        /// Returns an upper bound on the bytes that Serialize and its nested calls can use for
        /// value, so the span can be sized before writing. It starts from a fixed 39, which already
        /// covers the 25-byte table reservation plus the 10-byte vtable scratch area in Serialize.
        /// It then adds the nested bound of each non-null field, and null fields add nothing. For
        /// example, with only Pbdist set the result is 39 plus the bound of the Pbdist list.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal static int GetMaxSize(global::Penumbra.GameData.Files.ExtendedPbd value)
        {
            int bytes = 39;

            {
                // Epbd1 and Epbd2 both use the Unknown table helper, while Pbdist below uses the
                // list helper.
                var item = value.@Epbd1;
                if (item is not null)
                {
                    bytes += FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2.Helpers.GetMaxSize(item);
                }
            }

            {
                var item = value.@Epbd2;
                if (item is not null)
                {
                    bytes += FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2.Helpers.GetMaxSize(item);
                }
            }

            {
                var item = value.@Pbdist;
                if (item is not null)
                {
                    bytes += FlatSharp.Compiler.Generated.N7374832296F346D094C88095C8A767707CA8A5E4DCA24CB32FCC55602ABFC8A8.Helpers.GetMaxSize(item);
                }
            }


            // The fixed part and each nested part assume the worst-case padding, so the total can
            // exceed what Serialize actually writes.
            return bytes;
        }

        /// <summary>
        /// Writes value as a table, fills the uoffset slot at offset so it points at that table,
        /// writes the table's vtable, and then writes each present child. Fields are placed in
        /// reverse index order (Pbdist, Epbd2, Epbd1). Children are written only after this table's
        /// vtable is finished and the table's own size has been settled.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal static void Serialize<TSpanWriter>(TSpanWriter spanWriter, global::System.Span<byte> span, global::Penumbra.GameData.Files.ExtendedPbd value, int offset, FlatSharp.Internal.SerializationContext context) where TSpanWriter : global::FlatSharp.ISpanWriter
        {
            // This method serializes the object in reverse wire order.
            int tableStart = offset;
            // Reserves the worst case for this table, aligned to 4. That is 4 bytes for the vtable
            // soffset plus, for each of the three fields, a 4-byte uoffset and up to 3 bytes of
            // padding: 4 + 3 * 7 = 25. The unused tail is given back once the real size is known.
            int tableOffset = context.AllocateSpace(25, 4);
            // Points the parent's slot at the reserved table by storing the distance from
            // tableStart to tableOffset.
            spanWriter.WriteUOffset(span, tableStart, tableOffset);

            // The first 4 bytes of the table hold the soffset to the vtable, written further down,
            // so field slots start after them.
            var voffset = tableOffset + 4;

            // Tracks the vtable length in bytes. It is 4 for the two header ushorts and grows by 2
            // per field index up to the highest present field. Trailing absent fields therefore
            // need no vtable entry.
            int maxVtSize = 4;
            // Scratch vtable: bytes 0 and 2 hold the vtable size and the table size, and bytes 4,
            // 6 and 8 hold the offsets of fields 0, 1 and 2. All ten bytes are written below
            // before the span is used.
            global::System.Span<byte> vtSpan = stackalloc byte[10];

            var epbd1 = value.@Epbd1;
            var epbd2 = value.@Epbd2;
            var pbdist = value.@Pbdist;

            // Each _vtOffset defaults to tableOffset. An absent field then yields a vtable entry
            // of 0, which marks it as absent, and the checks after FinishVTable skip serializing
            // it.
            var _vtOffset0 = tableOffset;
            // Pbdist is field index 2 and is placed first. As the highest index, it alone needs
            // the full 10-byte vtable.
            if (pbdist is not null)
            {
                // Pads voffset up to a multiple of 4 before placing the 4-byte uoffset slot.
                voffset += FlatSharp.Internal.SerializationHelpers.GetAlignmentError(voffset, 4);
                _vtOffset0 = voffset;
                voffset += 4;
                maxVtSize = 10;
            };

            // Stores field 2's offset from the table start in vtable byte 8, that is 4 + 2 * 2.
            spanWriter.WriteUShort(vtSpan, (ushort)(_vtOffset0 - tableOffset), 8);
            var _vtOffset1 = tableOffset;
            // Epbd2 is field index 1 and needs at least 8 vtable bytes. A larger size already set
            // by Pbdist is kept.
            if (epbd2 is not null)
            {
                voffset += FlatSharp.Internal.SerializationHelpers.GetAlignmentError(voffset, 4);
                _vtOffset1 = voffset;
                voffset += 4;
                if (8 > maxVtSize)
                {
                    maxVtSize = 8;
                }
            };

            // Vtable byte 6 holds field 1's offset, or 0 when Epbd2 is null.
            spanWriter.WriteUShort(vtSpan, (ushort)(_vtOffset1 - tableOffset), 6);
            var _vtOffset2 = tableOffset;
            // Epbd1 is field index 0 and needs at least 6 vtable bytes.
            if (epbd1 is not null)
            {
                voffset += FlatSharp.Internal.SerializationHelpers.GetAlignmentError(voffset, 4);
                _vtOffset2 = voffset;
                voffset += 4;
                if (6 > maxVtSize)
                {
                    maxVtSize = 6;
                }
            };

            // Vtable byte 4 holds field 0's offset, which completes all five ushorts of the
            // scratch span.
            spanWriter.WriteUShort(vtSpan, (ushort)(_vtOffset2 - tableOffset), 4);

            // Counts the bytes the table actually uses. Example, assuming no padding: with all
            // three fields set, the slots sit at +4, +8 and +12, so tableSize is 16 and 9 of the
            // 25 reserved bytes are returned. With only Epbd1 set, its slot is at +4, tableSize is
            // 8 and maxVtSize is 6.
            var tableSize = voffset - tableOffset;
            // Gives the unused part of the 25-byte reservation back to the context, before the
            // vtable and the children take any space.
            context.Offset -= 25 - tableSize;

            // Header ushorts: first the vtable length, then the table length.
            spanWriter.WriteUShort(vtSpan, (ushort)maxVtSize, 0);
            spanWriter.WriteUShort(vtSpan, (ushort)tableSize, 2);

            // Passes only the first maxVtSize bytes, so entries for trailing absent fields are
            // dropped. The context places the vtable and returns its offset.
            var vtableOffset = context.FinishVTable(span, vtSpan.Slice(0, maxVtSize));
            // Writes the signed distance from the table to its vtable into the table's first 4
            // bytes, the slot skipped when voffset was set up.
            spanWriter.WriteInt(span, tableOffset - vtableOffset, tableOffset);

            // Each child receives the offset of its own uoffset slot and fills it the same way
            // this method filled offset. Fields whose offset still equals tableOffset are absent
            // and are not written.
            if (_vtOffset0 != tableOffset)
            {
                FlatSharp.Compiler.Generated.N7374832296F346D094C88095C8A767707CA8A5E4DCA24CB32FCC55602ABFC8A8.Helpers.Serialize(spanWriter, span, pbdist, _vtOffset0, context);
            }

            if (_vtOffset1 != tableOffset)
            {
                // Epbd2 is written through the same Unknown table helper as Epbd1.
                FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2.Helpers.Serialize(spanWriter, span, epbd2, _vtOffset1, context);
            }

            if (_vtOffset2 != tableOffset)
            {
                FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2.Helpers.Serialize(spanWriter, span, epbd1, _vtOffset2, context);
            }
        }

        // Factory Methods

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal static tableReader_e0a595d86e6d449b988eb85ebf6e2adc_Lazy<TInputBuffer> Parse_Lazy<TInputBuffer>(TInputBuffer buffer, int offset, short remainingDepth) where TInputBuffer : IInputBuffer
        {
            var actualOffset = offset + buffer.ReadUOffset(offset); // move to referenced table
            // The Lazy reader keeps the buffer and reads each field on every access.
            // remainingDepth is handed to it as given.
            return new tableReader_e0a595d86e6d449b988eb85ebf6e2adc_Lazy<TInputBuffer>(buffer, actualOffset, remainingDepth);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal static tableReader_e0a595d86e6d449b988eb85ebf6e2adc_Progressive<TInputBuffer> Parse_Progressive<TInputBuffer>(TInputBuffer buffer, int offset, short remainingDepth) where TInputBuffer : IInputBuffer
        {
            var actualOffset = offset + buffer.ReadUOffset(offset); // move to referenced table
            // The Progressive reader reads each field on first access and then keeps the result.
            return new tableReader_e0a595d86e6d449b988eb85ebf6e2adc_Progressive<TInputBuffer>(buffer, actualOffset, remainingDepth);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal static tableReader_e0a595d86e6d449b988eb85ebf6e2adc_Greedy<TInputBuffer> Parse_Greedy<TInputBuffer>(TInputBuffer buffer, int offset, short remainingDepth) where TInputBuffer : IInputBuffer
        {
            var actualOffset = offset + buffer.ReadUOffset(offset); // move to referenced table
            // The Greedy reader reads every field in its constructor and keeps no reference to the
            // buffer.
            return new tableReader_e0a595d86e6d449b988eb85ebf6e2adc_Greedy<TInputBuffer>(buffer, actualOffset, remainingDepth);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal static tableReader_e0a595d86e6d449b988eb85ebf6e2adc_GreedyMutable<TInputBuffer> Parse_GreedyMutable<TInputBuffer>(TInputBuffer buffer, int offset, short remainingDepth) where TInputBuffer : IInputBuffer
        {
            var actualOffset = offset + buffer.ReadUOffset(offset); // move to referenced table
            // Reads like Greedy, but the returned object's setters store new values.
            return new tableReader_e0a595d86e6d449b988eb85ebf6e2adc_GreedyMutable<TInputBuffer>(buffer, actualOffset, remainingDepth);
        }

        // IFlatBufferSerializable Implementation

        [global::System.Diagnostics.DebuggerDisplay("Lazy ExtendedPbd")]
        internal sealed class tableReader_e0a595d86e6d449b988eb85ebf6e2adc_Lazy<TInputBuffer> : global::Penumbra.GameData.Files.ExtendedPbd, global::FlatSharp.IFlatBufferDeserializedObject where TInputBuffer : IInputBuffer
        {
            /// <summary>
            /// The buffer and table offset are kept for the object's lifetime and every getter
            /// reads from them, so any change to the buffer shows up in later reads.
            /// </summary>
            private TInputBuffer __buffer;
            private int __offset;
            /// <summary>
            /// Passed to each nested parse, so child readers get the same depth value.
            /// </summary>
            private short __remainingDepth;
            /// <summary>
            /// Field offsets parsed from the table's vtable once, in the constructor, and reused by
            /// every getter.
            /// </summary>
            private FlatSharp.Internal.VTable4 __vtable;
            /// <summary>
            /// Static fields of a generic class exist once per TInputBuffer. This context is
            /// therefore shared by all instances of one closed type and passed both to the base
            /// constructor and to OnFlatSharpDeserialized.
            /// </summary>
            static readonly global::FlatSharp.FlatBufferDeserializationContext __CtorContext = new(global::FlatSharp.FlatBufferDeserializationOption.Lazy);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            [global::System.Diagnostics.CodeAnalysis.SetsRequiredMembers]
            public tableReader_e0a595d86e6d449b988eb85ebf6e2adc_Lazy(TInputBuffer buffer, int offset, short remainingDepth)
            : base(__CtorContext)
            {
                this.__buffer = buffer;
                this.__offset = offset;
                this.__remainingDepth = remainingDepth;
                // The getters depend on the vtable, so it must be parsed before the hook below can
                // read any property.
                FlatSharp.Internal.VTable4.Create(buffer, offset, out this.__vtable);

                // The hook runs last, after buffer, offset, depth and vtable are all set.
                OnFlatSharpDeserialized(__CtorContext);
            }

            global::System.Type global::FlatSharp.IFlatBufferDeserializedObject.TableOrStructType => typeof(global::Penumbra.GameData.Files.ExtendedPbd);

            global::FlatSharp.FlatBufferDeserializationContext global::FlatSharp.IFlatBufferDeserializedObject.DeserializationContext => __CtorContext;

            FlatSharp.IInputBuffer global::FlatSharp.IFlatBufferDeserializedObject.InputBuffer => this.__buffer;

            /// <summary>
            /// Reports true because this reader keeps its source buffer. The Greedy readers, which
            /// keep none, report false.
            /// </summary>
            bool global::FlatSharp.IFlatBufferDeserializedObject.CanSerializeWithMemoryCopy => true;

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            static global::Penumbra.GameData.Files.Unknown ReadIndex0Value(TInputBuffer buffer, int offset, FlatSharp.Internal.VTable4 vtable, short remainingDepth)
            {
                // OffsetOf gives the field's position relative to the table start from vtable
                // entry 0. It gives 0 when the entry is missing or zero, and that case returns
                // null.
                var low_bits = vtable.OffsetOf(buffer, 0);
                if (low_bits == 0)
                {
                    return null;
                }
                // actualOffset is the field's uoffset slot, and the nested parse follows it to the
                // child table.
                var actualOffset = offset + low_bits;
                return FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2.Helpers.Parse_Lazy(buffer, actualOffset, remainingDepth);
            }

            public override Penumbra.GameData.Files.Unknown Epbd1
            {
                // Nothing is cached: each get reads the vtable entry and parses the child again.
                get => ReadIndex0Value(this.__buffer, this.__offset, this.__vtable, this.__remainingDepth);
                // Lazy objects are read-only, and any assignment goes to FSThrow.NotMutable.
                set => FlatSharp.Internal.FSThrow.NotMutable();
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            static global::Penumbra.GameData.Files.Unknown ReadIndex1Value(TInputBuffer buffer, int offset, FlatSharp.Internal.VTable4 vtable, short remainingDepth)
            {
                // Reads vtable entry 1, the Epbd2 slot, in the same way as entry 0.
                var low_bits = vtable.OffsetOf(buffer, 1);
                if (low_bits == 0)
                {
                    return null;
                }
                var actualOffset = offset + low_bits;
                return FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2.Helpers.Parse_Lazy(buffer, actualOffset, remainingDepth);
            }

            public override Penumbra.GameData.Files.Unknown Epbd2
            {
                get => ReadIndex1Value(this.__buffer, this.__offset, this.__vtable, this.__remainingDepth);
                set => FlatSharp.Internal.FSThrow.NotMutable();
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            static global::System.Collections.Generic.IList<global::Penumbra.GameData.Files.EpbdEntry> ReadIndex2Value(TInputBuffer buffer, int offset, FlatSharp.Internal.VTable4 vtable, short remainingDepth)
            {
                // Reads vtable entry 2. An absent list is returned as null rather than as an empty
                // list.
                var low_bits = vtable.OffsetOf(buffer, 2);
                if (low_bits == 0)
                {
                    return null;
                }
                var actualOffset = offset + low_bits;
                // Besides the slot, the list parser receives the Pbdist field context from
                // tableMetadata.
                return FlatSharp.Compiler.Generated.N7374832296F346D094C88095C8A767707CA8A5E4DCA24CB32FCC55602ABFC8A8.Helpers.Parse_Lazy<TInputBuffer>(buffer, actualOffset, remainingDepth, tableMetadata_5bcaaac7bf294e4ab5c9871754a0299a.Pbdist);
            }

            public override System.Collections.Generic.IList<Penumbra.GameData.Files.EpbdEntry> Pbdist
            {
                get => ReadIndex2Value(this.__buffer, this.__offset, this.__vtable, this.__remainingDepth);
                set => FlatSharp.Internal.FSThrow.NotMutable();
            }
        }

        [global::System.Diagnostics.DebuggerDisplay("Progressive ExtendedPbd")]
        internal sealed class tableReader_e0a595d86e6d449b988eb85ebf6e2adc_Progressive<TInputBuffer> : global::Penumbra.GameData.Files.ExtendedPbd, global::FlatSharp.IFlatBufferDeserializedObject where TInputBuffer : IInputBuffer
        {
            private TInputBuffer __buffer;
            private int __offset;
            private short __remainingDepth;
            private FlatSharp.Internal.VTable4 __vtable;
            /// <summary>
            /// Bits 0, 1 and 2 record whether Epbd1, Epbd2 and Pbdist have already been read into
            /// __index0Value, __index1Value and __index2Value.
            /// </summary>
            private byte __mask0;
            private Penumbra.GameData.Files.Unknown __index0Value;
            private Penumbra.GameData.Files.Unknown __index1Value;
            private System.Collections.Generic.IList<Penumbra.GameData.Files.EpbdEntry> __index2Value;
            static readonly global::FlatSharp.FlatBufferDeserializationContext __CtorContext = new(global::FlatSharp.FlatBufferDeserializationOption.Progressive);

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            [global::System.Diagnostics.CodeAnalysis.SetsRequiredMembers]
            public tableReader_e0a595d86e6d449b988eb85ebf6e2adc_Progressive(TInputBuffer buffer, int offset, short remainingDepth)
            : base(__CtorContext)
            {
                this.__buffer = buffer;
                this.__offset = offset;
                this.__remainingDepth = remainingDepth;
                FlatSharp.Internal.VTable4.Create(buffer, offset, out this.__vtable);

                OnFlatSharpDeserialized(__CtorContext);
            }

            global::System.Type global::FlatSharp.IFlatBufferDeserializedObject.TableOrStructType => typeof(global::Penumbra.GameData.Files.ExtendedPbd);

            global::FlatSharp.FlatBufferDeserializationContext global::FlatSharp.IFlatBufferDeserializedObject.DeserializationContext => __CtorContext;

            FlatSharp.IInputBuffer global::FlatSharp.IFlatBufferDeserializedObject.InputBuffer => this.__buffer;

            bool global::FlatSharp.IFlatBufferDeserializedObject.CanSerializeWithMemoryCopy => true;

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            static global::Penumbra.GameData.Files.Unknown ReadIndex0Value(TInputBuffer buffer, int offset, FlatSharp.Internal.VTable4 vtable, short remainingDepth)
            {
                var low_bits = vtable.OffsetOf(buffer, 0);
                if (low_bits == 0)
                {
                    return null;
                }
                var actualOffset = offset + low_bits;
                // Child tables are read as Progressive readers too, so they cache their own fields
                // in the same way.
                return FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2.Helpers.Parse_Progressive(buffer, actualOffset, remainingDepth);
            }

            public override Penumbra.GameData.Files.Unknown Epbd1
            {
                get
                {
                    // Once bit 0 is set, the stored value is returned even if it is null, so an
                    // absent field is also looked up only once.
                    if ((this.__mask0 & 0b0000_0001) != 0)
                    {
                        return this.__index0Value;
                    }

                    this.__index0Value = ReadIndex0Value(this.__buffer, this.__offset, this.__vtable, this.__remainingDepth);
                    // The bit is set only after the value is stored. A read that throws therefore
                    // leaves the field marked unread, and a later get tries again.
                    FlatSharp.Internal.SerializationHelpers.CombineMask(ref this.__mask0, (byte)0b0000_0001);
                    return this.__index0Value;
                }
                set => FlatSharp.Internal.FSThrow.NotMutable();
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            static global::Penumbra.GameData.Files.Unknown ReadIndex1Value(TInputBuffer buffer, int offset, FlatSharp.Internal.VTable4 vtable, short remainingDepth)
            {
                var low_bits = vtable.OffsetOf(buffer, 1);
                if (low_bits == 0)
                {
                    return null;
                }
                var actualOffset = offset + low_bits;
                return FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2.Helpers.Parse_Progressive(buffer, actualOffset, remainingDepth);
            }

            public override Penumbra.GameData.Files.Unknown Epbd2
            {
                get
                {
                    // Bit 1 guards Epbd2 in the same way bit 0 guards Epbd1.
                    if ((this.__mask0 & 0b0000_0010) != 0)
                    {
                        return this.__index1Value;
                    }

                    this.__index1Value = ReadIndex1Value(this.__buffer, this.__offset, this.__vtable, this.__remainingDepth);
                    FlatSharp.Internal.SerializationHelpers.CombineMask(ref this.__mask0, (byte)0b0000_0010);
                    return this.__index1Value;
                }
                set => FlatSharp.Internal.FSThrow.NotMutable();
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            static global::System.Collections.Generic.IList<global::Penumbra.GameData.Files.EpbdEntry> ReadIndex2Value(TInputBuffer buffer, int offset, FlatSharp.Internal.VTable4 vtable, short remainingDepth)
            {
                var low_bits = vtable.OffsetOf(buffer, 2);
                if (low_bits == 0)
                {
                    return null;
                }
                var actualOffset = offset + low_bits;
                // The list is parsed with the Progressive option and the Pbdist field context.
                return FlatSharp.Compiler.Generated.N7374832296F346D094C88095C8A767707CA8A5E4DCA24CB32FCC55602ABFC8A8.Helpers.Parse_Progressive<TInputBuffer>(buffer, actualOffset, remainingDepth, tableMetadata_5bcaaac7bf294e4ab5c9871754a0299a.Pbdist);
            }

            public override System.Collections.Generic.IList<Penumbra.GameData.Files.EpbdEntry> Pbdist
            {
                get
                {
                    // Bit 2 guards Pbdist. After the first get, each later get returns the same
                    // list instance.
                    if ((this.__mask0 & 0b0000_0100) != 0)
                    {
                        return this.__index2Value;
                    }

                    this.__index2Value = ReadIndex2Value(this.__buffer, this.__offset, this.__vtable, this.__remainingDepth);
                    FlatSharp.Internal.SerializationHelpers.CombineMask(ref this.__mask0, (byte)0b0000_0100);
                    return this.__index2Value;
                }
                // Progressive objects are read-only, like Lazy ones.
                set => FlatSharp.Internal.FSThrow.NotMutable();
            }
        }

        [global::System.Diagnostics.DebuggerDisplay("Greedy ExtendedPbd")]
        internal sealed class tableReader_e0a595d86e6d449b988eb85ebf6e2adc_Greedy<TInputBuffer> : global::Penumbra.GameData.Files.ExtendedPbd, global::FlatSharp.IFlatBufferDeserializedObject where TInputBuffer : IInputBuffer
        {
            /// <summary>
            /// This context carries the Greedy option and is shared by every instance of the closed
            /// type.
            /// </summary>
            static readonly global::FlatSharp.FlatBufferDeserializationContext __CtorContext = new(global::FlatSharp.FlatBufferDeserializationOption.Greedy);
            private Penumbra.GameData.Files.Unknown __index0Value;
            private Penumbra.GameData.Files.Unknown __index1Value;
            private System.Collections.Generic.IList<Penumbra.GameData.Files.EpbdEntry> __index2Value;

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            [global::System.Diagnostics.CodeAnalysis.SetsRequiredMembers]
            public tableReader_e0a595d86e6d449b988eb85ebf6e2adc_Greedy(TInputBuffer buffer, int offset, short remainingDepth)
            : base(__CtorContext)
            {
                // The vtable is needed only while the object is being built, so it stays a local
                // rather than a field.
                FlatSharp.Internal.VTable4.Create(buffer, offset, out var vtable);

                // All three fields are read here in index order, through Parse_Greedy for the
                // children, so the buffer is not touched again after the constructor.
                this.__index0Value = ReadIndex0Value(buffer, offset, vtable, remainingDepth);
                this.__index1Value = ReadIndex1Value(buffer, offset, vtable, remainingDepth);
                // A field missing from the vtable is stored as null here.
                this.__index2Value = ReadIndex2Value(buffer, offset, vtable, remainingDepth);

                OnFlatSharpDeserialized(__CtorContext);
            }

            global::System.Type global::FlatSharp.IFlatBufferDeserializedObject.TableOrStructType => typeof(global::Penumbra.GameData.Files.ExtendedPbd);

            global::FlatSharp.FlatBufferDeserializationContext global::FlatSharp.IFlatBufferDeserializedObject.DeserializationContext => __CtorContext;

            /// <summary>
            /// No buffer is kept, so none is reported.
            /// </summary>
            FlatSharp.IInputBuffer global::FlatSharp.IFlatBufferDeserializedObject.InputBuffer => null;

            /// <summary>
            /// Without a buffer there is nothing to copy, so reserializing has to go through
            /// Serialize.
            /// </summary>
            bool global::FlatSharp.IFlatBufferDeserializedObject.CanSerializeWithMemoryCopy => false;

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            static global::Penumbra.GameData.Files.Unknown ReadIndex0Value(TInputBuffer buffer, int offset, FlatSharp.Internal.VTable4 vtable, short remainingDepth)
            {
                var low_bits = vtable.OffsetOf(buffer, 0);
                if (low_bits == 0)
                {
                    return null;
                }
                var actualOffset = offset + low_bits;
                return FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2.Helpers.Parse_Greedy(buffer, actualOffset, remainingDepth);
            }

            public override Penumbra.GameData.Files.Unknown Epbd1
            {
                // Returns the value read in the constructor, with no further buffer access.
                get => __index0Value;
                // Greedy objects refuse assignment even though their values are held in fields.
                set => FlatSharp.Internal.FSThrow.NotMutable();
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            static global::Penumbra.GameData.Files.Unknown ReadIndex1Value(TInputBuffer buffer, int offset, FlatSharp.Internal.VTable4 vtable, short remainingDepth)
            {
                var low_bits = vtable.OffsetOf(buffer, 1);
                if (low_bits == 0)
                {
                    return null;
                }
                var actualOffset = offset + low_bits;
                return FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2.Helpers.Parse_Greedy(buffer, actualOffset, remainingDepth);
            }

            public override Penumbra.GameData.Files.Unknown Epbd2
            {
                get => __index1Value;
                set => FlatSharp.Internal.FSThrow.NotMutable();
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            static global::System.Collections.Generic.IList<global::Penumbra.GameData.Files.EpbdEntry> ReadIndex2Value(TInputBuffer buffer, int offset, FlatSharp.Internal.VTable4 vtable, short remainingDepth)
            {
                var low_bits = vtable.OffsetOf(buffer, 2);
                if (low_bits == 0)
                {
                    return null;
                }
                var actualOffset = offset + low_bits;
                return FlatSharp.Compiler.Generated.N7374832296F346D094C88095C8A767707CA8A5E4DCA24CB32FCC55602ABFC8A8.Helpers.Parse_Greedy<TInputBuffer>(buffer, actualOffset, remainingDepth, tableMetadata_5bcaaac7bf294e4ab5c9871754a0299a.Pbdist);
            }

            public override System.Collections.Generic.IList<Penumbra.GameData.Files.EpbdEntry> Pbdist
            {
                get => __index2Value;
                set => FlatSharp.Internal.FSThrow.NotMutable();
            }
        }

        [global::System.Diagnostics.DebuggerDisplay("GreedyMutable ExtendedPbd")]
        internal sealed class tableReader_e0a595d86e6d449b988eb85ebf6e2adc_GreedyMutable<TInputBuffer> : global::Penumbra.GameData.Files.ExtendedPbd, global::FlatSharp.IFlatBufferDeserializedObject where TInputBuffer : IInputBuffer
        {
            /// <summary>
            /// This context carries the GreedyMutable option, and the parse calls below pass that
            /// option on to children.
            /// </summary>
            static readonly global::FlatSharp.FlatBufferDeserializationContext __CtorContext = new(global::FlatSharp.FlatBufferDeserializationOption.GreedyMutable);
            private Penumbra.GameData.Files.Unknown __index0Value;
            private Penumbra.GameData.Files.Unknown __index1Value;
            private System.Collections.Generic.IList<Penumbra.GameData.Files.EpbdEntry> __index2Value;

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            [global::System.Diagnostics.CodeAnalysis.SetsRequiredMembers]
            public tableReader_e0a595d86e6d449b988eb85ebf6e2adc_GreedyMutable(TInputBuffer buffer, int offset, short remainingDepth)
            : base(__CtorContext)
            {
                // As with Greedy, the vtable is used only during construction.
                FlatSharp.Internal.VTable4.Create(buffer, offset, out var vtable);

                // Every field is read up front, and the children are GreedyMutable as well, so
                // they can also be edited.
                this.__index0Value = ReadIndex0Value(buffer, offset, vtable, remainingDepth);
                this.__index1Value = ReadIndex1Value(buffer, offset, vtable, remainingDepth);
                this.__index2Value = ReadIndex2Value(buffer, offset, vtable, remainingDepth);

                OnFlatSharpDeserialized(__CtorContext);
            }

            global::System.Type global::FlatSharp.IFlatBufferDeserializedObject.TableOrStructType => typeof(global::Penumbra.GameData.Files.ExtendedPbd);

            global::FlatSharp.FlatBufferDeserializationContext global::FlatSharp.IFlatBufferDeserializedObject.DeserializationContext => __CtorContext;

            FlatSharp.IInputBuffer global::FlatSharp.IFlatBufferDeserializedObject.InputBuffer => null;

            bool global::FlatSharp.IFlatBufferDeserializedObject.CanSerializeWithMemoryCopy => false;

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            static global::Penumbra.GameData.Files.Unknown ReadIndex0Value(TInputBuffer buffer, int offset, FlatSharp.Internal.VTable4 vtable, short remainingDepth)
            {
                var low_bits = vtable.OffsetOf(buffer, 0);
                if (low_bits == 0)
                {
                    return null;
                }
                var actualOffset = offset + low_bits;
                return FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2.Helpers.Parse_GreedyMutable(buffer, actualOffset, remainingDepth);
            }

            public override Penumbra.GameData.Files.Unknown Epbd1
            {
                get => __index0Value;
                // Stores the new value only in this object. The buffer it was read from is not
                // changed.
                set => this.__index0Value = value;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            static global::Penumbra.GameData.Files.Unknown ReadIndex1Value(TInputBuffer buffer, int offset, FlatSharp.Internal.VTable4 vtable, short remainingDepth)
            {
                var low_bits = vtable.OffsetOf(buffer, 1);
                if (low_bits == 0)
                {
                    return null;
                }
                var actualOffset = offset + low_bits;
                return FlatSharp.Compiler.Generated.N863CBD16EDB2583323E6ED244888C912A663D47FBB34459E26E45C5D66A03CC2.Helpers.Parse_GreedyMutable(buffer, actualOffset, remainingDepth);
            }

            public override Penumbra.GameData.Files.Unknown Epbd2
            {
                get => __index1Value;
                // Epbd2 accepts any value, including null.
                set => this.__index1Value = value;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            static global::System.Collections.Generic.IList<global::Penumbra.GameData.Files.EpbdEntry> ReadIndex2Value(TInputBuffer buffer, int offset, FlatSharp.Internal.VTable4 vtable, short remainingDepth)
            {
                var low_bits = vtable.OffsetOf(buffer, 2);
                if (low_bits == 0)
                {
                    return null;
                }
                var actualOffset = offset + low_bits;
                // The list is parsed with the GreedyMutable option and the Pbdist field context.
                return FlatSharp.Compiler.Generated.N7374832296F346D094C88095C8A767707CA8A5E4DCA24CB32FCC55602ABFC8A8.Helpers.Parse_GreedyMutable<TInputBuffer>(buffer, actualOffset, remainingDepth, tableMetadata_5bcaaac7bf294e4ab5c9871754a0299a.Pbdist);
            }

            public override System.Collections.Generic.IList<Penumbra.GameData.Files.EpbdEntry> Pbdist
            {
                get => __index2Value;
                // Replaces the whole list reference, including with null.
                set => this.__index2Value = value;
            }
        }

        /// <summary>
        /// Field contexts named by each member's full path. The Pbdist context is passed to every
        /// list parse in the readers above.
        /// </summary>
        private static class tableMetadata_5bcaaac7bf294e4ab5c9871754a0299a
        {
            /// <summary>
            /// Both flags are false for each of the three fields.
            /// </summary>
            public static readonly FlatSharp.Internal.TableFieldContext Epbd1 = new("Penumbra.GameData.Files.ExtendedPbd.Epbd1", false, false);
            public static readonly FlatSharp.Internal.TableFieldContext Epbd2 = new("Penumbra.GameData.Files.ExtendedPbd.Epbd2", false, false);
            public static readonly FlatSharp.Internal.TableFieldContext Pbdist = new("Penumbra.GameData.Files.ExtendedPbd.Pbdist", false, false);
        }
    }
}
