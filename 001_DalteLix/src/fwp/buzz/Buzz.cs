using System;
using System.Collections.Generic;

namespace fwp.buzz
{
    /// <summary>
    /// Registry of the bees at work. Every bee locks; a bee subscribed with hard also asks for the
    /// heavy lock (loading screen).
    /// </summary>
    public class Buzz
    {
        public static Buzz instance { get; private set; }

        public Action<Buzz> onLockersCountChanged;

        readonly List<iBee> bees = new List<iBee>();
        readonly List<iBee> hards = new List<iBee>();

        public Buzz()
        {
            instance = this;
        }

        /// <summary>
        /// Subscribing again only updates the hard flag.
        /// </summary>
        public void sub(iBee bee, bool hard = false)
        {
            bool changed = false;
            if (!bees.Contains(bee))
            {
                bees.Add(bee);
                changed = true;
            }
            if (hard != hards.Contains(bee))
            {
                if (hard) hards.Add(bee);
                else hards.Remove(bee);
                changed = true;
            }
            if (changed) onLockersCountChanged?.Invoke(this);
        }

        public void unsub(iBee bee)
        {
            hards.Remove(bee);
            if (bees.Remove(bee)) onLockersCountChanged?.Invoke(this);
        }

        public bool isLocking()
        {
            return bees.Count > 0;
        }

        public bool isLockingHard()
        {
            return hards.Count > 0;
        }
    }
}
