/*
 * Tags a field with the "particles" folder name through PhylaAttribute.
 */
namespace DalteLix.Phyla
{
    public class EmotionalParticleAttribute : PhylaAttribute
    {
        public EmotionalParticleAttribute() : base("particles")
        {
            
        }

    }
}
