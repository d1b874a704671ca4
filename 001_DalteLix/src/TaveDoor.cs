using fwp.save;

/// <summary>
/// TaveDoor | open state of a door
/// </summary>
[System.Serializable]
public class TaveDoor : SaveSingleBool, iTinyBlob {
    public bool IsOpen => flag;
    /// <summary>
    /// The initial open state is written at construction and defaults to closed.
    /// </summary>
    public TaveDoor(iSaveSerializer serializer, bool isOpen = default) : base(serializer) {
        Set(isOpen);
    }

    /// <summary>
    /// Adds the open flag to the base debug text.
    /// </summary>
    protected override string stringify() => base.stringify() + " +open?" + flag;
}
