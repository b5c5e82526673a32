using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace NorriLix
{
	/// <summary>
	/// The device-side store. Configs come from the XML shipped in Resources (one TextAsset per
	/// config class, named after it). Profiles come from the data folder
	/// (Application.persistentDataPath, one "&lt;Type&gt;.xml" file each), or for a new player from
	/// Resources, or are made new. Each config and profile is loaded once; later calls return
	/// the same object, so changes made by one caller are seen by all and saved together.
	/// </summary>
	public static class Local
	{
		/// <summary>
		/// Every profile type, in the order GetProfileKatsu lists them.
		/// </summary>
		private static readonly Type[] profileTypes = { typeof(PlayerProfile), typeof(AchievementProfile) };

		private static readonly Dictionary<Type, BentoConfig> configs = new Dictionary<Type, BentoConfig>();
		private static readonly Dictionary<Type, BentoProfile> profiles = new Dictionary<Type, BentoProfile>();

		public static BentoConfig GetConfig(Type type)
		{
			BentoConfig config;
			if(!configs.TryGetValue(type, out config))
			{
				config = Deserialize(type, Resources.Load<TextAsset>(type.Name).text) as BentoConfig;
				configs.Add(type, config);
			}
			return config;
		}

		/// <summary>
		/// The saved profile from the data folder if there is one, else the new player's from
		/// Resources if shipped, else a new instance.
		/// </summary>
		public static BentoProfile GetProfile(Type type)
		{
			BentoProfile profile;
			if(!profiles.TryGetValue(type, out profile))
			{
				string path = ProfilePath(type);
				TextAsset asset = Resources.Load<TextAsset>(type.Name);
				if(File.Exists(path))
				{
					profile = Deserialize(type, File.ReadAllText(path)) as BentoProfile;
				}
				else if(asset != null)
				{
					profile = Deserialize(type, asset.text) as BentoProfile;
				}
				else
				{
					profile = Activator.CreateInstance(type) as BentoProfile;
				}
				profiles.Add(type, profile);
			}
			return profile;
		}

		public static ProfileKatsu GetProfileKatsu()
		{
			ProfileKatsu katsu = new ProfileKatsu();
			foreach(Type type in profileTypes)
			{
				katsu.Objects.Add(GetProfile(type));
			}
			return katsu;
		}

		/// <summary>
		/// Writes every profile's XML to its file in the data folder.
		/// </summary>
		public static void SaveProfile()
		{
			foreach(BentoProfile profile in GetProfileKatsu().Objects)
			{
				File.WriteAllText(ProfilePath(profile.GetType()), profile.GetXML());
			}
		}

		private static object Deserialize(Type type, string xml)
		{
			using(StringReader reader = new StringReader(xml))
			{
				return new XmlSerializer(type).Deserialize(reader);
			}
		}

		private static string ProfilePath(Type type)
		{
			return Path.Combine(Application.persistentDataPath, type.Name + ".xml");
		}
	}
}
