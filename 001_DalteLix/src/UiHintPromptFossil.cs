/*
 * A hint prompt variant with a discovery line, icon, name and hint that SetupDisplay writes
 * directly, without localization.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class UiHintPromptFossil : UiHintPrompt
{
    [SerializeField] Image icon;
    [SerializeField] TextMeshProUGUI discoverText;
    [SerializeField] TextMeshProUGUI fossilName;
    [SerializeField] TextMeshProUGUI inventorHint;

    public void SetupDisplay(string _discover, Sprite _icon,string nameText, string hint)
    {
        discoverText.text = _discover;
        icon.sprite = _icon;

        fossilName.text = nameText;
        inventorHint.text = hint;
    }
}
