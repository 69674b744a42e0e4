/*
 * Holds one notification together with the complaint it concerns. The row colour comes from
 * actionId, and the nested Complaint keeps its values in raw, typed form.
 */
using System;
namespace eServiceXamarinFrontEnd.Model
{
	public class NotificationResponse{
		public string complaintNo { get; set; }
		public string pushupMessageText { get; set; }
		public int id { get; set; }
		public Complaint complaint { get; set; }
		public bool isRead { get; set; }
		public DateTime addedOn { get; set; }
		public int actionId{ get; set; }
		// The row colour of the notification list: the complaint lists' colours for the status
		// (actionId), green once resolved (4) or closed (6), orange while open.
		public string ColorForStatus => actionId == 4 || actionId == 6 ? "#0ab363" : "#dd8900";
	}

	/// <summary>
	/// Unlike ComplaintModel, this complaint takes ids and dates as numbers and DateTime values and
	/// derives no display text, so status stays a bare code.
	/// </summary>
	public class Complaint
	{
		public int complaintId { get; set; }
		public int complaintCategoryId { get; set; }
		public int complaintSubCategoryId { get; set; }
		public string complaintNo { get; set; }
		public string complaintDetails { get; set; }
		public string owner { get; set; }
		public string customerID { get; set; }
		public string policyNo { get; set; }
		public int priority { get; set; }
		public object complaintTrackStatus { get; set; }
		public int status { get; set; }
		public string assignedTo { get; set; }
		public DateTime statusModifiedDate { get; set; }
		public object statusModifiedBy { get; set; }
		public DateTime createdDate { get; set; }
		public DateTime modifiedDate { get; set; }
		public object requestStatus { get; set; }
		public string attachementfolder { get; set; }
		public string complaintRegarding { get; set; }
		public object categoryname { get; set; }
		/// <summary>
		/// filelist is an untyped object here, whereas the other models use List&lt;string&gt;.
		/// </summary>
		public object filelist { get; set; }
		public object extensionData { get; set; }
	}
}
