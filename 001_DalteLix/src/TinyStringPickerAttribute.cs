/*
 * Picker attribute fixed to MetaType.tiny with an optional request type; the parameterless form
 * leaves request at its enum default.
 */
using UnityEngine;

public class TinyStringPickerAttribute : MetaStringPickerAttribute
{
    public TinyStringPicker.RequestType request { get; private set; }

    public TinyStringPickerAttribute() : base( MetaType.tiny )
    {
    }

    public TinyStringPickerAttribute( TinyStringPicker.RequestType request ) : base( MetaType.tiny )
    {
        this.request = request;
    }
}
