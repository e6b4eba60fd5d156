/*
 * Keeps the game's on/off settings and launch bookkeeping in one shared object stored encrypted in
 * PlayerPrefs under "CommonSetting". Instance loads it on first access, or builds a default object
 * when the key is empty or loading throws. Callers edit the fields and call Save to persist them.
 */
using UnityEngine;
using System;
using Assets.Game.Util;
using System.Xml.Serialization;

namespace Assets.Scripts.Data
{
	[Serializable]
	public class CommonSetting
	{
		private static CommonSetting _instance;
		[XmlElement]
		public bool IsMusic;
		[XmlElement]
		public bool IsSound;
		[XmlElement]
		public bool IsWaSound;
		[XmlElement]
		public bool IsParticle;
		[XmlElement]
		public int LaunchCount;
		[XmlElement]
		public bool IsRated;
		[XmlElement]
		public bool IsRateScreenShow;
		[XmlElement]
		public bool IsShowHelpScreen;
		[XmlElement]
		public bool IsShowFacebookTip;
		[XmlElement]
		public bool IsFacebookLogined;
		[XmlElement]
		public bool NotNeedRestoreFromOldVersion;

		public CommonSetting ()
		{
		}

		public static CommonSetting Instance {
			get {
				if (_instance == null) {
					string str = PlayerPrefs.GetString ("CommonSetting");
					if (!string.IsNullOrEmpty (str)) {
						try {
							_instance = (CommonSetting)SerializerHelper.Deserialize (typeof(CommonSetting), Security.Decrypt(str));
						} catch (Exception e) {
							// Load errors are discarded; the default object built below takes the
							// place of the unreadable data.
							string s = e.Message;
						}
					}
					if (_instance == null) {
						_instance = new CommonSetting ();
						_instance.Intial ();
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Turns music, sound, IsWaSound and particles on, zeroes LaunchCount and turns the rating
		/// and help flags off; IsShowFacebookTip and NotNeedRestoreFromOldVersion are not set here
		/// and stay false.
		/// </summary>
		public void Intial ()
		{	
			IsMusic = true;
			IsSound = true;
			IsWaSound = true;
			IsParticle = true;
			LaunchCount = 0;
			IsRated = false;
			IsRateScreenShow = false;
			IsFacebookLogined = false;
			IsShowHelpScreen = false;
		}

		public void Save ()
		{
			string str = SerializerHelper.Serialize (_instance);
			Debugger.Debug ("#### Save CommonSetting");
			PlayerPrefs.SetString ("CommonSetting", Security.Encrypt(str));
		}
	}
}
