/*
 * Starts a round when the player gazes at this mode button and clicks, or at once on Start when
 * m_AutoDebugMode is set. onMode plays the click and waits 0.3 s, then stores m_GameMode in
 * GameSystem.GameMode and sets CheckManual, which lets GameController.Update run. It then shows
 * the hand, starts the normal BGM, calls InitOrder, starts the toaster popup and hides the mode
 * buttons.
 */
using UnityEngine;
using System.Collections;
using Burger.Utils;
using System;
using VRStandardAssets.Utils;

namespace Burger.Main {
	public class ModeSelect : MonoBehaviour {
		public VRInteractiveItem m_InteractiveItem; //Look選択
		private bool m_GazeOver;//Look選択
		/// <summary>
		/// Ranges from 0 to 3, matching GameSystem's mode numbering; 0 takes InitOrder's default
		/// case.
		/// </summary>
		[Range(0,3)]
		[SerializeField]
		public int m_GameMode;
		public GameController gameController;
		public GameObject m_ModeParent;
		public AudioClip m_ClickSE;
		public AudioSource audioSource;
		public VRToasterController m_toaster;
		public bool m_AutoDebugMode;
		public event Action<ModeSelect> OnButtonSelected;
		private void Start(){
			if (m_AutoDebugMode) {
				StartCoroutine (onMode ());
			}
		}
		private void OnEnable(){
			m_InteractiveItem.OnOver += HandleOver;
			m_InteractiveItem.OnOut += HandleOut;
			m_InteractiveItem.OnClick += HandleSelectionComplete;
		}
		private void OnDisable(){
			m_InteractiveItem.OnOver -= HandleOver;
			m_InteractiveItem.OnOut -= HandleOut;
			m_InteractiveItem.OnClick -= HandleSelectionComplete;
		}
		private void HandleOver()
		{
			m_GazeOver = GameController.HandleOver ();
		}
		private void HandleOut()
		{
			m_GazeOver = GameController.HandleOut ();
		}

		private void HandleSelectionComplete()
		{
			if (m_GazeOver) {
				ActivateButton();
			}
		}
		/// <summary>
		/// Look選択
		/// </summary>
		private void ActivateButton()
		{
			if (OnButtonSelected != null)
				OnButtonSelected(this);
			StartCoroutine(onMode());
		}
		private IEnumerator onMode(){
			audioSource.PlayOneShot (m_ClickSE);
			yield return new WaitForSeconds (0.3f);
			// Set before InitOrder, which reads it.
			GameSystem.GameMode = m_GameMode;
			GameSystem.CheckManual = true;
			GameController.Hand.SetActive (true);
			gameController.StartBgm((int)BGMType.Normal);
			gameController.InitOrder ();
			m_toaster.StartPopup ();
			HandleOut();
			m_ModeParent.SetActive (false);
		}
	}
}
