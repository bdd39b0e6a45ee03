/*
 * Lists a widget's pointer states: normal, hovered and active.
 */
namespace WelreZa.UI.Next
{
    public enum WidgetStatus
    {
        Normal = 0,
        Hover = 1,
        Active = 2,
    }
}
