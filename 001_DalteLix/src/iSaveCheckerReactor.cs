using UnityEngine;

/// <summary>
/// Reactor store meta data following uiSignature codeValue and boilerplate descriptor
/// When a save check is triggered, the tree react according to its diode
/// </summary>
public interface iSaveCheckerReactor
{
    /// <summary>
    /// Two possible responses to a save check: disabling the element or destroying it.
    /// </summary>
    void checkDisable();
    void checkDestroy();

}
