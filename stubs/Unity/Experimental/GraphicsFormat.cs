// Stand-in for UnityEngine.Experimental.Rendering's GraphicsFormat: the texture formats the game names.
namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat
    {
        None = 0,
        R32G32B32A32_SFloat = 52,
        D32_SFloat_S8_UInt = 94
    }
}
