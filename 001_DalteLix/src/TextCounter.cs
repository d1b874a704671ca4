/*
 * A two-digit counter whose value is held only as TextMeshPro text. incr parses the text, adds one
 * and writes it back zero-padded, for example 3 becomes "04".
 */
using TMPro;

public class TextCounter : TiniesAtom
{
    public TMP_Text text;

    public int Count => int.Parse(text.text);

    public void setCounterValue(int value)
    {
        text.text = value.ToString("00");
    }
    public int incr()
    {
        int value = Count;
        value++;
        setCounterValue(value);
        return value;
    }
}
