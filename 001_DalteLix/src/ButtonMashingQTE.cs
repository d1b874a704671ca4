/*
 * A quick-time event whose progress rises by one step per press of its button and, if progressLoss
 * is set, drains over time.
 */
using UnityEngine;

public class ButtonMashingQTE : ButtonQTE
{
    [SerializeField]
    [Min(0)]
    private float timesToHit = 10;

    [SerializeField] 
    private bool progressLoss = true;

    [SerializeField]
    [VisibleWhenBool("progressLoss", true)]
    [Min(0)]
    private float lossRate = 0.2f;
    
    protected override bool OnButton(InputButtons type, bool status)
    {
        if (!status)
            return false;

        if (type == button)
        {
            // With timesToHit 10, each press adds 0.1, so ten presses reach 1.
            progress += 1/timesToHit;
        }

        return true;
    }

    protected override void optiUpdate()
    {
        // The drain skips a full bar, so reaching 1 is not undone before the base update reports
        // success.
        if (progressLoss && progress != 1)
        {
            progress -= lossRate * Time.deltaTime;
        }
        base.optiUpdate();
    }
}
