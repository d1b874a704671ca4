/*
 * Property attribute that records which MetaType a string picker field targets.
 */
using UnityEngine;

public class MetaStringPickerAttribute : PropertyAttribute
{
    public MetaType meta { get; private set; }

    public MetaStringPickerAttribute( MetaType meta )
    {
        this.meta = meta;
    }
}
