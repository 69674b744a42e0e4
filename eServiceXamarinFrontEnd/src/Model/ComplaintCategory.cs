/*
 * Holds one complaint category, swapping either spelling of the suggestions label for the current
 * localized text as the name is set.
 */
using eServiceXamarinFrontEnd.Resx;

namespace eServiceXamarinFrontEnd.Model
{
	public class ComplaintCategory{
		public string complaintCategoryId{ get; set;}
		string _categoryname;
		public string categoryName{ 
			get{ 
				return this._categoryname;
			}
			set{
				// Any other name, null included, is stored unchanged.
				if (value == "Suggestions" || value == "اقتراحات") {
					this._categoryname = AppResources.Suggestions;
					return;
				}
				this._categoryname = value;
			}
		}
		public object categoryDescription{ get; set;}
		public object parentId{ get; set;}
		public object extensionData{ get; set;}
	}
}
