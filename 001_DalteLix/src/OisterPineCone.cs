/*
 * Drops a single pine cone from this object's position to the ground below once a tiny critter has
 * become a target. build spawns the cone, plus a fully transparent shadow at the ground hit. After
 * a tiny arrives, each update moves the cone down at fallSpeed while the shadow darkens in step
 * with the fall's progress. On arrival the shadow is hidden and the entry is removed.
 */
using System.Collections.Generic;
using DalteLix.Chronos;
using UnityEngine;

public class OisterPineCone : OisterActor<BrainBase>
{

    public GameObject prefabPineCone;
    public GameObject prefabPineConeShadow;

    public float fallSpeed;

    float _alphaPercentage;
    Color colourOutput;

    List<PineConeInfo> pinecones = new List<PineConeInfo>();

    /// <summary>
    /// Set when any tiny critter is added as a target; nothing in this class clears it, so once the
    /// fall starts it continues.
    /// </summary>
    bool _isTinyUnder;
    Vector2 originPosition;
    Vector3 PineConeDestination;
    protected override void build()
    {
        base.build();


        originPosition = transform.position;

        GameObject newPineCone = Instantiate(prefabPineCone,transform.position, Quaternion.identity);


        // Only colliders on the Trinket layer count as ground; with no hit, the cone is still
        // spawned but no entry is stored, so it never moves.
        RaycastHit2D raycastPinecone = Physics2D.Raycast(newPineCone.transform.position,Vector2.down,Mathf.Infinity, LayerMask.GetMask("Trinket")) ;

        if(raycastPinecone.collider != null)
        {
            PineConeDestination = raycastPinecone.point;

            // The shadow sits 0.6 units below the hit point and starts with alpha 0, so it stays
            // invisible until the cone begins to fall.
            GameObject pineconeShadow = Instantiate(prefabPineConeShadow, PineConeDestination - new Vector3(0,0.6f,0), Quaternion.identity);

            pineconeShadow.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);

            pinecones.Add(new PineConeInfo(newPineCone, pineconeShadow, PineConeDestination));
            Debug.Log($"{getStamp()} found ground! {PineConeDestination}", this);
        }
        else
        {
            Debug.LogError($"{getStamp()} no destination for chesnut ??", this);
        }
    }
    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);
        Debug.Log("ontargetadded");

        BrainCritterTiny brainTiny = brain as BrainCritterTiny;
        if (brainTiny == null) return;

        Debug.Log("tiny" + brainTiny);

        _isTinyUnder = true;


    
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();

        BrainCritterTiny tiny = TinySelector.instance.getCurrentTiny();

        float distance = Mathf.Abs(originPosition.x - tiny.position.x);

    
        if(_isTinyUnder == true)
        {
            Debug.Log("istinyunder");
            UpdatePineCone();

        }

       


    }

    /// <summary>
    /// Returns the fraction of the way from vStart to vEnd at which vToCheck lies along that line.
    /// Example: start (0,10,0), end (0,0,0) and point (0,4,0) give AB (0,-10,0) and a dot product
    /// of 60 over 100, which is 0.6. Equal start and end make the divisor zero.
    /// </summary>
    float Vector3InverseLerp(Vector3 vStart, Vector3 vEnd, Vector3 vToCheck)
    {
        Vector3 AB = vEnd - vStart;
        return Vector3.Dot(vToCheck - vStart, AB) / Vector3.Dot(AB, AB);
    }

    void UpdatePineCone()
    {
        // Walking backwards lets RemoveAt drop finished entries without skipping the next one.
        for(int i = pinecones.Count - 1; i >= 0; i--)

        {
            PineConeInfo info = pinecones[i];

            GameObject pinecone = info.pinecone;
            GameObject shadow = info.shadow;
            Vector3 destination = info.destination;

            float moveSpeed = fallSpeed * Time.deltaTime;

            pinecone.transform.position = Vector3.MoveTowards(pinecone.transform.position,destination, moveSpeed);


            _alphaPercentage = Vector3InverseLerp((Vector3)originPosition,destination , pinecone.transform.position);



            shadow.GetComponent<SpriteRenderer>().color = new Color (0, 0, 0, _alphaPercentage);


            // MoveTowards never overshoots, so this exact equality is reached on the last step.
            if(pinecone.transform.position == destination)
            {
                shadow.SetActive(false);
                pinecone.GetComponent<OisterObjectFall>().enabled = false;
                pinecones.RemoveAt(i);
            }

        }
    }

    protected override bool CanActOn(BrainBase brain)
    {
        return true;
       
    }

    protected override void ActOn(BrainBase brain)
    {
        
    }

    class PineConeInfo
    {
        public GameObject pinecone;

        public GameObject shadow;

        public Vector3 destination;
        public PineConeInfo(GameObject pinecone, GameObject shadow, Vector3 destination)
        {
            this.pinecone = pinecone;
            this.shadow = shadow;
            this.destination = destination;
        }
    }


}
