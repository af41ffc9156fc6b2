/*
 * Pairs a 64-bit BonusId with the Apply flag it inherits.
 */
namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerBonus : GlamourerToggleable
{
    public long BonusId;
}
