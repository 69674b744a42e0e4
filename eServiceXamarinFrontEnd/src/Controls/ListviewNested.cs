using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Controls
{
    /// <summary>
    /// A list that Android lets scroll inside a scrolling parent (ListviewNestedRenderer).
    /// </summary>
    public class ListviewNested : ListView
    {
    }
}
