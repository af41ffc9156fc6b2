/*
 * Has no members, so by default deserialization ignores any parameter values in the source JSON.
 */
namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerParameters
{
}
