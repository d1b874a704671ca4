/*
 * Turns a dynamo flag on for five seconds. A west pad button event with status false calls
 * launchDynamo, which resets the timer, so launching again restarts the five seconds. updateKappa
 * adds frame time while the dynamo is on and switches it off once the timer reaches five seconds.
 */
using DalteLix.PubSub;
using UnityEngine;
using UnityEngine.Serialization;

public class KappaToUseDynamo : KappaBase, ISelectableButton
{
    bool isDynamoTurnedOn = false;
    float timer;

    public bool onButton(InputButtons type, bool status)
    {
        // Returning true marks the button as handled; any other button or status passes it on.
        if (type == InputButtons.PAD_WEST && status==false)
        {
            Debug.Log("WEST:dynamo");
            launchDynamo();
            return true;
        }
        return false;
        
    }
    public bool getIsDynamoTurnedOn()
    { 
        return isDynamoTurnedOn; 
    }


    public void launchDynamo()
    {
        timer = 0;
        isDynamoTurnedOn = true;
    }
    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        isDynamoTurnedOn = false;
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);
        if (isDynamoTurnedOn)
        {
            // The timer grows by Time.deltaTime, not by the dt argument.
            timer += Time.deltaTime;
            Debug.Log("timer : " + timer.ToString()) ;
            // Example: at a steady 60 frames per second this is reached after about 300 frames.
            if (timer >= 5f)
            {
                isDynamoTurnedOn = false;
                timer = 0;
            }
        }

    }


}
