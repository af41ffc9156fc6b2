/*
 * Top-level appearance state, built by an implicit conversion from a Newtonsoft JObject. Every
 * section is created by an initializer, so a missing section still gives a usable object.
 */
using Newtonsoft.Json.Linq;

namespace HeightAdjuster.Interop.Glamourer
{
    public class GlamourerState
    {
        public GlamourerEquipment Equipment = new GlamourerEquipment();

        public GlamourerBonuses Bonus = new GlamourerBonuses();

        public GlamourerCustomize Customize = new GlamourerCustomize();

        public GlamourerParameters Parameters = new GlamourerParameters();

        public Dictionary<MaterialValueIndex, GlamourerMaterial> Materials = new();

        // Create from JObject
        public static implicit operator GlamourerState(JObject? jObject)
        {
            // A null JObject yields a default state whose sections are newly constructed, not
            // null.
            if (jObject == null)
                return new GlamourerState();

            // ToObject fills these public fields by name. Sections missing from the JSON keep
            // their initialized defaults.
            return jObject.ToObject<GlamourerState>()!;
        }
    }
}
