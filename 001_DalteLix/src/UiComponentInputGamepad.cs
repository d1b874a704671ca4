/*
 * Shows a gamepad prompt for an action verb. The button icon and the direction arrows come from
 * the active gamepad icon data, and then the whole prompt is made visible. Fill reads and writes
 * the fill amount of an image. Arrows drives two parallel lists, UI images and sprite renderers,
 * with the same index-to-direction rule under one canvas group.
 */
using DalteLix.UIComponent;
using UnityEngine;

public class UiComponentInputGamepad : UIComponent
{
    [SerializeField] private CanvasGroup group;

    [Header("gamepad")]
    public UIComponentImage uiButtonIcon;
    public UnityEngine.UI.Image uiFill;
    [SerializeField] Arrows cardinals;

    public float Fill
    {
        get => uiFill.fillAmount;
        set => uiFill.fillAmount = value;
    }

	public override void Init()
	{
        base.Init();
        // The arrows stay hidden until set gives them a direction.
        cardinals.hide();
	}

    public override void AppearInstantly()
    {
        base.AppearInstantly();
        // The group is touched only when assigned, so a prompt without a CanvasGroup still appears
        // through the base call.
        if (group != null) group.alpha = 1;
    }

    public override Cysharp.Threading.Tasks.UniTask Appear(System.Threading.CancellationToken token)
    {
        if (group != null) group.alpha = 1;
        return base.Appear(token);
    }

    public void set(ActionVerb averb)
    {
        DataControllerIcons control = TiniesControllerSwapper.ExtractGamepad();
        // Without gamepad icon data, the prompt is left unchanged and is not shown.
        if (control == null)
            return;

        cardinals.set(averb.Input.Cardinal, control.getIconCardinal(averb.style));
        uiButtonIcon.SetContent(control.getIconByVerb(averb));
        AppearInstantly();
    }

    [System.Serializable]
    public struct Arrows
    {
        public CanvasGroup group;
        public UnityEngine.UI.Image[] renders;
        public SpriteRenderer[] renders_s;

        public void hide() { if (group != null) group.alpha = 0; }
        public void show() { if (group != null) group.alpha = 1; }

        public void set(InputCardinal cardinal, Sprite icon)
        {
            // NONE hides the group and leaves the sprites as they were.
            if (cardinal == InputCardinal.NONE)
            {
                hide();
                return;
            }

            for (int i = 0; i < renders.Length; i++)
            {
                var render = renders[i];
                if (render == null)
                {
                    // Null entries are skipped, and the error is logged only inside the editor.
                    if (Application.isEditor)
                        Debug.LogError("[UI_ControllerInput] #" + i + " arrow is null in " + nameof(UnityEngine.UI.Image) + "[] ?");
                    continue;
                }

                render.sprite = icon;

                // Indexes 0 to 3 map to north, east, south and west; for example, NORTH | SOUTH
                // enables entries 0 and 2 and disables 1 and 3. Entries past index 3 get the icon
                // but keep their enabled state.
                switch (i)
                {
                    case 0: render.enabled = cardinal.HasFlag(InputCardinal.NORTH); break;
                    case 1: render.enabled = cardinal.HasFlag(InputCardinal.EAST); break;
                    case 2: render.enabled = cardinal.HasFlag(InputCardinal.SOUTH); break;
                    case 3: render.enabled = cardinal.HasFlag(InputCardinal.WEST); break;
                    default: break;
                }
            }

            for (int i = 0; i < renders_s.Length; i++)
            {
                var render = renders_s[i];
                if (render == null)
                {
                    if (Application.isEditor)
                        Debug.LogError("[UI_ControllerInput] arrow is null in sprite render list ?");
                    continue;
                }

                render.sprite = icon;
                switch (i)
                {
                    case 0: render.enabled = cardinal.HasFlag(InputCardinal.NORTH); break;
                    case 1: render.enabled = cardinal.HasFlag(InputCardinal.EAST); break;
                    case 2: render.enabled = cardinal.HasFlag(InputCardinal.SOUTH); break;
                    case 3: render.enabled = cardinal.HasFlag(InputCardinal.WEST); break;
                    default: break;
                }
            }

            show();
        }
    }
}
