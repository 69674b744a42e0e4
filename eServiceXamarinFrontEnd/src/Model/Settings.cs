/*
 * Holds a user's email, push and SMS choices and notification language.
 */
namespace eServiceXamarinFrontEnd.Model
{
	public class Settings{
		public bool GetEmail { get; set; }
		public bool GetPushUps { get; set; }
		public bool GetSms { get; set; }
		public string NotifyLanguage { get; set; }
		public string UserName{ get; set; }
	}
}
