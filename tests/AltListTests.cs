/*
 * Checks that an AltList hands out one read-only wrapper that also shows edits made after it was
 * taken.
 */
using DalteLix.Collections;
using Xunit;

namespace DalteLix.Tests
{
    public class AltListTests
    {
        [Fact]
        public void ReadOnlyWrapperSeesEveryEdit()
        {
            var list = new AltList<int> { 1, 2 };
            var wrapper = list.ReadOnlyWrapper;

            list.Add(3);
            list.Remove(1);
            list[0] = 7;

            Assert.Same(wrapper, list.ReadOnlyWrapper);
            // From [1, 2], adding 3 and removing 1 gives [2, 3], and setting index 0 to 7 gives
            // [7, 3].
            Assert.Equal(new[] { 7, 3 }, wrapper);
        }
    }
}
