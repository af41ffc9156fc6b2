/*
 * Four float colour channels with the Apply flag it inherits.
 */
namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerParameterColor : GlamourerToggleable
{
    public float Red;
    public float Green;
    public float Blue;
    public float Alpha;
}
