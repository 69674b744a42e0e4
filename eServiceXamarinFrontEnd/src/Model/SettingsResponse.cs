/*
 * Holds the same settings as Settings, but with camel-cased property names.
 */
namespace eServiceXamarinFrontEnd.Model
{
	public class SettingsResponse{
		public string userName{ get; set; }
		public bool getSms{ get; set; }
		public bool getEmail{ get; set; }
		public bool getPushUps{ get; set; }
		public string notifyLanguage { get; set; }
	}
}
