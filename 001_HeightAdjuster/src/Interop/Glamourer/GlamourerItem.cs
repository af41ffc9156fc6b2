/*
 * Equipment item entry: ItemId, a crest flag and two stain bytes, with ApplyStain and ApplyCrest
 * as toggles separate from the inherited Apply.
 */
using Penumbra.GameData.Structs;

namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerItem : GlamourerToggleable
{
    public ItemId ItemId;
    public bool Crest;
    public bool ApplyStain;
    public bool ApplyCrest;
    public byte Stain;
    public byte Stain2;
}
