/*
 * Plays an AnimationClip on an Animator by stepping a manually timed PlayableGraph, which is built
 * on first use and destroyed in Dispose; each progress value advances the graph by its share of
 * the clip length.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Animations;

namespace DalteLix.Animotion
{
    [Serializable]
    public class AnimationClipAnimotion : Animotion
    {
        public Animator target;
        public AnimationClip clip;

        private PlayableGraph playableGraph;
        private float previousProgress;

        protected override bool IsProperlyConfigured() => this.target != null && this.clip != null;

        protected override void DoAnimation(float progress)
        {
            if (this.playableGraph.IsValid() == false)
                this.InitPlayableGraph();

            // Evaluate takes a time delta, so only the change since the last call is used: with a
            // 2 s clip, moving progress from 0.25 to 0.5 advances 0.5 s.
            float offset = progress - this.previousProgress;

            this.playableGraph.Evaluate(offset * this.clip.length);
            this.previousProgress = progress;
        }

        private void InitPlayableGraph()
        {
            this.playableGraph = PlayableGraph.Create();
            // Manual mode keeps the graph from advancing on its own between Evaluate calls.
            this.playableGraph.SetTimeUpdateMode(DirectorUpdateMode.Manual);

            AnimationPlayableOutput output = AnimationPlayableOutput.Create(this.playableGraph, "Animation", this.target);
            AnimationClipPlayable clipPlayable = AnimationClipPlayable.Create(this.playableGraph, this.clip);

            output.SetSourcePlayable(clipPlayable);
        }

        public override void Dispose()
        {
            base.Dispose();

            if (this.playableGraph.IsValid())
                this.playableGraph.Destroy();
        }
    }
}
