/*
 * Declares one callback through which a UIComponent reports a named event to its mediator.
 */
namespace DalteLix.UIComponent
{
    public interface IUIComponentMediator
    {
        void Notify(UIComponent sender, string eventName);
    }
}
