// Stand-in for Syncfusion's SfAutoComplete (a licensed package, not used here): a text field that
// suggests the items of its DataSource that begin with the text typed; the text that equals an
// item selects it.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfAutoComplete.XForms
{
	public enum SuggestionBoxPlacement
	{
		Top, Bottom
	}

	public enum AutoCompleteMode
	{
		Suggest, Append, SuggestAppend
	}

	public class ValueChangedEventArgs : EventArgs
	{
		public ValueChangedEventArgs(string value)
		{
			Value = value;
		}

		public string Value { get; }
	}

	public class SfAutoComplete : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(SfAutoComplete), null,
			BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfAutoComplete)b).OnTextChanged((string)n));

		public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create("SelectedValue", typeof(object), typeof(SfAutoComplete));

		public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(SfAutoComplete), Color.Default);

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public object SelectedValue
		{
			get { return GetValue(SelectedValueProperty); }
			set { SetValue(SelectedValueProperty, value); }
		}

		public IEnumerable DataSource { get; set; }

		public SuggestionBoxPlacement SuggestionBoxPlacement { get; set; }

		public AutoCompleteMode AutoCompleteMode { get; set; }

		public string Watermark { get; set; }

		public event EventHandler<ValueChangedEventArgs> ValueChanged;

		/// <summary>The items of DataSource that begin with the text, as the suggestion box lists them.</summary>
		public string[] Suggestions => string.IsNullOrEmpty(Text) || DataSource == null ? new string[0]
			: DataSource.Cast<object>().Select(i => i.ToString()).Where(i => i.StartsWith(Text, StringComparison.OrdinalIgnoreCase)).ToArray();

		void OnTextChanged(string text)
		{
			ValueChanged?.Invoke(this, new ValueChangedEventArgs(text));
			var match = DataSource?.Cast<object>().FirstOrDefault(i => string.Equals(i.ToString(), text, StringComparison.OrdinalIgnoreCase));
			if (match != null)
				SelectedValue = match;
		}
	}
}
