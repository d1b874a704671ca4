/*
 * List of keyboard key assets. extract returns the first entry whose key equals the requested Key,
 * or null when none does, so a duplicated key resolves to its earliest entry.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Lanravex/Inputs/+ keyboard.keys", order = 1)]
public class DataKeyboardKeys : ScriptableObject
{
    [SerializeField]
    DataControllerInputKeyboard[] keys;

    public DataControllerInputKeyboard extract(UnityEngine.InputSystem.Key key) {
        foreach(var k in keys)
        {
            if(k.key == key)
            {
                return k;
            }
        }
        return null;
    }
}
