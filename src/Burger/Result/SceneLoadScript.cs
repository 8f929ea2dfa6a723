/*
 * Acts as a gaze-selected VR button on the result screen that saves the current score into the
 * ranking of the current mode and then loads another scene. Start reads the comma-separated
 * ranking from PlayerPrefs under the key for GameSystem.GameMode, or fills every slot with "0" if
 * no key is stored. Gaze over and out show or hide the radial and set m_GazeOver. A click while
 * gazed fades the camera out, merges GameSystem.Score into the ranking, saves it and loads
 * m_SceneToLoad.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using Burger.Utils;
using VRStandardAssets.Utils;

namespace Burger.Result
{
	public class SceneLoadScript : MonoBehaviour {
			
			[SerializeField] public string m_SceneToLoad;
			[SerializeField] public SelectionRadial m_SelectionRadial;
			[SerializeField] public VRCameraFade m_CameraFade;
			[SerializeField] public VRInteractiveItem m_InteractiveItem;
			public event Action<SceneLoadScript> OnButtonSelected;
			private string[] ranking;
			private bool m_GazeOver;
			public int RankingNum = 10;

			// 初期化
			private void Start()
			{
				ranking = new string[RankingNum];

				if (PlayerPrefs.HasKey(GameSystem.RankingPrefKey[GameSystem.GameMode]))
				{
					string tmpstr = PlayerPrefs.GetString(GameSystem.RankingPrefKey[GameSystem.GameMode]);
					char[] charSeparators = new char[] { ' ', ',', '.', ':', '\t' };
					string[] tmpscore = tmpstr.Split (charSeparators) ;
					for (var i = 0; i < tmpscore.Length; i++) {
						ranking [i] = tmpscore [i];
					}
				} else {
					for (var i = 0; i < RankingNum; i++) {
						ranking [i] = "0";
					}
				}
			}
				
			// GazeInputイベントにコールバックを登録
			private void OnEnable()
			{
				m_InteractiveItem.OnOver += HandleOver;
				m_InteractiveItem.OnOut += HandleOut;
				m_InteractiveItem.OnClick += HandleSelectionComplete;
			}

			// GazeInputイベントのコールバックを解除
			private void OnDisable()
			{
				m_InteractiveItem.OnOver -= HandleOver;
				m_InteractiveItem.OnOut -= HandleOut;
				m_InteractiveItem.OnClick -= HandleSelectionComplete;
			}
				
			// 注視開始
			private void HandleOver()
			{
				m_SelectionRadial.Show();
				m_GazeOver = true;
			}
				
			// 注視終了
			private void HandleOut()
			{
				m_SelectionRadial.Hide();
				m_GazeOver = false;
			}
				
			// クリック処理
			private void HandleSelectionComplete()
			{
				// 注視されている
				if(m_GazeOver)
				{
					StartCoroutine(ActivateButton());
				}
			}
				
			// 画面遷移
			private IEnumerator ActivateButton()
			{
				// A click during a fade that is still running is ignored, so one selection cannot
				// start a second fade or load.
				if(m_CameraFade.IsFading)
				{
					yield break;
				}

				if(OnButtonSelected != null)
				{
					OnButtonSelected(this);
				}
					
				// フェード終了を待って、ゲームシーン呼び出し
				yield return StartCoroutine(m_CameraFade.BeginFadeOut(true));
				yield return StartCoroutine(SaveRanking());
				SceneManager.LoadScene(m_SceneToLoad);
			}

			private IEnumerator SaveRanking()
			{
				int new_score = GameSystem.Score;

				for (var i = 0; i < RankingNum; i++) {
					int check_score = (ranking [i] != null) ? int.Parse (ranking [i]) : 0;

					// When the carried score beats an entry, it takes that slot and the displaced
					// score carries on down, so the list stays in descending order and the lowest
					// score drops off. For example, the ranking 500,300,100 with a score of 400
					// becomes 500,400,300.
					if (check_score < new_score) {
						int tmp = check_score;
						ranking[i] = new_score.ToString ();
						new_score = tmp;
					}
				}

				string ranking_string = string.Join (",", ranking);
				PlayerPrefs.SetString (GameSystem.RankingPrefKey[GameSystem.GameMode], ranking_string);
					
				yield return null;
			}
		}
}
