/*
 * Stores factories for geometric predicates and triangle pools, not instances. The defaults are
 * RobustPredicates.Default and a new TrianglePool created on each call to the pool factory.
 */
using System;

namespace TriangleNet
{
    public class Configuration
    {
        public Configuration() : this(() => RobustPredicates.Default, () => new TrianglePool())
        {
        }

        public Configuration(Func<IPredicates> predicates) : this(predicates, () => new TrianglePool())
        {
        }

        /// <summary>
        /// The factories are stored as given; each invocation of TrianglePool yields a fresh pool.
        /// </summary>
        public Configuration(Func<IPredicates> predicates, Func<TrianglePool> trianglePool)
        {
            this.Predicates = predicates;
            this.TrianglePool = trianglePool;
        }

        public Func<IPredicates> Predicates { get; set; }

        public Func<TrianglePool> TrianglePool { get; set; }
    }
}
