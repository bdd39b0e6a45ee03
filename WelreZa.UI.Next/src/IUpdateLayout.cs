/*
 * Declares one method for a widget to recompute its layout.
 */
namespace WelreZa.UI.Next
{
    public interface IUpdateLayout
    {
        void UpdateLayout();
    }
}
