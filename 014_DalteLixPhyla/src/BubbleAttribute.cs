/*
 * Tags a field with the "bubbles" folder name through PhylaAttribute.
 */
using UnityEngine;

namespace DalteLix.Phyla
{
    public class BubbleAttribute : PhylaAttribute
    {
        public BubbleAttribute() : base("bubbles")
        {
            
        }
    }
}
