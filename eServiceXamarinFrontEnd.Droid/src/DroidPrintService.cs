/*
 * Prints a Forms WebView through the Android print framework. It creates a renderer for the view
 * and takes the renderer's first child as the native WebView. That view's print adapter is handed
 * to the system PrintManager.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Print;
using Android.OS;

[assembly: Xamarin.Forms.Dependency(typeof(eServiceXamarinFrontEnd.Droid.DroidPrintService))]

namespace eServiceXamarinFrontEnd.Droid
{
    public class DroidPrintService : IPrintService
    {
        public DroidPrintService()
        {
        }

        public void Print(WebView viewToPrint)
        {
            var renderer = Platform.CreateRenderer(viewToPrint);
            var webView = renderer.ViewGroup.GetChildAt(0) as Android.Webkit.WebView;
            // Nothing is printed when the first child is not a native WebView or when the device
            // runs below KitKat, the first level with printing.
            if (webView != null && Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                PrintManager printManager = (PrintManager)Forms.Context.GetSystemService(Android.Content.Context.PrintService);
                // "Eservice" names the print job; null print attributes leave the defaults to the
                // system print dialog.
                printManager.Print("Eservice",
                                   webView.CreatePrintDocumentAdapter(),
                                   null);

            }
        }
    }
}
