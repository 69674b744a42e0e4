/*
 * Derives from Entry without adding members or behavior of its own.
 */
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Controls
{
    public class NumericEntry : Entry
    {
        public NumericEntry()
        {
        }
    }
}
