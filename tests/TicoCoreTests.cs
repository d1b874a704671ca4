/*
 * Checks the condition combinators and the composites. The not flag inverts a condition. And needs
 * every child to hold and passes when it has none. Or needs any child to hold and fails when it
 * has none. Xor holds for one true child of two but not for two of three. A composite calls its
 * done callback once for each Execute.
 */
using System;
using DalteLix.Tico;
using Xunit;

namespace DalteLix.Tests
{
    public class TicoCoreTests : EngineTest
    {
        [Fact]
        public void ConditionsCombineAndACompositeReportsOnceItsChildrenAreDone()
        {
            Ticond yes = new TicondDebug { value = true };
            Ticond no = new TicondDebug { value = false };

            Assert.False(new TicondDebug { value = true, not = true }.IsSatisfied());
            // A TicondDebug with only not set is satisfied, so its value defaults to false.
            Assert.True(new TicondAnd { subTiconds = new[] { yes, new TicondDebug { not = true } } }.IsSatisfied());
            Assert.False(new TicondAnd { subTiconds = new[] { yes, no } }.IsSatisfied());
            Assert.True(new TicondAnd { subTiconds = new Ticond[0] }.IsSatisfied());
            Assert.True(new TicondOr { subTiconds = new[] { no, yes } }.IsSatisfied());
            Assert.False(new TicondOr { subTiconds = new Ticond[0] }.IsSatisfied());
            Assert.True(new TicondOr { subTiconds = new[] { no, no }, not = true }.IsSatisfied());
            Assert.True(new TicondXor { subTiconds = new[] { no, yes } }.IsSatisfied());
            // Two true children out of three fail Xor.
            Assert.False(new TicondXor { subTiconds = new[] { yes, no, yes } }.IsSatisfied());

            // A null list passes; a null entry fails the list, and throws inside an operator.
            Assert.True(TicoUtility.ConditionsAreSatisfied(null));
            Assert.True(TicoUtility.ConditionsAreSatisfied(new[] { yes, yes }));
            Assert.False(TicoUtility.ConditionsAreSatisfied(new[] { yes, null }));
            Assert.Throws<NullReferenceException>(() => new TicondAnd { subTiconds = new[] { yes, null } }.IsSatisfied());

            // With nobody in the team the cinematic's end has one child left: the wheel back on.
            var stop = new TicoutStopCinematic();
            int done = 0;
            // Each Execute reports done once, which is checked by calling it twice.
            stop.Execute(() => done++);
            Assert.Equal(1, done);
            stop.Execute(() => done++);
            Assert.Equal(2, done);
        }

        /// <summary>
        /// Builds no children, so Execute has nothing to wait on.
        /// </summary>
        class EmptyComposite : TicoutComposite
        {
            protected override void CreateTicouts(System.Collections.Generic.List<Ticout> container)
            {
            }
        }

        /// <summary>
        /// A composite with no children reports done at once.
        /// </summary>
        [Fact]
        public void CompositeWithoutChildrenReportsDone()
        {
            int done = 0;
            new EmptyComposite().Execute(() => done++);
            Assert.Equal(1, done);
        }
    }
}
