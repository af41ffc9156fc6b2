/*
 * A single float parameter value with the Apply flag it inherits.
 */
namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerParameterFloat : GlamourerToggleable
{
    public float Value;
}
