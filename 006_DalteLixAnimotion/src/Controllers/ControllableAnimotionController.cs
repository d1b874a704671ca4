/*
 * Copies the inspector percent slider into progress when not in play mode; in play mode this class
 * never changes progress itself.
 */
using System;
using DalteLix.Chronos;
using UnityEngine;

namespace DalteLix.Animotion.Controllers
{
    public class ControllableAnimotionController : AnimotionController
    {
        [SerializeField, Range(0, 1)] private float percent;

        private void Update()
        {
            if (Application.isPlaying == false)
                this.progress = this.percent;
        }
    }
}
