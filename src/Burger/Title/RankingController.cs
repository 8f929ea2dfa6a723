using System;
using UnityEngine;
using System.Collections;
using VRStandardAssets.Utils;

namespace Burger.Title{
	/// <summary>
	/// A gaze-selected VR button on the title screen that switches between the ranking panel and
	/// the menu panel. Start hides Ranking. Gaze over and out show or hide the radial and set
	/// m_GazeOver, and a click while gazed raises OnButtonSelected and then runs RankingDo. In
	/// RankingDo, Mode 0 shows Ranking and hides Menu, Mode 1 does the reverse, and any other value
	/// changes nothing.
	/// </summary>
	public class RankingController : MonoBehaviour {
			[SerializeField] public  SelectionRadial m_SelectionRadial;
			[SerializeField] public  VRInteractiveItem m_InteractiveItem;
			public GameObject Ranking;
			public GameObject Menu;
			public int Mode;
			private bool m_GazeOver;

			/// <summary>
			/// イベント
			/// </summary>
			public event Action<RankingController> OnButtonSelected;

			// 初期化
			private void Start()
			{
				// The ranking panel stays hidden until a button with Mode 0 is clicked, and the
				// activeSelf checks skip SetActive calls that would change nothing.
				if (Ranking.activeSelf) {
					Ranking.SetActive (false);
				}
			}

			// GazeInputイベントにコールバックを登録
			private void OnEnable()
			{
				m_InteractiveItem.OnOver += HandleOver;
				m_InteractiveItem.OnOut += HandleOut;
				m_InteractiveItem.OnClick += HandleSelectComplete;
			}

			// GazeInputイベントのコールバックを解除
			private void OnDisable()
			{
				m_InteractiveItem.OnOver -= HandleOver;
				m_InteractiveItem.OnOut -= HandleOut;
				m_InteractiveItem.OnClick -= HandleSelectComplete;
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

			// 注視完了
			private void HandleSelectComplete()
			{
				if (m_GazeOver) 
				{
					StartCoroutine(ActivateButton());
				}
			}

			//ランキング内容切り替え
			private IEnumerator ActivateButton()
			{
				// イベント発行
				if (OnButtonSelected != null)
				{
					OnButtonSelected(this);
				}
					
				// ランキング内容切り替え
				yield return StartCoroutine("RankingDo");
			}

			//ランキング切り替え内容
			private IEnumerator RankingDo()
			{
				switch (Mode) {
				case 0:
					if (!Ranking.activeSelf) {
						Ranking.SetActive (true);
					}
					if (Menu.activeSelf) {
						Menu.SetActive (false);
					}
					break;
				case 1:
					if (Ranking.activeSelf) {
						Ranking.SetActive (false);
					}
					if (!Menu.activeSelf) {
						Menu.SetActive (true);
					}
					break;
				}
				return null;
			}
		}
}
