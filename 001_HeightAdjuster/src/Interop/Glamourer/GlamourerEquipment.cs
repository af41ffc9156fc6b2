namespace HeightAdjuster.Interop.Glamourer;

/// <summary>
/// This declares no members, so Newtonsoft ignores any equipment properties in the JSON.
/// </summary>
public class GlamourerEquipment
{
}
