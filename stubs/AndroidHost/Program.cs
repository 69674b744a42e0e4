// The Android host's stand-in: starts the app as MainActivity would on a phone.
namespace AndroidHost
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Platform.Init();
		}
	}
}
