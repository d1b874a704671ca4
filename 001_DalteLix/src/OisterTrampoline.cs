/*
 * Bounces brains that land on the trampoline with enough others stacked on them. On entry, each
 * brain's vertical velocity is recorded together with a lock, and the lock lifts only if the stack
 * is tall enough at that moment. Each update turns the recorded velocity of every grounded brain
 * into a fallen height and then a bounce height. An unlocked brain with a nonzero bounce gets one
 * upward impulse and then relocks until it re-enters.
 */
using System.Collections.Generic;
using DalteLix.Chronos;
using UnityEngine;

public class OisterTrampoline : OisterActor<BrainBase>
{
    public class TrampoData
    {
        public bool BounceLock;
        public float velocityDetection;
    }

    public float limitHeightJumpFrom;
    public float maxBounceHeight;
    public int nbrTiniesToBounce;
    public bool useProportionalBounceHeight;
    float heightFallen;
    /// <summary>
    /// Shared by all brains; it is recomputed for each brain right before that brain is checked in
    /// oisterUpdate.
    /// </summary>
    float bounceHeight;


    List<BrainBase> brainsList = new List<BrainBase>();

    Dictionary<BrainBase, TrampoData> trampoDico = new Dictionary<BrainBase, TrampoData>();




    void triggerBounce(BrainBase brain)
    {
        KappaRigidbody2DProxy rigidProxy = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        // Vertical velocity is zeroed before the impulse, so the bounce does not depend on the
        // speed at landing.
        rigidProxy.ResetVerticalVelocityDirectAffectationPrevention();
        rigidProxy.SetVerticalVelocity(0);
        // bounceHeight is applied directly as the vertical impulse value.
        rigidProxy.AddImpulse(new Vector2(0, bounceHeight));


        // TrampoData is a class, so this changes the stored entry without modifying the dictionary
        // during oisterUpdate's loop.
        trampoDico[brain].BounceLock = true;


    }

    void computeHeightBounce(BrainBase brain)
    {
        KappaRigidbody2DProxy rigidProxy = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        float velocity = rigidProxy.GetVelocity().y;
        float gravity = Physics.gravity.y * rigidProxy.GetDefaultGravityScale();

        Debug.Log("Speed : " + velocity.ToString());


        if (velocity != 0)
        {

            // The fall height is v squared over twice gravity. Example: v -10 and gravity -9.81
            // give 100 / 19.62, about 5.1. A zero velocity leaves heightFallen at its value from
            // the previous call.
            heightFallen = Mathf.Abs(Mathf.Pow(velocity, 2) / (2 * gravity));

            Debug.Log("height fallen: " + heightFallen.ToString());
        }


        if (useProportionalBounceHeight == true)
        {

            // Example: maxBounceHeight 6, limitHeightJumpFrom 10 and a fallen height of 5.1 give
            // about 3.06; falls beyond the limit are capped at 6.
            bounceHeight = maxBounceHeight * heightFallen / limitHeightJumpFrom;


            if (bounceHeight > maxBounceHeight)
            {
                bounceHeight = maxBounceHeight;
            }
        }
        else
        {
            if (heightFallen > limitHeightJumpFrom)
            {
                bounceHeight = maxBounceHeight;
            }
            else
            {
                bounceHeight = 0;
            }
        }



    }

    void computeHeightBounceBis(BrainBase brain, float vel)
    {
        KappaRigidbody2DProxy rigidProxy = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        float velocity = vel;
        float gravity = Physics.gravity.y * rigidProxy.GetDefaultGravityScale();

        // Unlike computeHeightBounce, a zero velocity here gives a zero height and therefore a
        // zero bounce in either mode.
        heightFallen = 0;
        if (velocity != 0)
        {

            heightFallen = Mathf.Abs(Mathf.Pow(velocity, 2) / (2 * gravity));

            Debug.Log("height fallen: " + heightFallen.ToString());
        }

        if (useProportionalBounceHeight == true)
        {

            bounceHeight = maxBounceHeight * heightFallen / limitHeightJumpFrom;


            if (bounceHeight > maxBounceHeight)
            {
                bounceHeight = maxBounceHeight;
            }

            Debug.Log("bounce height cal : " + bounceHeight.ToString());
        }
        else
        {
            if (heightFallen > limitHeightJumpFrom)
            {
                bounceHeight = maxBounceHeight;
            }
            else
            {
                bounceHeight = 0;
            }
        }
    }



    bool metConditionsToBounce(BrainBase brain)
    {
        // Example: nbrTiniesToBounce 3 needs two entities stacked above this brain.
        if (brain.GetConcreteCapacityOfType<KappaToStack>().AboveEntitiesCount() >= nbrTiniesToBounce - 1)
        {
            trampoDico[brain].BounceLock = false;
            return true;
        }

        else
        {
            return false;
        }

    }
    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);

        KappaRigidbody2DProxy rigidProxy = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();


        float velocity = rigidProxy.GetVelocity().y;

        Debug.Log("brain : " + brain);
        // Dictionary.Add throws if the same brain is added twice without being removed in between.
        // The velocity captured here is the landing speed used for every later bounce computation.
        trampoDico.Add(brain, new TrampoData { BounceLock = true, velocityDetection = velocity });


        Debug.Log("Brain: " + brain.name, brain);
        // The stack is checked only at entry, so stacking up afterward does not unlock the bounce.
        metConditionsToBounce(brain);


    }






    protected override void OnTargetRemoved(BrainBase brain)
    {
        base.OnTargetRemoved(brain);


        trampoDico.Remove(brain);


    }




    protected override void oisterUpdate()
    {
        base.oisterUpdate();

        foreach (KeyValuePair<BrainBase, TrampoData> entry in trampoDico)
        {

            BrainBase brain = entry.Key;

            KappaRigidbody2DProxy rigidProxy = brain.GetCapacityOfType<KappaRigidbody2DProxy>();
            TrampoData data = entry.Value;

            Debug.Log("velocity : " + rigidProxy.GetVelocity().y.ToString());

            if (brain.GetCapacityOfType<KappaCollisionInfo>().IsGrounded())
            {
                computeHeightBounceBis(entry.Key, data.velocityDetection);


                if (bounceHeight != 0)
                {

                    Debug.Log("bounceHeight!=0");

                    if (data.BounceLock == false)
                    {
                        Debug.Log("bounce lock before ? " + data.BounceLock.ToString());
                        triggerBounce(entry.Key);
                    }

                }
            }


        }

    }

    protected override void ActOn(BrainBase brain)
    {

    }

    protected override bool CanActOn(BrainBase brain)
    {
        return true;
    }
}
