/*
 * Holders for a TinyEventBase field, as a ScriptableObject asset or a plain serializable class.
 */
using UnityEngine;

[System.Serializable]
public class FakeEventScriptableContainer : ScriptableObject
{
    [SerializeField]
    public TinyEventBase instance;
}

[System.Serializable]
public class FakeEventContainer
{
    [SerializeField]
    public TinyEventBase instance;
}
