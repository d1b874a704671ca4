/*
 * Property attribute storing the miome string a picker field is scoped to.
 */
using UnityEngine;

public class SerialStringPickerAttribute : PropertyAttribute
{
    public string miome { get; private set; }

    public SerialStringPickerAttribute(string miome)
    {
        this.miome = miome;
    }
}
