/*
 * Spawns one firefly with its own light above each entry of tinies, and lets buttons switch them
 * between following their owners and gathering as a swarm on this object. In swarm mode the
 * separate lights are hidden, and one shared light, sized by swarmSize, follows the centre of the
 * firefly lights each frame. The left stick moves this object only while the leader tiny is
 * selected. setupInternal must run first: it fills the lists that both button branches and update
 * read, and it queues this object for input.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class FireflyManager : TiniesObjectUpdate, ISelectableJoy, ISelectableButton, ISelectableAbsorb
{
    public enum SwarmSize
    {
        Size2,
        Size3,
        Size4,
        Size5,
        Size6
    }

    /// <summary>
    /// Entries 0 to 4 match Size2 to Size6; x is the inner radius and y the outer point-light
    /// radius.
    /// </summary>
    [Header("Light radius for Size : 2 3 4 5 6 fireflies")]
    [SerializeField] private Vector2[] swarmLightRadius = new Vector2[] {
           new Vector2(0.1f,0.2f),
           new Vector2(0.1f,0.2f),
           new Vector2(0.1f,0.2f),
           new Vector2(0.1f,0.2f),
           new Vector2(0.1f,0.2f),
    };

    /// <summary>
    /// fireflies and fireflyLightList are filled in step with tinies, so index i in each refers to
    /// the same owner.
    /// </summary>
    private List<FireflyBehaviour> fireflies = new List<FireflyBehaviour>();
    private List<Light2D> fireflyLightList = new List<Light2D>();
    /// <summary>
    /// Filled from fireflyLightList when the swarm forms, and read every frame to place the shared
    /// light.
    /// </summary>
    private List<Transform> lightList = new List<Transform>();

    public BrainCritterTiny fireflyLeaderTiny;
    public GameObject[] tinies;
    public GameObject fireflyPrefab;
    public float swarmSpeed;

    public Light2D fireflyLightPrefab;
    public Light2D swarmLightPrefab;

    public SwarmSize swarmSize;
    private bool isFirefliesSwarm;
    private Vector2 movement;
    private Light2D swarmLight;
    private Vector3 swarmCenterPoint;

    public bool isAbsorb()
    {
        return isFirefliesSwarm;
    }

    public bool IsSelectable()
    {
        return true;
    }

    /// <summary>
    /// Returns the centre of the box around the points, not their mean: points at x 0, 1 and 10
    /// give 5, not about 3.7. The list must hold at least one point.
    /// </summary>
    public Vector3 calculateCentroid(List<Transform> pointList)
    {
        Bounds bounds = new Bounds(pointList[0].position, Vector3.zero);
        for (int i = 1; i < pointList.Count; i++)
        {
            bounds.Encapsulate(pointList[i].position);
        }
        return bounds.center;
    }



    public bool onButton(InputButtons type, bool status)
    {
        // Runs when the west button reports a false status and no swarm is formed; every firefly
        // then targets this object.
        if (type == InputButtons.PAD_WEST && !status && isFirefliesSwarm == false)
        {
            foreach (FireflyBehaviour firefly in fireflies)
            {
                firefly.target = this.transform;
            }
            isFirefliesSwarm = true;

            foreach (var light in fireflyLightList)
            {
                light.enabled = false;
                lightList.Add(light.transform);
            }

            // The shared light is created at the current centre so it starts where the separate
            // lights were.
            swarmCenterPoint = calculateCentroid(lightList);

            swarmLight = Instantiate(swarmLightPrefab, swarmCenterPoint, Quaternion.identity);

            float lightInnerRadius = 0;
            float lightOuterRadius = 0;
           
            // With Size4 the radii come from swarmLightRadius[2].x and .y; with no fireflies the
            // loop never runs and the light keeps its prefab radii.
            for (int i = 0; i < fireflies.Count; i++)
            {
                if (swarmSize == SwarmSize.Size2)
                {
                    lightInnerRadius = swarmLightRadius[0].x;
                    lightOuterRadius = swarmLightRadius[0].y;
                    
                }
                else if (swarmSize == SwarmSize.Size3)
                {
                    lightInnerRadius = swarmLightRadius[1].x;
                    lightOuterRadius = swarmLightRadius[1].y;
                }
                else if (swarmSize == SwarmSize.Size4)
                {
                    lightInnerRadius = swarmLightRadius[2].x;
                    lightOuterRadius = swarmLightRadius[2].y;
                }
                else if (swarmSize == SwarmSize.Size5)
                {
                    lightInnerRadius = swarmLightRadius[3].x;
                    lightOuterRadius = swarmLightRadius[3].y;

                }
                else if (swarmSize == SwarmSize.Size6)
                {
                    lightInnerRadius = swarmLightRadius[4].x;
                    lightOuterRadius = swarmLightRadius[4].y;

                }

                swarmLight.pointLightInnerRadius = lightInnerRadius;
                swarmLight.pointLightOuterRadius = lightOuterRadius;
                Debug.Log(swarmLight.pointLightInnerRadius);
            }
            return true;
        }
        else if (type == InputButtons.PAD_EAST && !status && isFirefliesSwarm == true)
        {
            // Undoing the swarm sends each firefly back to the firefly-follow child of the tiny at
            // the same index, created in setupInternal.
            swarmLight.enabled = false;
            for (int i = 0; i < fireflies.Count; i++)
            {
                GameObject tiny = tinies[i];
                fireflies[i].target = tiny.transform.Find("firefly-follow");
            }
            isFirefliesSwarm = false;

            foreach (var light in fireflyLightList)
            {
                light.enabled = true;
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Any other selected tiny zeroes movement, so the swarm stops instead of keeping the last
    /// stick value.
    /// </summary>
    public void onJoyLeft(Vector2 value)
    {
        if (TinySelector.instance.getCurrentTiny() == fireflyLeaderTiny)
        {
            movement = value;
        }
        else
        {
            movement = Vector3.zero;
        }

    }

    public void onJoyRight(Vector2 value) { }

    public void onSelected(){}

    public void onUnselected() { }

    protected override void update()
    {
        base.update();

        if (movement.sqrMagnitude != 0)
        {
            Vector2 direction = movement * swarmSpeed * Time.deltaTime;
            transform.position += (Vector3)direction;
        }

        if (isFirefliesSwarm)
        {
            swarmLight.enabled = true;
            swarmCenterPoint = calculateCentroid(lightList);
            swarmLight.transform.position = swarmCenterPoint;
        }
    }

    protected override void setupInternal()
    {
        base.setupInternal();
        // Each follow point sits 4 units above its tiny and is parented to it, so it moves with
        // the tiny.
        foreach (var tiny in tinies)
        {
            GameObject followPoint = new GameObject("firefly-follow");
            followPoint.transform.SetParent(tiny.transform);
            followPoint.transform.localPosition = new Vector3(0f, 4f, 0f);

            var behaviour = Instantiate(fireflyPrefab, followPoint.transform.position, followPoint.transform.rotation).GetComponent<FireflyBehaviour>();
            behaviour.target = followPoint.transform;
            fireflies.Add(behaviour);

            Light2D light = Instantiate(fireflyLightPrefab, followPoint.transform.position, followPoint.transform.rotation);
            // Parenting makes the light follow the firefly's oscillation.
            light.transform.SetParent(behaviour.transform);
            fireflyLightList.Add(light);
        }

        TinySelector.instance.queueSelection(this);
    }

    protected override void drawGiz()
    {
        base.drawGiz();
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(swarmCenterPoint, 2f);
    }
}
