// Stand-in for the social network sign-in service (not the service): the signed-in account, its friends and its
// pending gift requests come from social.json in the data folder; a new folder gets one account with no friends and
// no gifts. Answers come back on the main loop after the call, as a network's would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace NorriLix
{
	public enum SocialNetwork
	{
		Facebook
	}

	public static class Social
	{
		public delegate void SocialCallback();
		public delegate void SocialInviteSuccess(bool succeed, int count);

		/// <summary>social.json: the account, its friends and the gift requests sent to it.</summary>
		class Account
		{
			public string id { get; set; }
			public string firstName { get; set; }
			public string lastName { get; set; }
			public List<Person> friends { get; set; } = new List<Person>();
			public List<Gift> gifts { get; set; } = new List<Gift>();
		}

		class Person
		{
			public string id { get; set; }
			public string firstName { get; set; }
			public string lastName { get; set; }
		}

		class Gift : Person
		{
			public string requestId { get; set; }
			public string payload { get; set; }
		}

		static Account account;

		public static string UserID { get { return account.id; } }
		public static string FirstName { get { return account.firstName; } }
		public static string LastName { get { return account.lastName; } }
		public static SocialNetwork Network { get { return SocialNetwork.Facebook; } }
		public static List<UserInfo> FriendList { get; private set; }
		public static List<RequestInfo> Gifts { get; private set; } = new List<RequestInfo>();

		static string File
		{
			get { return Path.Combine(Application.persistentDataPath, "social.json"); }
		}

		// Queued on the main loop (the current task scheduler), so it runs after the caller's frame; an exception
		// in the answer is logged as the engine logs one.
		static void Later(Action answer)
		{
			Task.CompletedTask.ContinueWith(t => Engine.Protect(answer));
		}

		static void Save()
		{
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(account));
		}

		/// <summary>Signs in with the account of social.json (made on first use).</summary>
		public static void Login(SocialCallback callback)
		{
			if (System.IO.File.Exists(File))
				account = JsonSerializer.Deserialize<Account>(System.IO.File.ReadAllText(File));
			else
			{
				account = new Account { id = Guid.NewGuid().ToString("N").Substring(0, 16), firstName = "Player", lastName = string.Empty };
				Save();
			}
			FriendList = account.friends.Select(f => new UserInfo { id = f.id, firstName = f.firstName, lastName = f.lastName }).ToList();
			Later(() => callback());
		}

		/// <summary>Fills Gifts with the pending requests; pictures are blank textures.</summary>
		public static void GetGift(SocialCallback callback)
		{
			Gifts = account.gifts.Select(g => new RequestInfo
			{
				requestId = g.requestId, firstName = g.firstName, lastName = g.lastName, payload = g.payload, picture = new Texture2D(g.id)
			}).ToList();
			Later(() => callback());
		}

		/// <summary>Removes the request; false for an unknown id.</summary>
		public static void AcceptGift(string requestId, Action<bool> callback)
		{
			bool found = account.gifts.RemoveAll(g => g.requestId == requestId) > 0;
			if (found)
				Save();
			Gifts.RemoveAll(g => g.requestId == requestId);
			Later(() => callback(found));
		}

		/// <summary>Invites every friend on the list (the network's invite dialog prints how many it went to).</summary>
		public static void Invite(SocialInviteSuccess callback)
		{
			int count = account.friends.Count;
			Engine.WriteLine("Invite sent to " + count + " friends");
			if (callback != null)
				Later(() => callback(count > 0, count));
		}

		public static void LoadProfilePicture(string userId, Action<Texture2D> callback)
		{
			Later(() => callback(new Texture2D(userId)));
		}
	}
}
