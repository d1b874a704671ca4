/*
 * A swinging platform that rotates toward a left or right pose when a brain attaches to the
 * matching attachment and its circus group is large enough. Attach events record the target
 * rotation and the group size. oisterUpdate then slerps toward that rotation each frame until it
 * is reached.
 */
using UnityEngine;

public class OisterSwingObject : OisterBase
{
    public Transform swingPlatform;
    public int NbrTinyToSwing;

    public Quaternion leftRotation;
    public Quaternion rightRotation;
    private bool _isHook;
    private int _circusCount;
    public float speed;
    private Quaternion _rotation;

    public OisterSubAttachement attachLeft;
    public OisterSubAttachement attachRight;



    protected override void setupInternal()
    {
        base.setupInternal();

        attachLeft.onAttached += onAttachEvent;
        attachRight.onAttached += onAttachEvent;


    }

    private void onAttachEvent(OisterSubAttachement target,bool attach, BrainBase brain)
    {
        // Detach events are ignored, so a started swing still finishes.
        if (!attach) return;

        // Group size comes from the attaching brain's KappaCircusProxy and is compared with
        // NbrTinyToSwing each frame.
        _circusCount = brain.GetConcreteCapacityOfType<KappaCircusProxy>().Count();
        if (target == attachLeft)
        {
            _rotation = leftRotation;
            _isHook = true;

        }
        if(target== attachRight)
        {
            _rotation = rightRotation;
            _isHook = true;
        }
            
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();

        if (_isHook && _circusCount >= NbrTinyToSwing)
        {
            
            swingPlatform.rotation =
                Quaternion.Slerp(swingPlatform.rotation, _rotation, Time.deltaTime * speed);
            // Unity's quaternion equality is approximate, so the swing ends once the rotation is
            // close enough.
            if(swingPlatform.rotation == _rotation)
                _isHook = false;
        }

    }
    
    
}
