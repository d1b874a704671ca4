/*
 * Holds a flag that callers set and clear, plus a list of followers, and answers whether any
 * follower is of a given subtype. The flag and the list are independent; adding the same follower
 * twice stores it twice, and one Remove drops only one copy.
 */
using System.Collections.Generic;

public class KappaToBeFollowByFly : KappaAction {
    List<OisterBase> followers = new List<OisterBase>();
    bool isFollowByFly;

    public void Followed() {
        isFollowByFly = true;
    }

    public void UnFollowed() {
        isFollowByFly = false;
    }

    public bool IsFollowByFly() => isFollowByFly;

    public bool isFollowedBy<T>() where T: OisterBase {
         foreach (var follower in followers) {
            if (follower as T != null) {
                return true;
            }
         }
         return false;
    }

    public void subToFollowers(OisterBase oister) {
        followers.Add(oister);
    }

    public void unsubFollower(OisterBase oister) {
        followers.Remove(oister);
    }
}
