// Stand-in for UnityEngine's Playables API as the animotions use it: a graph keeps its time; no clip is sampled.
namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode
    {
        DSPClock,
        GameTime,
        UnscaledGameTime,
        Manual
    }

    public struct PlayableGraph
    {
        private class Handle
        {
            public bool destroyed;
            public DirectorUpdateMode mode = DirectorUpdateMode.GameTime;
            public double time;
        }

        private Handle handle;

        public static PlayableGraph Create() => new PlayableGraph { handle = new Handle() };

        public bool IsValid() => handle != null && !handle.destroyed;
        public void Destroy() => handle.destroyed = true;
        public void SetTimeUpdateMode(DirectorUpdateMode value) => handle.mode = value;
        public void Evaluate(float deltaTime = 0f) => handle.time += deltaTime;
    }

    public struct Playable
    {
        internal PlayableGraph graph;
    }
}

namespace UnityEngine.Animations
{
    using UnityEngine.Playables;

    public struct AnimationClipPlayable
    {
        public AnimationClip clip { get; private set; }
        internal PlayableGraph graph;

        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
        {
            return new AnimationClipPlayable { graph = graph, clip = clip };
        }

        public static implicit operator Playable(AnimationClipPlayable playable) => new Playable { graph = playable.graph };
    }

    public struct AnimationPlayableOutput
    {
        public Animator target { get; private set; }
        public Playable source { get; private set; }

        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            return new AnimationPlayableOutput { target = target };
        }

        public void SetSourcePlayable(Playable value) => source = value;
    }
}
