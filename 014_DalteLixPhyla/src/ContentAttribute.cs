/*
 * Tags a field with the "icons" folder name through PhylaAttribute.
 */
using UnityEngine;

namespace DalteLix.Phyla
{
    public class ContentAttribute : PhylaAttribute
    {
        public ContentAttribute() : base("icons")
        {
            
        }
    }
}
