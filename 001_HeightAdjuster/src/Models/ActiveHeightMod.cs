/*
 * Immutable positional record; equality compares all eight values, and SavedHeight may be null.
 */
namespace HeightAdjuster.Models;

public record ActiveHeightMod(
    string PlayerIdentity,
    string DisplayName,
    Guid TempCollectionId,
    float Scale,
    int? SavedHeight,
    string SubRace,
    bool IsMale,
    bool OwnsCollection);
