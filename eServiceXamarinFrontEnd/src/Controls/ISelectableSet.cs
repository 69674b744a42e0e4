/*
 * Labelled group that exposes its chosen items as a settable list of ISelectable.
 */
using System.Collections.Generic;

namespace eServiceXamarinFrontEnd.Controls
{
    public interface ISelectableSet
    {
        string Label { get; set; }
        List<ISelectable> SelectedItems { get; set; }
    }
}
