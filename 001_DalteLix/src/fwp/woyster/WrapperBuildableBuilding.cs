/*
 * Wraps a building placeable and adds two side connectors to the bounds handling inherited from
 * WrapperBuildableBounds. Both getConnectors and UpdateConnectors place the connectors just
 * outside the collider's horizontal bounds, widened by platformMargins, at the buildable's current
 * height. disposeOfOrnaments removes ornament entries from the generated objects after
 * dematerializing them.
 */
using System;
using fwp.buzz;
using ab.fwp.debugor;
using fwp.localizator;
using UnityEngine;
using UnityEngine.UI;

namespace fwp.woyster
{
    /**
     * responsibility to carry oysterBuildable until it is confirmed placed.
     *
     * processes were spread accross gfx and other containers
     */
    public class WrapperBuildableBuilding : WrapperBuildableBounds
    {
        /// <summary>
        /// World-unit gap added beyond each side of the collider bounds for the connectors.
        /// </summary>
        float platformMargins = 3f;

        bool usePlatformLadderGeneration;

        //PUBLIC ACCESSORS
        public OisterBuilding Building => buildable as OisterBuilding;

        //METHODS
        public override void initBounds(OisterBuildable buildable)
        {
            base.initBounds(buildable);
            // Runs after the base setup, so the bounds and buildable are set before the default
            // connectors.
            SetupDefaultConnectors();
        }

        public void disposeOfOrnaments()
        {
            // The index only advances when nothing was removed, because RemoveAt shifts later
            // items down. For [A, O, O, B], both O entries are removed in turn.
            int i = 0;
            while (i < generatedObjects.Count)
            {
                if (generatedObjects[i] is OisterOrnament)
                {
                    generatedObjects[i].dematerialize();
                    generatedObjects.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        protected override bool CustomPostPlacement()
        {
            return base.CustomPostPlacement();
        }

        public override Vector2[] getConnectors()
        {
            // With bounds x from 10 to 20, the connectors sit at x 7 and 23, at the buildable's y.
            // The shared array is written in place and returned, and it needs at least two
            // entries.
            worldConnectors[0].x =
                this.uCollider.bounds.min.x - platformMargins;
            worldConnectors[1].x =
                this.uCollider.bounds.max.x + platformMargins;
            worldConnectors[0].y = worldConnectors[1].y = buildable.transform.position.y;
            return worldConnectors;
        }

        protected override  void UpdateConnectors()
        {
            // The base update runs first, and both connectors are then overwritten with the same
            // layout as getConnectors.
            base.UpdateConnectors();
            worldConnectors[0].x =
                this.uCollider.bounds.min.x - platformMargins;
            worldConnectors[1].x =
                this.uCollider.bounds.max.x + platformMargins;
            worldConnectors[0].y = worldConnectors[1].y = buildable.transform.position.y;
        }
    }
}
