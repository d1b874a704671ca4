/*
 * Finds a sprite in an editor-filled list whose name contains an identity's sub key, ignoring
 * case; the type is marked obsolete.
 */
using System.Collections.Generic;
using DalteLix.Anify;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/UI/ui collect list", order = 1)]
[System.Obsolete]
public class DataUiCollect : ScriptableObject
{
    public List<Sprite> icons=new List<Sprite>();

    /// <summary>
    /// Returns the first match in list order, logs and skips null entries, and returns null when
    /// nothing matches.
    /// </summary>
    public Sprite getIcon(TinyIdentity id)
    {
        string key = id.sub;
        for (int i = 0; i < icons.Count; i++)
        {
            if(icons[i]==null){
                Debug.LogError("inte : icon is null in "+name,this);
            } 
            else
            if (icons[i].name.ToLower().Contains(key.ToLower()))
            {
                return icons[i];
            }
        }
        return null;
    }
}
