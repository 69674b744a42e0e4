/*
 * Adds to Label two integer bindable properties, Lines and LinesRendered, both defaulting to -1
 * from one shared static field; no code here reads or acts on them.
 */
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Controls
{
    public class MultiLineLabel : Label
    {
        /// <summary>
        /// Static initializers run in textual order, so this field must stay above the two
        /// properties; moved below them, both defaults would be 0.
        /// </summary>
        private static int _defaultLineSetting = -1;

        public static readonly BindableProperty LinesProperty =
            BindableProperty.Create(propertyName: "Lines",
                                    returnType: typeof(int),
                                    declaringType: typeof(MultiLineLabel),
                                    defaultValue: _defaultLineSetting);

        public static readonly BindableProperty LinesRenderedProperty =
            BindableProperty.Create("LinesRendered", typeof(int), typeof(MultiLineLabel), _defaultLineSetting);

        public int Lines
        {
            get { return (int)GetValue(LinesProperty); }
            set { SetValue(LinesProperty, value); }
        }

        public int LinesRendered
        {
            get { return (int)GetValue(LinesRenderedProperty); }
            set { SetValue(LinesRenderedProperty, value); }
        }
    }
}
