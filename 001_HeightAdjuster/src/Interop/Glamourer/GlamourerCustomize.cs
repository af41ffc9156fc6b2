/*
 * Customization section: gender, race, clan, hairstyle and height options, each a byte Value with
 * an Apply flag, plus a ModelId.
 */
namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerCustomize
{
    /// <summary>
    /// Height has no initializer, unlike the other options, so it stays null unless assigned or
    /// present in deserialized data.
    /// </summary>
    public GlamourerCustomizeOption Height;

    public GlamourerCustomizeOption Gender = new();

    public GlamourerCustomizeOption Race = new();

    public GlamourerCustomizeOption Clan = new();

    public GlamourerCustomizeOption Hairstyle = new();

    public uint ModelId;
}
