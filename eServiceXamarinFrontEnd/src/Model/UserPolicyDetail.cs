/*
 * Holds the details of one policy, with every date field turned into display text as it is
 * assigned. Each of the five date setters maps null or empty input to "-". Any other input is
 * parsed and stored as "day, month year", with the month named in the ILocalize culture, so the
 * getters never return the raw input. Those setters need an ILocalize implementation registered
 * with DependencyService before any non-empty date is set.
 */
using System;
using System.Globalization;
using eServiceXamarinFrontEnd.Resx;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Model
{
	public class UserPolicyDetail{
		public int customerDataId{ get; set;}

		public string branchcode{ get; set;}
		public string applicationno{ get; set;}
		public string contractno{ get; set;}
		public string customercarenumber{ get; set;}
		string _issuedate;
		public string issuedate{ 
			get{
				return _issuedate;
			}
			set{
				// The empty check runs first, so a missing date shows "-" without parsing or a
				// DependencyService lookup. Text that is present but unparsable throws
				// FormatException from Convert.ToDateTime.
				if (string.IsNullOrEmpty (value)) {
					this._issuedate="-";
				} else{
					DateTime dateTime = Convert.ToDateTime (value);
					CultureInfo cultureInfo = DependencyService.Get<ILocalize> ().GetLocalCultureInfo ();
					// Day 5 of March, for example, becomes "5, March" followed by the year number.
					this._issuedate= dateTime.Day+ ", "+ dateTime.ToString ("MMMM", cultureInfo)+ " "+ dateTime.Year;
				}
			}
		}
		string _startdate;
		public string startdate{ 
			get{
				return this._startdate;
			}
			set{
				if (string.IsNullOrEmpty (value)) {
					this._startdate="-";
				} else{
					DateTime dateTime = Convert.ToDateTime (value);
					CultureInfo cultureInfo = DependencyService.Get<ILocalize> ().GetLocalCultureInfo ();
					this._startdate= dateTime.Day+ ", "+ dateTime.ToString ("MMMM", cultureInfo)+ " "+ dateTime.Year;
				}
			}
		}
		public string durationterm{ get; set;}
		public double contributionamount{ get; set;}
		public string paymentmode{ get; set;}
		public string productcode{ get; set;}
		string _maturitydate;
		public string maturitydate{ 
			get{
				return this._maturitydate;
			}
			set{
				if (string.IsNullOrEmpty (value)) {
					this._maturitydate="-";
				} else{
					DateTime dateTime = Convert.ToDateTime (value);
					CultureInfo cultureInfo = DependencyService.Get<ILocalize> ().GetLocalCultureInfo ();
					this._maturitydate= dateTime.Day+ ", "+ dateTime.ToString ("MMMM", cultureInfo)+ " "+ dateTime.Year;
				}
			}
		}
		public string accountno{ get; set;}
		string _lastduedate;
		public string lastduedate{ 
			get{
				return this._lastduedate;
			}
			set{
				if (string.IsNullOrEmpty (value)) {
					this._lastduedate="-";
				} else{
					DateTime dateTime = Convert.ToDateTime (value);
					CultureInfo cultureInfo = DependencyService.Get<ILocalize> ().GetLocalCultureInfo ();
					this._lastduedate= dateTime.Day+ ", "+ dateTime.ToString ("MMMM", cultureInfo)+ " "+ dateTime.Year;
				}
			}
		}
		public double noofmonthspaid{ get; set;}
		/// <summary>
		/// totalamountpaid is a float while the other amounts are double, so it keeps fewer
		/// significant digits.
		/// </summary>
		public float totalamountpaid{ get; set;}
		public double cashvalue{ get; set;}
		string _dateoflastpremium;
		public string dateoflastpremium{ 
			get{
				return this._dateoflastpremium;
			}
			set{
				if (string.IsNullOrEmpty (value)) {
					this._dateoflastpremium="-";
				} else{
					DateTime dateTime = Convert.ToDateTime (value);
					CultureInfo cultureInfo = DependencyService.Get<ILocalize> ().GetLocalCultureInfo ();
					this._dateoflastpremium= dateTime.Day+ ", "+ dateTime.ToString ("MMMM", cultureInfo)+ " "+ dateTime.Year;
				}
			}
		}
		/// <summary>
		/// status is kept as raw text. Unlike ComplaintModel.status, it derives no label or colour.
		/// </summary>
		public string status{ get; set;}
		public string mobilework{ get; set;}
		public string emailId{ get; set;}
		public string clientid{ get; set;}
		public string clientname{ get; set;}
		public string policysubstatus{ get; set;}
		public string policyname{ get; set;}
		public object extensionData{ get; set;}
		public string message{ get; set;}
		public string complaintCategoryId{ get; set;}
		public string registerattempt{ get; set;}
	}
}
