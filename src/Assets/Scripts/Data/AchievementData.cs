/*
 * Holds achievement progress as one shared object that stores itself as an encrypted string in
 * PlayerPrefs under the key "AchievementData". The Instance getter loads it on first access by
 * decrypting and deserializing the stored text. If nothing is stored or loading fails, it falls
 * back to a fresh zeroed object. Callers change the public flags and running totals on that
 * object, then call Save to write it back.
 */
using UnityEngine;
using System;
using Assets.Game.Util;
using System.Xml.Serialization;


namespace Assets.Scripts.Data
{
	[Serializable]
	public class AchievementData
	{
		/// <summary>
		/// The ids run from 1 to 28 without gaps, so LEVEL_TOP_10 also equals the number of ids,
		/// and Intial uses it as the length of achi_achievement_get.
		/// </summary>
		public const int PASS_STAGE_1 = 1;
		public const int PASS_STAGE_10 = 2;
		public const int PASS_STAGE_30 = 3;
		public const int PASS_STAGE_50 = 4;
		public const int PASS_STAGE_60 = 5;
		public const int PASS_STAGE_80 = 6;
		public const int PASS_STAGE_100 = 7;
		public const int Excellent_500 = 8;
		public const int Perfect_100 = 9;
		public const int Impossible_50=10;
		public const int OhMyGod_10=11;
		public const int OhMyGod_200=12;
		public const int CLEAR_ALL_1 = 13;
		public const int CLEAR_ALL_500 = 14;
		public const int CLEAR_ALL_1000 = 15;
		public const int UNDO_1 = 16;
		public const int UNDO_100 = 17;
		public const int COST_1 = 18;
		public const int SAVEME_1 = 19;
		public const int SAVEME_100 = 20;
		public const int LEFT_1 = 21;
		public const int PASS_IN_ONE_MINUTE = 22;
		public const int PASS_IN_HALF_MINUTE = 23;
		public const int HAVE_10000_COIN = 24;
		public const int COMPLETE_100 = 25;
		public const int COST_TIME_36000 = 26;
		public const int COST_TIME_180000 = 27;
		public const int LEVEL_TOP_10 = 28;
		/// <summary>
		/// Cached shared object; it stays null until Instance is first read, and Instance never
		/// replaces it after that.
		/// </summary>
		private static AchievementData _instance;
		[XmlElement]
		public int achievementType;
		/// <summary>
		/// Each achi_ flag below starts false in Intial and is written out together with the object
		/// by Save.
		/// </summary>
		[XmlElement]
		
		public bool achi_pass_stage_1;
		[XmlElement]
		
		public bool achi_pass_stage_10;
		[XmlElement]
		
		public bool achi_pass_stage_30;
		[XmlElement]
		
		public bool achi_pass_stage_50;
		[XmlElement]
		
		public bool achi_pass_stage_60;
		[XmlElement]
		
		public bool achi_pass_stage_80;
		[XmlElement]
		
		public bool achi_pass_stage_100;
		[XmlElement]
		
		public bool achi_excellent_500;
		[XmlElement]
		
		public bool achi_perfect_100;
		[XmlElement]
		
		public bool achi_impossible_50;
		[XmlElement]
		
		public bool achi_ohmygod_10;
		[XmlElement]
		
		public bool achi_ohmygod_200;
		[XmlElement]
		
		public bool achi_clear_all_1;
		[XmlElement]
		
		public bool achi_clear_all_500;
		[XmlElement]
		
		public bool achi_clear_all_1000;
		[XmlElement]
		
		public bool achi_undo_1;
		[XmlElement]
		
		public bool achi_undo_100;
		[XmlElement]
		
		public bool achi_cost_1;
		[XmlElement]
		
		public bool achi_saveme_1;
		[XmlElement]
		
		public bool achi_saveme_100;
		[XmlElement]
		
		public bool achi_left_1;
		[XmlElement]
		
		public bool achi_pass_in_one_minute;
		[XmlElement]
		
		public bool achi_pass_in_half_minute;
		[XmlElement]
		
		public bool achi_have_10000_coin;
		[XmlElement]
		
		public bool achi_complete_100;
		[XmlElement]
		
		public bool achi_cost_time_36000;
		[XmlElement]
		
		public bool achi_cost_time_180000;
		[XmlElement]
		
