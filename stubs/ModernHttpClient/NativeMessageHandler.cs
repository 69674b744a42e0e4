// Stand-in for the modernhttpclient package (not served here): the platform's native HTTP stack
// is the managed HttpClientHandler on this machine.
namespace ModernHttpClient
{
	public class NativeMessageHandler : System.Net.Http.HttpClientHandler
	{
	}
}
