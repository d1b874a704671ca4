/*
 * Checks the ornament factory. An ornament is extracted from a registered prefab, listed in
 * TinyFacebook groups, dematerialized back into the pool, and extracted again as the same object;
 * a name with no prefab gives null. Resources.Register makes the prefab loadable from the path the
 * factory reads.
 */
using fwp.industries;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class IndustriesTests : EngineTest
    {
        [Fact]
        public void RecycledOrnamentIsExtractedAgain()
        {
            var signature = ScriptableObject.CreateInstance<SignatureOrnament>();
            SetField(signature, "identity", new TinyIdentity { sub = "garland" });
            var prefab = new GameObject("garland-03");
            // The prefab stays inactive, so it is not among the active ornaments counted at the
            // end.
            prefab.SetActive(false);
            prefab.AddComponent<OisterOrnament>().signature = signature;
            Resources.Register("ornaments/garland-03", prefab);

            // Index 3 on sub "garland" is expected to load the prefab registered as
            // ornaments/garland-03.
            var ornament = (OisterOrnament)signature.extractSpecific(3);
            Engine.Frames(5);

            Assert.Equal("garland-03(Clone)", ornament.name);
            Assert.True(ornament.isMaterialized());
            Assert.Contains(ornament, TinyFacebook.getGroup<OisterOrnament>());
            Assert.Contains(ornament, TinyFacebook.getGroupByType(typeof(iMiomeObject)));
            Assert.Same(ornament, FactoryOrnament.get().browse("garland-03", false));

            // Dematerializing deactivates the object and removes it from both groups, the one
            // keyed by class and the one keyed by interface.
            ornament.dematerialize();
            Assert.False(ornament.gameObject.activeSelf);
            Assert.Empty(TinyFacebook.getGroup<OisterOrnament>());
            Assert.Empty(TinyFacebook.getGroupByType(typeof(iMiomeObject)));

            // The second extraction hands back the pooled object rather than making a new clone.
            Assert.Same(ornament, signature.extractSpecific(3));
            Assert.True(ornament.isMaterialized());
            Assert.Contains(ornament, TinyFacebook.getGroup<OisterOrnament>());
            Assert.Single(Object.FindObjectsByType<OisterOrnament>(FindObjectsSortMode.None));
        }

        [Fact]
        public void MissingPrefabGivesNull()
        {
            string logged = null;
            Application.logMessageReceived += (condition, stack, type) => logged = condition;

            Assert.Null(FactoryOrnament.get().extract("nowhere-00"));
            // The logged message names the full ornaments/ path that failed to load.
            Assert.Contains("ornaments/nowhere-00", logged);
            Assert.Null(FactoryOrnament.get().browse("nowhere-00", false));
        }
    }
}
