/*
 * Shows the result screen once at Start: the combo bonus is added to GameSystem.Score, and the
 * base score, max combo, bonus, total and high score are written to the Text fields, using
 * thousands separators.
 */
using UnityEngine;
using UnityEngine.UI;
using Burger.Utils;

namespace Burger.Result{
	public class GameController : MonoBehaviour {
		public Text m_ScoreText;
		public Text m_MaxComboText;
		public Text m_ComboBonusText;
		public Text m_TotalScoreText;
		public Text m_HightScoreText;
		public float m_ComboBonusAdd = 10f;

        // Use this for initialization
        void Start () {
	
			int Score = GameSystem.Score;
			float bonus = GameSystem.MaxCombo * m_ComboBonusAdd;
			// The bonus is MaxCombo times m_ComboBonusAdd, and the total is rounded. For example,
			// a score of 1234 with a max combo of 7 gives a bonus of 70 and a total of 1304.
			GameSystem.Score = (int)Mathf.Round(GameSystem.Score + bonus);

			int hight_score = GameSystem.GetHighScore();

			m_ScoreText.text = string.Format(@"{0:#,0}", Score);
			m_MaxComboText.text = GameSystem.MaxCombo.ToString();
			m_ComboBonusText.text = bonus.ToString();
			m_TotalScoreText.text = string.Format(@"{0:#,0}", GameSystem.Score);
			m_HightScoreText.text = string.Format(@"{0:#,0}", hight_score);
		}
	}
}
