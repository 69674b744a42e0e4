/*
 * Adds to Editor a Placeholder string held in a bindable property, defaulting to string.Empty so
 * it reads non-null until null is assigned; nothing in this class draws it.
 */
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Controls
{
	public class EditorWithPlaceHolder :Editor
	{
		public EditorWithPlaceHolder()
		{
		}
		   public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(
           propertyName: "Placeholder",
           returnType: typeof(string),
           declaringType: typeof(EditorWithPlaceHolder),
           defaultValue: string.Empty);

		public string Placeholder
		{
			get { return (string) GetValue(PlaceholderProperty); }
			set { SetValue(PlaceholderProperty, value); }
		}
	}
}
