/*
 * Material colours stored as separate float channels: RGB diffuse and emissive, RGBA specular,
 * plus gloss, with Revert and Enabled flags. Unlike the option types, it does not inherit Apply.
 */
namespace HeightAdjuster.Interop.Glamourer;

public class GlamourerMaterial
{
    public bool Revert;

    public float DiffuseR;
    public float DiffuseG;
    public float DiffuseB;

    public float SpecularR;
    public float SpecularG;
    public float SpecularB;
    public float SpecularA;

    public float EmissiveR;
    public float EmissiveG;
    public float EmissiveB;

    public float Gloss;

    public bool Enabled;
}
