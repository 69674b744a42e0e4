/*
 * Contract for an item that has a display label and a selection flag.
 */
namespace eServiceXamarinFrontEnd.Controls
{
    public interface ISelectable
    {
        string Label { get; set; }
        bool IsSelected { get; set; }
    }
}
