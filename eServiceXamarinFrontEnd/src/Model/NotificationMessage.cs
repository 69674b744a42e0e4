/*
 * Pairs a message text with an integer message count.
 */
namespace eServiceXamarinFrontEnd.Model
{
	public class NotificationMessage{
		public string message{ get; set; }
		public int msgCount { get; set; }
	}
}
