/*
 * Holds a tracker entry for an escalation, with every field, ids and timestamp included, as an
 * unformatted string.
 */
namespace eServiceXamarinFrontEnd.Model
{
	public class EscalateComplaintResponse{
		public string complainttrackerId{ get; set;}
		public string complaintId{ get; set;}
		public string reasons{ get; set;}
		public string laststatus{ get; set;}
		public string substatus{ get; set;}
		public string lastStatusChangedon{ get; set;}
		public string comments{ get; set;}
		public string extensionData{ get; set;}
	}
}
