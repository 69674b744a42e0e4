/*
 * Callback signature that carries only the selected ISelectable, with no sender argument.
 */
namespace eServiceXamarinFrontEnd.Controls
{
    public delegate void SelectedItemHandler(ISelectable selectedItem);
}
