/*
 * Maps dialog emotion labels to colors. Instance returns the copy held by GuardianData while
 * playing, and extract builds a lowercase-label to RGB hex dictionary from it.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Dialogs/+ emotions", order = 1)]
public class DataDialogEmotions : TiniesScriptable
{
    public const string emotion_default_color = "000000";
    
    [System.Serializable]
    public struct Emotion
    {
        public string label;
        public Color color;
    }
    public Emotion[] emotions;

    public static DataDialogEmotions Instance
    {
        get
        {
            // Outside play mode, or before GuardianData exists, Instance is null.
            if (Application.isPlaying)
            {
                if (GuardianData.Instance != null)
                    return GuardianData.Instance.emotions;
                return null;
            }
            return null;
        }
    }

    public Dictionary<string, string> extract()
    {
        Dictionary < string, string> dict = new Dictionary<string, string>();

        // Dictionary.Add throws on a repeated key, so labels that differ only by case, such as Joy
        // and joy, make extract fail.
        foreach (var v in emotions)
            dict.Add(v.label.ToLower(), ColorUtility.ToHtmlStringRGB(v.color));

        return dict;
    }

}
