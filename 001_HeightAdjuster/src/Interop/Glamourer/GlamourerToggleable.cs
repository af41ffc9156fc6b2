/*
 * Base type that gives its derived value classes a shared Apply flag.
 */
namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerToggleable
{
    public bool Apply;
}
