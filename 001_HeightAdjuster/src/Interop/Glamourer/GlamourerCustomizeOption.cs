/*
 * One customization setting held as a byte (0 to 255) with the Apply flag it inherits.
 */
namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerCustomizeOption : GlamourerToggleable
{
    public byte Value;
}
