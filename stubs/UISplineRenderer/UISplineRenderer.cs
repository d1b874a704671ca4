// Stand-in for UI Spline Renderer's UISplineRenderer: a UI graphic component; nothing is drawn.
using UnityEngine.UI;

namespace UI_Spline_Renderer
{
    public class UISplineRenderer : MaskableGraphic
    {
    }
}
