/// <summary>
/// Contract for UI elements told when they gain or lose focus, and asked whether they can take it.
/// </summary>
public interface UiButtonFocusable
{
    void focusGain();
    void focusLost();
    bool isFocusable();
}
