/*
 * Pairs the visor IsToggled flag with the Apply flag it inherits.
 */
namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerVisorState : GlamourerToggleable
{
    public bool IsToggled;
}
