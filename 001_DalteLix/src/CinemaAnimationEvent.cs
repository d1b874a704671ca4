/*
 * Plays the StudioEventEmitter on a named object found under this object's parent.
 */
using UnityEngine;
using FMODUnity;

public class CinemaAnimationEvent : MonoBehaviour
{
    public void playEmitter( string owner )
    {
        // Searching from the parent covers siblings and their children. The search is depth-first
        // and returns the first match, so duplicate names resolve to the earliest one in hierarchy
        // order.
        GameObject go = FindChildByNameRecursive( transform.parent, owner );
        if( go != null )
        {
            var e = go.GetComponent<StudioEventEmitter>();
            FmodWrapper.Wrapper.playSpecificEmitter( e );
        }
    }

    GameObject FindChildByNameRecursive( Transform parent, string childName )
    {
        foreach( Transform child in parent )
        {
            if( child.name == childName )
                return child.gameObject;
            GameObject result = FindChildByNameRecursive( child, childName );
            if( result != null )
                return result;
        }
        return null;
    }
}
