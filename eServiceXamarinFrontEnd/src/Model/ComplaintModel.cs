/*
 * Wraps one complaint and turns raw codes and timestamps into display values as they are assigned:
 * complaintCategoryId fills complaintCategoryName, status fills statusText and ColorForStatus, and
 * each date setter stores a localized "day, month year" string instead of its input. The derived
 * properties have no setters, so only those paths change them. The date setters need an ILocalize
 * implementation registered with DependencyService before they run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using eServiceXamarinFrontEnd.Resx;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Model
{
	public class ComplaintModel{
		public int complaintId{ get; set;}
		string _categoryID;
		string _categoryName;
		public string complaintCategoryId{ 
			get{
				return this._categoryID;
			}
			set{
				this._categoryID = value;
				// Compared as strings: "1" gives Policy, "2" Claim, "9" Suggestions, and any other
				// value, such as "3", gives Other.
				if(value.CompareTo("1") == 0)
					this._categoryName= AppResources.Policy;
				else if(value.CompareTo("2") == 0)
					this._categoryName= AppResources.Claim;
				else if(value.CompareTo("9") == 0)
					this._categoryName= AppResources.Suggestions;
				else
					this._categoryName= AppResources.Other;
			}
		}
		public string complaintCategoryName{ 
			get{ 
				return this._categoryName;
			}
		}
		string _statusText;
		public string statusText{ 
			get{ 
				return this._statusText;
			}
		}
		string _colorForStatus;
		public string ColorForStatus{
			get{
				return this._colorForStatus;
			}
		}
		public int complaintSubCategoryId{ get; set;}
		public string complaintNo{ get; set;}
		public string attachementfolder{ get; set;}
		public object complaintDetails{ get; set;}
		public string owner{ get; set;}
		public string customerID{ get; set;}
		public string policyNo{ get; set;}
		public int priority{ get; set;}
		int _statusID;
		public int status{ 
			get{ 
				return _statusID;
			}
			set{
				_statusID = value;
				// Codes 4 and 6 show green and the rest orange. A code outside 0 to 7 leaves the
				// previous text and colour, which are null if nothing has matched yet.
				if (value == 0 || value == 1) {
					_colorForStatus = "#dd8900"; 
					_statusText = AppResources.Assigned;
				} else if (value == 2 ) {
					_colorForStatus = "#dd8900"; 
					_statusText = AppResources.Initiated;
				} else if (value == 3 || value == 5) {
					_colorForStatus = "#dd8900"; 
					_statusText = AppResources.Escalated;
				} else if (value == 4 ) {
					_colorForStatus = "#0ab363"; 
					_statusText = AppResources.ResolvedText;
				} else if (value == 6 ) {
					_colorForStatus = "#0ab363"; 
					_statusText = AppResources.Closed;
				} else if (value == 7 ) {
					_colorForStatus = "#dd8900"; 
					_statusText = AppResources.Reopened;
				} 
			}
		}
		public object assignedTo{ get; set;}
		string _statusModifiedDate;
		public string statusModifiedDate{ 
			get{
				return _statusModifiedDate;
			}
			set{
				// Parsing uses the current culture, and unparsable text throws FormatException.
				DateTime dateTime = Convert.ToDateTime(value);
				CultureInfo cultureInfo = DependencyService.Get<ILocalize> ().GetLocalCultureInfo ();
				// The day is not padded, so day 5 of March gives "5, March" followed by the year.
				// Only the month name uses cultureInfo.
				this._statusModifiedDate = dateTime.Day+ ", "+ dateTime.ToString ("MMMM", cultureInfo)+ " "+ dateTime.Year; 
			}
		}
		public object statusModifiedBy{ get; set;}
		string _createdDateRealFormat;
		public string createdDateRealFormat{
			get{ 
				return _createdDateRealFormat;
			}
		}
		string _createdDate;
		public string createdDate{ 
			get{ 
				return _createdDate;
			}
			set{
				// Kept before parsing, so createdDateRealFormat holds the new raw text even if the
				// conversion below throws.
				this._createdDateRealFormat = value;

				DateTime date = Convert.ToDateTime(value);
				CultureInfo cultureInfo = DependencyService.Get<ILocalize> ().GetLocalCultureInfo ();
				this._createdDate = date.Day+ ", "+ date.ToString ("MMMM", cultureInfo)+ " "+ date.Year; 
			}
		}
		string _modifiedDate;
		public string modifiedDate{
			get{ 
				return _modifiedDate;
			}
			set{
				DateTime date = Convert.ToDateTime(value);
				CultureInfo cultureInfo = DependencyService.Get<ILocalize> ().GetLocalCultureInfo ();
				this._modifiedDate = date.Day+ ", "+ date.ToString ("MMMM", cultureInfo)+ " "+ date.Year; 
			}
		}
		public object extensionData{ get; set;}
		public List<string> filelist{ get; set; } 
	}
}
