// Stand-in for Syncfusion's SfRating (a licensed package, not used here): five stars whose Value
// is the number of stars the user chose (0 = not rated).
using Xamarin.Forms;

namespace Syncfusion.SfRating.XForms
{
	public class SfRatingSettings
	{
		public Color RatedFill { get; set; }

		public Color UnRatedFill { get; set; }

		public Color RatedStroke { get; set; }

		public Color UnRatedStroke { get; set; }
	}

	public class SfRating : View
	{
		public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(double), typeof(SfRating), 0.0, BindingMode.TwoWay,
			coerceValue: (b, v) => System.Math.Max(0.0, System.Math.Min(5.0, (double)v)));

		public double ItemSize { get; set; }

		public double Value
		{
			get { return (double)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public SfRatingSettings RatingSettings { get; set; }
	}
}
