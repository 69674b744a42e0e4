/*
 * Labelled group that exposes at most one chosen ISelectable item.
 */
namespace eServiceXamarinFrontEnd.Controls
{
    public interface ISelectableExclusiveSet
    {
        string Label { get; set; }
        ISelectable SelectedItem { get; set; }
    }
}
