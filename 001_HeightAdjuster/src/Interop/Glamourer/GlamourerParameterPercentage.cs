/*
 * A float Percentage with the Apply flag it inherits; this type sets no range on the value.
 */
namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerParameterPercentage : GlamourerToggleable
{
    public float Percentage;
}
