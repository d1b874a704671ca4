/*
 * A Collection<T> that lazily builds one cached read-only view of itself; changes to the list show
 * through that view.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace DalteLix.Collections
{
    /// <summary>
    /// Alternative to List that exposes a readonly wrapper
    /// </summary>
    public class AltList<T> : Collection<T>
    {
        ReadOnlyCollection<T> m_ReadOnlyWrapper;
        public ReadOnlyCollection<T> ReadOnlyWrapper
        {
            get
            {
                if (m_ReadOnlyWrapper == null)
                {
                    // Built on first read, then reused by every later caller.
                    m_ReadOnlyWrapper = new ReadOnlyCollection<T>(this);
                }
                return m_ReadOnlyWrapper;
            }
        }

        public AltList(): base() { }
        /// <summary>
        /// The given list is wrapped, not copied, so edits to it appear here too.
        /// </summary>
        public AltList(IList<T> collection): base(collection) { }
    }

}
