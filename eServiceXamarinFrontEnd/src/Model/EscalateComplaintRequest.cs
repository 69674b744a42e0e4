/*
 * Carries an escalation of one complaint, with every field, ids and status included, as a string.
 */
namespace eServiceXamarinFrontEnd.Model
{
	public class EscalateComplaintRequest{
		public string ComplaintId{ get; set;}
		public string Comments{ get; set;}
		public string Reasons{ get; set;}
		public string Laststatus{ get; set;}
	}
}
