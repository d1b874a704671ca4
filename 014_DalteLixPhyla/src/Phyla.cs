/*
 * Base for items whose visual is assembled by one builder shared by all instances, shown at a
 * transform and hidden asynchronously. A static generation counter, bumped by RecycleAll right
 * after it clears the builder's pools, marks older visuals as stale. Stale visuals are rebuilt on
 * the next display and are not handed back for recycling. Hide starts an async hide that recycles
 * the visual only if the item stayed hidden and kept the same visual.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace DalteLix.Phyla
{
    using Debug = UnityEngine.Debug;

    [System.Serializable]
    public abstract class Phyla: ICloneable
    {
        static readonly PhylaBuilder builder = new PhylaBuilder();

        /// <summary>
        /// Incremented by every RecycleAll and compared with visualGeneration to spot visuals built
        /// before their pools were cleared.
        /// </summary>
        static int generation;

        int visualGeneration;

        public bool IsVisible => visible;

        bool visible = false;

        DalteLix.Displayable.Displayable visual;

        public static void RecycleAll()
        {
            builder.Clear();
            generation++;
        }       

        public virtual bool sanityCheck() {
            return true;
        }

        protected abstract DalteLix.Displayable.Displayable BuildVisual(PhylaBuilder builder);
    

        public void DisplayAt(Transform target) {
           if (!visible) {
               visible = true;
           }

           // The visual is built once and reused by later calls until a hide completes or RecycleAll runs.
           if (visual == null || visualGeneration != generation) {
                visual = BuildVisual(builder);
                visualGeneration = generation;
           }

           if (visual == null) {
                Debug.LogError("visual is null ? trying to display at "+target.name);
                return;
           }

           visual.DisplayAt(target);
        }

        public void Hide() {
            if (!visible) {
                return;
            }
            visible = false;
            // A stale visual is dropped here, so HideAsync finds null and recycles nothing.
            if (visualGeneration != generation) {
                visual = null;
            }
            HideAsync();
        }

        async UniTaskVoid HideAsync() {
            var shown = visual;
            if (shown != null) {
                await shown.HideAsync();
                // A DisplayAt during the await sets visible again or swaps the visual; the newer
                // state then wins and nothing is recycled or cleared.
                if (visible || visual != shown) {
                    return;
                }
                // Skips recycling when RecycleAll ran during the await, since the pools were
                // already cleared.
                if (visualGeneration == generation) {
                    Recycle(shown);
                }
            }
            visual = null;
        }

        private void Recycle(DalteLix.Displayable.Displayable visual) {
            builder.Disassemble(visual);
        }

        #region ICloneable
        public Phyla Clone() => (Phyla)((ICloneable)this).Clone();

        object ICloneable.Clone()  {
            var p = (Phyla)MemberwiseClone();
            // The clone starts hidden with no visual, so it never shows or recycles the original's
            // pooled visual.
            p.visible = false;
            p.visual = null;
            return p;            
        }
        #endregion
    }

}
