/*
 * Pairs a Show flag with the Apply flag it inherits.
 */
namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerVisibility : GlamourerToggleable
{
    public bool Show;
}
