/*
 * Lists two return-button kinds, None and Next, for controls to choose from.
 */
namespace eServiceXamarinFrontEnd.Controls
{
    public enum ReturnButtonType
    {
        None, Next
    }
}
