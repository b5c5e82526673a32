// Stand-in for the app store's billing (not the store): every purchase answers unpaid, after the calling frame, as
// the store's answer would come. Only a test's own call (answerPaid) may make it answer paid.
using System;
using System.Threading.Tasks;

namespace NorriLix
{
	public static class IAP
	{
		/// <summary>Set only by a test.</summary>
		internal static bool answerPaid;

		public static void Purchase(string productId, Action<bool, string> callback)
		{
			bool paid = answerPaid;
			Task.CompletedTask.ContinueWith(t => callback(paid, productId));
		}
	}
}
