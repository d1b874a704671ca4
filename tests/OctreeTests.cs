/*
 * Checks that the octree manager switches off the components of candidates that lie outside a
 * viewer's reach and switches them on again when the viewer moves closer. The scene holds a viewer
 * at the origin, props at x = 3 and x = 8 that each have a sprite skin and resolver child, and an
 * animator tagged NPC at (10, 4). After opting in and subscribing the viewer, two frames let the
 * manager gather candidates and apply visibility. Moving the viewer then flips which candidates
 * are on, and quitting the region stops the runner.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.U2D.Animation;
using Xunit;

namespace DalteLix.Tests
{
    public class OctreeTests : EngineTest
    {
        /// <summary>
        /// The viewer reports a fixed size of 5; with props at 3 and 8, the near one is expected on
        /// and the far one off.
        /// </summary>
        public class Viewer : MonoBehaviour, iOctreeViewer
        {
            public BoundingBox getBbox() => GetComponent<BoundingBox>();
            public float getSize() => 5f;
        }

        public class Prop : MonoBehaviour, iOctreeCandidate
        {
            public BoundingBox getBbox() => GetComponent<BoundingBox>();
        }

        /// <summary>
        /// The sprite skin and resolver sit on a child object, so the assertions look them up with
        /// GetComponentInChildren.
        /// </summary>
        static Prop Candidate(Vector3 position)
        {
            var prop = new GameObject("prop").AddComponent<Prop>();
            prop.gameObject.AddComponent<BoundingBoxBounds>();
            prop.transform.position = position;
            var skin = new GameObject("skin");
            skin.transform.SetParent(prop.transform, false);
            skin.AddComponent<SpriteSkin>();
            skin.AddComponent<SpriteResolver>();
            return prop;
        }

        [Fact]
        public void CandidatesSwitchOffBeyondTheViewersReach()
        {
            var viewer = new GameObject("viewer").AddComponent<Viewer>();
            viewer.gameObject.AddComponent<BoundingBoxBounds>();
            var near = Candidate(new Vector3(3, 0, 0));
            var far = Candidate(new Vector3(8, 0, 0));
            var npc = new GameObject("npc").AddComponent<Animator>();
            npc.tag = "NPC";
            npc.transform.position = new Vector3(10, 4, 0);

            OctreeManager.optIn();
            OctreeManager.instance.subViewer(viewer);
            Engine.Frames(2);

            // Three candidates: both props and the NPC animator, which is picked up through its
            // tag even though nothing subscribes it.
            Assert.Equal(3, OctreeManager.instance.cands.Length);
            Assert.True(near.GetComponentInChildren<SpriteSkin>().enabled);
            Assert.False(far.GetComponentInChildren<SpriteSkin>().enabled);
            Assert.False(far.GetComponentInChildren<SpriteResolver>().enabled);
            Assert.False(npc.enabled);
            Assert.Equal(2, OctreeManager.instance.countActiveComponents());

            // At (8, 3) the viewer is close to the far prop and the NPC, and the near prop is now
            // out of reach.
            viewer.transform.position = new Vector3(8, 3, 0);
            Engine.Frame();
            Assert.False(near.GetComponentInChildren<SpriteSkin>().enabled);
            Assert.True(far.GetComponentInChildren<SpriteSkin>().enabled);
            Assert.True(npc.enabled);

            // Quitting the region disables the runner and leaves no component counted as active.
            OctreeManager.instance.regionQuit();
            Assert.False(OctreeManagerRunner.instance.enabled);
            Assert.Equal(0, OctreeManager.instance.countActiveComponents());
        }
    }
}
