using System.Collections.Generic;
using System.Collections.ObjectModel;
using fwp.industries;
using fwp.industries.facebook;

// formerly known as Schemes
public class TinyFacebook
{
    //  SUB STATIC one-solid-instance
    public static void sub<T>(T instance)
        where T: class, iTiniesFacebook
    {
        // All calls go through the shared IndusReferenceMgr instance, so the registry is global.
        Facebook fb = IndusReferenceMgr.Instance;
        fb.Register(instance);
    }

    //  SUB STATIC 
    public static void sub(iTiniesFacebook instance)
    {
        Facebook fb = IndusReferenceMgr.Instance;
        fb.Register(instance);
    }

    // UNSUB
    public static void unsub(iTiniesFacebook instance)
    {
        Facebook fb = IndusReferenceMgr.Instance;
        // The instance is removed from every group, not only from the group of its declared type.
        fb.RemoveFromAllGroups(instance);
    }

    /// @warning do not attempt to cache.
    // to avoid memory leaks and its a technical hardship
    public static List<T> getList<T>()
        where T: class, iTiniesFacebook
    {
        Facebook fb = IndusReferenceMgr.Instance;
        // This returns a fresh copy on each call; callers may change it without touching the
        // registry.
        return fb.GetGroupCopy<T>();
    }


    public static ReadOnlyCollection<T> getGroup<T>()
        where T: class, iTiniesFacebook
    {
        Facebook fb = IndusReferenceMgr.Instance;
        // This is a read-only view of the live group, so its contents change as objects register
        // and unregister.
        return fb.GetGroup<T>();
    }
    public static IReadOnlyList<object> getGroupByType(System.Type type)
    {
        Facebook fb = IndusReferenceMgr.Instance;
        return fb.GetGroup(type);
    }
}
