using System.Globalization;

namespace HeightAdjuster.Interop.Glamourer;

/// <summary>
/// Key of a Materials entry. Glamourer writes it as a string of 16 hex digits, which Newtonsoft
/// turns into this type through the implicit conversion.
/// </summary>
public readonly record struct MaterialValueIndex(ulong Key)
{
    public static implicit operator MaterialValueIndex(string key)
        => new(ulong.Parse(key, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
}
