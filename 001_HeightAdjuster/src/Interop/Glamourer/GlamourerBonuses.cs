/*
 * Bonus-item section holding only a Glasses entry, which stays null unless assigned or
 * deserialized.
 */
namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerBonuses
{
    public GlamourerBonus Glasses;
}
