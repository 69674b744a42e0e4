/*
 * Abstraction for sending the content of a Xamarin.Forms WebView to printing.
 */
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd
{
    public interface IPrintService
    {
        void Print(WebView viewToPrint);
    }
}
