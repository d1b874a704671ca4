/*
 * Shows a condition's marker in the world UI and takes it down again. Every instance builds its
 * marker through one shared builder. A visible flag makes repeated DisplayAt or Hide calls do
 * nothing, and Hide hands the visual back to the builder through Disassemble.
 */
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;

public abstract class TicondVisual : Ticond
{
    static readonly TicondVisualBuilder builder = new TicondVisualBuilder();

    protected readonly Vector2 DEFAULT_VISUAL_SIZE = Vector2.one * 2;

    bool visible;

    Transform visual;

    public sealed override void DisplayAt(Vector3 position)
    {
        if (visible)
        {
            return;
        }


        visible = true;

        visual = BuildVisual(builder);

        SingletonMono<DalteLix.WorldUI.WorldUI>.instance.Add(visual, position);
    }

    protected abstract Transform BuildVisual(TicondVisualBuilder builder);

    public override Vector2 GetVisualSize()
    {
        // This is a component-wise product with (1,1), so it returns (2,2).
        return Vector2.one * DEFAULT_VISUAL_SIZE;
    }

    public sealed override void Hide()
    {
        if (!visible)
        {
            return;
        }

        visible = false;

        SingletonMono<DalteLix.WorldUI.WorldUI>.instance.Remove(visual);
        Recycle(visual);

        visual = null;
    }

    void Recycle(Transform visual)
    {
        builder.Disassemble(visual);
    }
}
