/*
 * Holds a list of signatures making up a recipe, with helpers that look only at its artefact
 * entries. A sub counts only if the entry is of meta artefact, so other metas sharing the sub are
 * ignored.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Lanravex/Collections/recipe",order = 1)]
public class DataRecipeList : ScriptableObject
{
    public List<DataSignature> list;

    public bool hasArtifact(string sub)
    {
        for(int i = 0; i < list.Count; i++)
        {
            DataSignature elmt = list[i];
            // Both tests must pass: an entry with the right sub but another meta does not count.
            if(elmt.isMeta(MetaType.artefact) && elmt.isSub(sub))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false at the first uid that is missing; an empty list returns true.
    /// </summary>
    public bool hasArtifacts(List<string> artifs)
    {
        for (int i = 0; i < artifs.Count; i++)
        {
            if(!hasArtifact(artifs[i]))
            {
                return false;
            }
        }

        return true; ;
    }

    /// <summary>
    /// Returns artefact subs in list order, keeping any duplicates.
    /// </summary>
    public List<string> getArtifacts()
    {
        List<string> ret = new List<string>();
        for (int i = 0; i < list.Count; i++)
        {
            DataSignature elmt = list[i];
            if(elmt.isMeta(MetaType.artefact))
            {
                ret.Add(elmt.IdentitySub);
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns the first artefact entry only, or null when the list has none.
    /// </summary>
    public DataSignature extractArtifactIdentity()
    {
        for (int i = 0; i < list.Count; i++)
        {
            DataSignature elmt = list[i];
            if(elmt.isMeta(MetaType.artefact))
            {
                return elmt;
            }
        }

        return null;
    }

}
