/*
 * Callback signature that passes the object raising the change along with the selected
 * ISelectable.
 */
using System;

namespace eServiceXamarinFrontEnd.Controls
{
    public delegate void SelectedItemChangedHandler(Object sender, ISelectable selectedItem);
}
