/*
 * Shows the first entry of the stored ranking for ScoreMode on this object's TextMesh with
 * thousands separators, or 0 when nothing is saved under that key.
 */
using UnityEngine;
using Burger.Utils;

namespace Burger.Title{
	public class HighScore : MonoBehaviour {
		
		public int ScoreMode;

		// Use this for initialization
		void Start () {
			
			this.gameObject.GetComponent<TextMesh> ().text = string.Format (@"{0:#,0}", GetHighScore());
		}

		int GetHighScore(){
			if (PlayerPrefs.HasKey(GameSystem.RankingPrefKey[ScoreMode]))
			{
				string tmpstr = PlayerPrefs.GetString(GameSystem.RankingPrefKey[ScoreMode]);
				char[] charSeparators = new char[] { ' ', ',', '.', ':', '\t' };
				string[] tmpscore = tmpstr.Split (charSeparators) ;
				return int.Parse (tmpscore [0]);
			}

			return 0;
		}
	}
}
