/*
 * Feeds up to six character positions into global shader vectors each frame. Once the level has
 * run for more than six seconds and the team is non-empty, it caches each team member's child
 * Rigidbody2D. It then writes smoothed positions to _MerlyPos1 through _MerlyPos6 and zero for
 * unfilled slots.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DalteLix.Singleton;

public class UpdatePosLanravexInShader : MonoBehaviour
{
    List<Rigidbody2D> rbLanravex = new List<Rigidbody2D>();
    Vector3[] posLanravex = new Vector3[6];

    bool rbLanravexCached = false;

 
    void LateUpdate ()
    {
        if( !rbLanravexCached &&  Time.timeSinceLevelLoad>6f && Singleton<TinyTeam>.instance.Count>0)
        {
            CacheRBLanravex();
        }
        
        for(int i=0; i<6; i++)
        {
            
            if(i+1>rbLanravex.Count)
            {
                posLanravex[i] = Vector3.zero;
            }
            else
            {
                Vector2 pos = rbLanravex[i].transform.position;
                // Each frame moves 75% of the way toward the new position. z is set to 1, while
                // empty slots stay all zero.
                posLanravex[i] = Vector3.Lerp(posLanravex[i],pos,0.75f);
                posLanravex[i].z = 1;

            }
            Shader.SetGlobalVector("_MerlyPos"+(i+1),posLanravex[i]);          
        }
    }

    void CacheRBLanravex()
    {
        rbLanravex = new List<Rigidbody2D>(Singleton<TinyTeam>.instance.Count);
        
        foreach(BrainCritterTiny critter in Singleton<TinyTeam>.instance)
        {
            Rigidbody2D rb = critter.GetComponentInChildren<Rigidbody2D>();
            if(rb != null)
            {
                rbLanravex.Add(rb);
            }
             
        }
        // Caching happens only once, so team members added later are not tracked, and members
        // without a Rigidbody2D shift the later slots down.
        rbLanravexCached = true;
        
    }

     
    
}
