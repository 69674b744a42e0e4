/*
 * Describes one status change in a complaint's history, formatting its timestamp and deriving
 * whether an attachment exists. OnClickableLabel is created once on first read and passes its
 * parameter to GotoLink. GotoLink builds an Upload URL for the first attached file and hands it to
 * Device.OpenUri.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using eServiceXamarinFrontEnd.Constants;
using eServiceXamarinFrontEnd.Resx;
using Xamarin.Forms;
using XLabs;

namespace eServiceXamarinFrontEnd.Model
{
	public class ComplaintTrackerResponse{
		public int complainttrackerId{ get; set;}
		public int complaintId{ get; set;}
		public int laststatus{ get; set;}
		public string substatus{ get; set;}
		string _lastStatusChangedon;
		public string lastStatusChangedon{ 
			get {
				return _lastStatusChangedon;
			}
			set{
				// Gives the same "day, month year" output as the complaint model's date setters.
				CultureInfo cultureInfo = DependencyService.Get<ILocalize> ().GetLocalCultureInfo ();
				var dateTime = Convert.ToDateTime (value);
				this._lastStatusChangedon = dateTime.Day+ ", "+ dateTime.ToString ("MMMM", cultureInfo)+ " "+ dateTime.Year;
			}
		}
		public string assignid{ get; set;}
		public string agentname{ get; set;}
		public string comments{ get; set;}
		public string reasons{ get; set;}
		public List<string> filelist{ get; set; } 
		public string escalatedBy{ get; set; }
		public string staffId{ get; set; }
		string _attachment;
		bool _attachment_visiblity;
		public bool attachmentVisiblity{ 
			get{ 
				return _attachment_visiblity;
			} 
		}
		public string attachementfolder{ 
			get {
				return _attachment;
			}
			set{
				_attachment = value;
				// attachmentVisiblity is only updated here, so it stays false until a non-empty
				// folder is assigned.
				if (string.IsNullOrEmpty (value)) {
					_attachment_visiblity = false;
				} else {
					_attachment_visiblity = true;
				}
			}
		}
		RelayCommand<object> _OnClickableLabel;
		public RelayCommand<object> OnClickableLabel
		{
			get
			{
				return _OnClickableLabel ?? (_OnClickableLabel = new RelayCommand<object> ((currentObject) =>
				{
					this.GotoLink(currentObject);
				}));
			}
		}
		void GotoLink(object currentObject){
			// The command parameter, not this, supplies the folder and file, and only filelist[0]
			// is opened. Only the file name is escaped, so a space in it becomes %20 while the
			// folder goes in as is.
			ComplaintTrackerResponse complaintTracker = currentObject as ComplaintTrackerResponse;
			string url = 
				PatternStrings.resturl 
				+ "/Upload/"
				+ complaintTracker.attachementfolder
				+ "/" + Uri.EscapeDataString(complaintTracker.filelist[0]); 
			Device.OpenUri (new Uri (url)); 
		}
	}
}
