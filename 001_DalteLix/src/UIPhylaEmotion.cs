/*
 * Casts the numeric type to PhylaEmotions and loads the prefab named after that enum member.
 */
using fwp.localizator;

public class UiPhylaEmotion : UiPhyla
{
    public override UiPhyla setupPhyla(uint type)
    {
        PhylaEmotions trigger = (PhylaEmotions)type;

        return fetchCopy(trigger.ToString());
    }
}
