/*
 * Groups fixed game numbers as constants and keeps one mutable static score, levelScore, which
 * Intial sets back to zero.
 */
namespace Assets.Scripts.Data
{
	public class GameConfig
	{
		//版本
		public const string Version = "1.0.1";
		public  const float G = -2200f;
		public  const int ROW = 10;
		public  const int COLUMN = 10;
		public  const int WIDTH = 48;
		public const int HEIGHT = 48;
		public  const float DISAPPEAR_RATE_H_MIN = 0.9f;
		public  const float DISAPPEAR_RATE_H_MAX = 1.3f;
		public  const float DISAPPEAR_RATE_V_MIN = 0.9f;
		public  const float DISAPPEAR_RATE_V_MAX = 1.4f; 
		public const int COIN_BOMB = 5;
		public const int COIN_UNDO = 10;
		public const int COIN_SAVEME = 100;
		/// <summary>
		/// Shared static state, not a constant; it keeps its value across uses until Intial runs.
		/// </summary>
		public static int levelScore = 0;
		
		public const int SCORE_BONUS = 2000;

		public static void Intial ()
		{
			levelScore = 0;
		}
	}
}
