/*
 * Overlay base receiving named UI component events through Notify.
 */
using Cysharp.Threading.Tasks;
using DalteLix.UIComponent;

public abstract class OverlayMediator : TiniesOverlay, IUIComponentMediator {

    public abstract void Notify(UIComponent sender, string eventName);
}
