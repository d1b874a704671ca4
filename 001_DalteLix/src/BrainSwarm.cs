using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class BrainSwarm : BrainBase
{
    [Header("runtime")]
    public List<KappaToFollowPoint> fireflies = new List<KappaToFollowPoint>();
    
    [Header("refs")]
    public GameObject fireflyPrefab;
    public Light2D swarmLight;

    [Header("tweak")]
    public Vector2[] swarmLightRadius = new Vector2[]
    {
        new Vector2(0f, 0f),    // 0 fireflies
        new Vector2(2f, 3f),    // 1 firefly
        new Vector2(5f, 6f),    // 2 
        new Vector2(8f, 9f),    // 3
        new Vector2(10f, 11f),  // 4
        new Vector2(12f, 13)    // 5 
    };

    protected override void setupLate()
    {
        //game starts
        base.setupLate();
        // The swarm gets one firefly per team member, e.g. a team of 3 spawns 3 fireflies.
        int population = TinyTeam.instance.Count;        
        //if village focus
        if (MiomesStreamer.isVillageFocused()) population = 0;
        // Village focus forces zero, which reevalQuantity treats as no change.
        reevalQuantity(population);
    }
    
    public BrainCritterTiny lucolier;
    public Transform lucolierPivot;
    /// <summary>
    /// Must run before setupLate, since reevalQuantity reads lucolier.
    /// </summary>
    public void setupLucolier(BrainCritterTiny luco)
    {
        lucolier = luco;
        lucolierPivot = luco.GetCapacityOfType<KappaVisualInfo>().fireflyPivot;
        position = lucolierPivot.position;
    }

    void reevalQuantity(int count)
    {
        //you can be in miome with no company :)
        if (count <= 0) return;
        
        //get the point
        Transform lucolierPivot = lucolier.GetConcreteCapacityOfType<KappaVisualInfo>().fireflyPivot;
        
        //expand the swarm to reflect team count
        while (fireflies.Count < count)
        {
            //spawn
            GameObject prefab = Object.Instantiate(fireflyPrefab, transform.position, Quaternion.identity);
            //bookkeeping
            BrainFirefly fly = prefab.GetComponent<BrainFirefly>();
            KappaToFollowPoint kifp =  fly.GetConcreteCapacityOfType<KappaToFollowPoint>();
            fireflies.Add(kifp);
            
            //move it to the point
            fly.position = lucolierPivot.position;
        }
        
        // The first firefly leads; this needs at least one firefly, which the count check above
        // ensures.
        fireflies[0].setLeader();
        
        //activate the cooperation tactics
        this.GetCapacityOfType<KappaToRadar>().setSwarmFollowTinies();
    }
    
    public void resetLocalLight()
    {
        Debug.Log($"fireflies.count{fireflies.Count}");
        
        // Index is the count, so 3 fireflies read entry 3, radii 8 to 9; with more fireflies
        // than the table has entries past the first, the index is out of range.
        Vector2 radiusRange = swarmLightRadius[fireflies.Count];
        Debug.Log($"radiusRange{radiusRange}");
        swarmLight.pointLightInnerRadius = radiusRange.x;
        swarmLight.pointLightOuterRadius = radiusRange.y;
        swarmLight.enabled = true;
    }

    public void killLight()
    {
        swarmLight.enabled = false;
    }
}
