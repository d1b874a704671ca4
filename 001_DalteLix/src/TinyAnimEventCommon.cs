/*
 * Animation event hook that plays a named local sound through the inherited emitter bridge, if one
 * was found.
 */
using UnityEngine;

public class TinyAnimEventCommon : TinyAnimationEvent
{
    public void OnSFXTiny(string emitter) {
        kEmitter?.playLocalSfx(emitter);
    }
}
