/*
 * Wraps a TextMeshPro field so callers can set and read its string; the text reference must be
 * assigned before either call.
 */
using TMPro;
using UnityEngine;

namespace DalteLix.UIComponent
{
    public class UIComponentText : UIComponent
    {
        [Header("Components")]
        public TextMeshProUGUI text;
        public void SetContent(string content)
        {
            text.text = content;
        }

        public string GetContent()
        {
            return text.text;
        }
    }
}
