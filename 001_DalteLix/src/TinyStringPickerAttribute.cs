using UnityEngine;

/// <summary>
/// Meta picker fixed to the tiny meta type.
/// </summary>
public class TinyStringPickerAttribute : MetaStringPickerAttribute
{
    public TinyStringPickerAttribute() : base( MetaType.tiny )
    {
    }
}