		public bool achi_level_top_10;
		/// <summary>
		/// Running totals; Intial sets every one of them to zero, and gameTimeAll is the only float
		/// among them.
		/// </summary>
		[XmlElement]
		public int coinGetAll { get; set; }
		[XmlElement]
		public int niceTimesAll{ get; set; }
		[XmlElement]
		public int excellentTimesAll{ get; set; }
		[XmlElement]
		public int perfectTimesAll{ get; set; }
		[XmlElement]
		public int impossibleTimesAll{ get; set; }
		[XmlElement]
		public int ohMyGodTimesAll{get;set;}
		[XmlElement]
		public int clearAllTimesAll{get;set;}
		[XmlElement]
		public int undoTimesAll{get;set;}
		[XmlElement]
		public int undoTimesSaveAll{get;set;}
		[XmlElement]
		public float gameTimeAll{get;set;}
		[XmlElement]
		public int gameOverAll{get;set;}

		/// <summary>
		/// Has 28 entries after Intial; an object loaded from storage instead gets whatever the
		/// stored text holds.
		/// </summary>
		[XmlElement]
		public bool[] achi_achievement_get;

		/// <summary>
		/// Leaves all fields at their C# defaults (false, 0 and a null array); Instance calls
		/// Intial afterwards to allocate achi_achievement_get.
		/// </summary>
		public AchievementData ()
		{
		}

		public static AchievementData Instance {
			get {
				if (_instance == null) {
					// GetString returns an empty string when the key is absent, which skips
					// loading and leads to the fresh-object branch.
					string str = PlayerPrefs.GetString ("AchievementData");
					if (!string.IsNullOrEmpty (str)) {
						try {
							// A loaded object never passes through Intial, so its values come only
							// from the stored text.
							_instance = (AchievementData)SerializerHelper.Deserialize (typeof(AchievementData), Security.Decrypt(str));
						} catch (Exception e) {
							// Any decrypt or parse failure is discarded and _instance stays null,
							// so corrupt data is replaced by a zeroed object, which the next Save
							// then writes over the stored string.
							string s = e.Message;
						}
					}
					// Reached both when the key is missing and when loading failed.
					if (_instance == null) {
						_instance = new AchievementData ();
						_instance.Intial ();
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Resets every total to zero, every achi_ flag to false and achievementType to 0, and
		/// allocates a new all-false array.
		/// </summary>
		public void Intial ()
		{	
			coinGetAll = 0;
			niceTimesAll = 0;
			excellentTimesAll = 0;
			perfectTimesAll = 0;
			impossibleTimesAll = 0;
			ohMyGodTimesAll = 0;
			clearAllTimesAll = 0;
			undoTimesAll = 0;
			undoTimesSaveAll = 0;
			gameTimeAll = 0;
			gameOverAll = 0;
			
			achievementType = 0;
			achi_pass_stage_1 = false;
			achi_pass_stage_10 = false;
			achi_pass_stage_30 = false;
			achi_pass_stage_50 = false;
			achi_pass_stage_60 = false;
			achi_pass_stage_80 = false;
			achi_pass_stage_100 = false;
			achi_excellent_500 = false;
			achi_perfect_100 = false;
			achi_impossible_50=false;
			achi_ohmygod_10=false;
			achi_ohmygod_200=false;
			achi_clear_all_1 = false;
			achi_clear_all_500 = false;
			achi_clear_all_1000 = false;
			achi_undo_1 = false;
			achi_undo_100 = false;
			achi_cost_1 = false;
			achi_saveme_1 = false;
			achi_saveme_100 = false;
			achi_left_1 = false;
			achi_pass_in_one_minute = false;
			achi_pass_in_half_minute = false;
			achi_have_10000_coin = false;
			achi_complete_100 = false;
			achi_cost_time_36000 = false;
			achi_cost_time_180000 = false;
			achi_level_top_10 = false;
			achi_achievement_get = new bool[LEVEL_TOP_10];

		}

		public void Save ()
		{
			// Serializes the shared _instance rather than the receiver, then encrypts the text and
			// stores it under the same key that Instance reads.
			string str = SerializerHelper.Serialize (_instance);
			Debugger.Debug ("#### Save AchievementData");
			PlayerPrefs.SetString ("AchievementData", Security.Encrypt(str));
		}
	}

}
