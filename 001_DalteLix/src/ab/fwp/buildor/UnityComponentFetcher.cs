/*
 * Declares a static class with no members in the ab.fwp.buildor namespace.
 */
namespace ab.fwp.buildor
{
    public static class UnityComponentFetcher
    {
    }
}
