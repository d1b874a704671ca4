/*
 * A QTE module that, on launch, resets and plays a clip animation. With syncDurationWithMaxTime
 * set, it first sets the animation duration to the QTE's maxTime.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Anify;
using DalteLix.Animotion;
using UnityEngine;

[System.Serializable]
public class OnLaunchAnimotionQTEModule : QTEModule
{
    public ClipAnimotionController anim;
    public bool syncDurationWithMaxTime;
    
    public override void OnLaunch(QTE qte)
    {
        base.OnLaunch(qte);
        if (syncDurationWithMaxTime)
            anim.duration = qte.maxTime;
        ((AnimotionController)anim).Reset();
        anim.Play();
    }
}
