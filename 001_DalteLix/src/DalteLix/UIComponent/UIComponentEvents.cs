/*
 * Event names that UI components send to their mediator through SendNotification; receivers get
 * the string value, not the constant's name, so ENABLING sends "Enable".
 */
namespace DalteLix.UIComponent {
    public class UIComponentEvents {
        public const string SELECTION = "SELECTION";
        public const string DESELECTION = "DESELECTION";
        public const string ENABLING = "Enable";
        public const string DISABLING = "Disable";

        public const string CHILD_SELECTION = "CHILD_SELECTION";
        public const string TAB_SWITCHING = "TAB_SWITCHING";
        public const string VALIDATION = "Valid";
        public const string MENU_CLOSE = "Close";
        public const string SUB_MENU_CLOSE = "SubClose";

        public const string INPUT_CONTEXT_CHANGED = "input-changed";
    }
}
