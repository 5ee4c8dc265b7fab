/*
 * Starts the platform SMS Retriever listener if one is registered; otherwise it does nothing.
 */
using Xamarin.Forms;

namespace ObveRia.Services
{
	public static class SmsServices
	{
		public static void ListenToSmsRetriever()
		{
			var listenService = DependencyService.Get<IListenToSmsRetriever>();
			listenService?.ListenToSmsRetriever();
		}
	}
}
