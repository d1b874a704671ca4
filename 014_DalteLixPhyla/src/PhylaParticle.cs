/*
 * An item whose visual is a non-persistent container holding one particle object named by its
 * field, with the lerp speed set to 0 instead of 13.
 */
using System;
using UnityEngine;

namespace DalteLix.Phyla
{
    [System.Serializable]
    public class PhylaParticle : Phyla
    {
        [EmotionalParticle]public string particle;

        protected override DalteLix.Displayable.Displayable BuildVisual(PhylaBuilder builder) {
            return builder.Init()
            .SetLerpSpeed(0)
            .AddParticle(particle)
            .Get();
        }
    }

}
