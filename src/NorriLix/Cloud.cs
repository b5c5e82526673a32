using Parse;

namespace NorriLix
{
	/// <summary>
	/// The player's save on the server: the Save row of this uid and network, one column per
	/// profile holding its XML.
	/// </summary>
	public static class Cloud
	{
		public enum CloudAction
		{
			LOADPROFILE,
			SAVEPROFILE,
			GETTOPFRIEND,
			GETTOPWORLD
		}

		public delegate void CloudCallback();
		public delegate void CloudSuccessCallback(bool success);

		/// <summary>
		/// Saves every profile on the device and in the Save row (made on the first save), then
		/// calls back with whether the server took it.
		/// </summary>
		public static void SaveProfile(CloudSuccessCallback callback = null)
		{
			Local.SaveProfile();

			ParseObject.GetQuery("Save").WhereEqualTo("network", Social.Network.ToString()).WhereEqualTo("uid", Social.UserID).FirstAsync().ContinueWith(t =>
			{
				ParseObject save = t.IsFaulted ? new ParseObject("Save") : t.Result;
				save["uid"] = Social.UserID;
				save["network"] = Social.Network.ToString();

				foreach(BentoProfile _profile in Local.GetProfileKatsu().Objects)
				{
					save[_profile.GetType().Name] = _profile.GetXML();
				}

				save.SaveAsync().ContinueWith(s =>
				{
					if(callback != null)
					{
						callback(!s.IsFaulted && !s.IsCanceled);
					}
				});
			});
		}
	}
}
