/*
 * Tests a bubble phyla through one display cycle: prefabs are registered under resource paths,
 * then a bubble is displayed at a speaker, follows it and is hidden, and its container is recycled
 * for the next phyla. Only container prefabs carry Displayable, so finding a Displayable finds the
 * container that is shown.
 */
using DalteLix.Displayable;
using DalteLix.Phyla;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class PhylaTests : EngineTest
    {
        static GameObject Prefab(string path, bool displayable = false)
        {
            // Names the prefab after the last path segment, e.g. "phylas/bubbles/talk" gives
            // "talk", so instances are named "talk(Clone)".
            var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            if (displayable)
                prefab.AddComponent<Displayable.Displayable>();
            Resources.Register(path, prefab);
            return prefab;
        }

        [Fact]
        public void BubbleIsBuiltShownHiddenAndRecycled()
        {
            Prefab("phylas/containers/non-persistent", true);
            Prefab("phylas/containers/persistent", true);
            Prefab("phylas/bubbles/talk");
            Prefab("phylas/icons/heart");
            var speaker = new GameObject("speaker").transform;
            speaker.position = new Vector3(4, 2, 0);
            var phyla = new PhylaBubble { bubble = "talk", content = "heart" };

            Assert.True(phyla.sanityCheck());
            // Expected: the non-persistent container sits at the speaker's position with the
            // bubble as its first child and the content as its second.
            phyla.DisplayAt(speaker);
            var shown = UnityEngine.Object.FindAnyObjectByType<Displayable.Displayable>();
            Assert.True(phyla.IsVisible);
            Assert.Equal("non-persistent(Clone)", shown.name);
            Assert.Equal(new Vector3(4, 2, 0), shown.transform.position);
            Assert.Equal(new[] { "talk(Clone)", "heart(Clone)" }, new[] { shown.transform.GetChild(0).name, shown.transform.GetChild(1).name });

            speaker.position = new Vector3(6, 2, 0);
            // After the speaker moves to x 6, the container must have followed within 60 frames;
            // the check allows two decimal places.
            Engine.Frames(60);
            Assert.Equal(6f, shown.transform.position.x, 2);

            phyla.Hide();
            Engine.Frame();
            Assert.False(phyla.IsVisible);
            Assert.False(shown.gameObject.activeSelf);
            // One frame after Hide, the container is inactive and emptied of its children.
            Assert.Equal(0, shown.transform.childCount);

            // The recycled container is reused by the next phyla.
            var other = phyla.Clone();
            other.DisplayAt(speaker);
            Assert.True(shown.gameObject.activeSelf);
            Assert.Equal(2, shown.transform.childCount);

            // RecycleAll must also deactivate the container that the clone is showing.
            Phyla.Phyla.RecycleAll();
            Assert.False(shown.gameObject.activeSelf);
        }
    }
}
