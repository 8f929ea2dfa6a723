/*
 * Steps through a three-page manual on a gaze-driven stand. Each confirmed click opens the next
 * page by setting the P1, P2 and P3 animator flags in turn, and a fourth click clears all three
 * and restores the menu. While the manual is open, the high-score renderers, the tap prompt, the
 * line effect and the mode colliders are off, so no mode can be chosen. The stand material follows
 * the system language, and the low variant is used while the manual is closed.
 */
using UnityEngine;
using System.Collections;
using Burger.Utils;
using System;
using VRStandardAssets.Utils;
using System.Collections.Generic; 

namespace Burger.Main {
	public class ManualMenu : MonoBehaviour {
		public VRInteractiveItem m_InteractiveItem; //Look選択
		private bool m_GazeOver;//Look選択
		private Animator animator;//アニメーター
		public AudioSource audioSource;
		public AudioClip m_TapSE;
		public AudioClip m_CancelSE;
		public List<MeshRenderer> m_HightScore; //ハイスコア表示非表示用
		public List<BoxCollider> m_ModeCollider; //当たり判定表示非表示用
		public GameObject m_Effect; //ライン用エフェクト
		public SkinnedMeshRenderer PopStand;//ポップアップスタンドテクスチャ
		public Material tex_pop_ring;
		public Material tex_pop_ring_low;
		public Material tex_pop_ring_en;
		public Material tex_pop_ring_en_low;
		public GameObject m_TapHere;
		public event Action<ManualMenu> OnButtonSelected;
		private void Start(){
			animator = GetComponent <Animator> ();
			// Japanese gets the Japanese texture; every other language gets the English one.
			if(Application.systemLanguage == SystemLanguage.Japanese){
				PopStand.material = tex_pop_ring_low;
			}else{
				PopStand.material = tex_pop_ring_en_low;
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
				// Acts only when the gaze is still over this object at click time.
				StartCoroutine(ActivateButton());
			}
		}
		/// <summary>
		/// Look選択
		/// </summary>
		private IEnumerator ActivateButton()
		{
			if (OnButtonSelected != null)
				OnButtonSelected(this);
			yield return StartCoroutine(CheckManual());
		}
		private IEnumerator CheckManual(){
			// First click: opens page one, swaps to the full stand texture and hides the menu
			// parts, including the mode colliders.
			if (!animator.GetBool ("P1_idle_flag")) {
				m_Effect.SetActive (false);
				if(Application.systemLanguage == SystemLanguage.Japanese){
					PopStand.material = tex_pop_ring;
				}else{
					PopStand.material = tex_pop_ring_en;
				}
				animator.SetBool ("P1_idle_flag", true);
				audioSource.PlayOneShot (m_TapSE);
				hightScoreSetActive (false);
				m_TapHere.SetActive(false);
				modeSetActive (false);
				yield break;
			} else if (!animator.GetBool ("P2_idle_flag")) {
				animator.SetBool ("P2_idle_flag", true);
				audioSource.PlayOneShot (m_TapSE);
				yield break;
			}else if(!animator.GetBool("P3_idle_flag")) {
				animator.SetBool("P3_idle_flag", true);
				audioSource.PlayOneShot (m_TapSE);
				yield break;
			}
			// All three pages were open, so this click closes the manual, plays the cancel sound
			// and restores the menu.
			animator.SetBool ("P1_idle_flag", false);
			animator.SetBool ("P2_idle_flag", false);
			animator.SetBool("P3_idle_flag", false);
			audioSource.PlayOneShot (m_CancelSE);
			hightScoreSetActive (true);
			m_TapHere.SetActive(true);
			modeSetActive (true);
			if(Application.systemLanguage == SystemLanguage.Japanese){
				PopStand.material = tex_pop_ring_low;
			}else{
				PopStand.material = tex_pop_ring_en_low;
			}
			m_Effect.SetActive (true);
		}

		private void hightScoreSetActive(bool setFlag){
			// Empty lists leave nothing to toggle.
			if (m_HightScore.Count > 0) {
				foreach (MeshRenderer item in m_HightScore) {
					item.enabled = setFlag;
				}
			}
		}

		private void modeSetActive(bool setFlag){
			if (m_ModeCollider.Count > 0) {
				foreach (BoxCollider item in m_ModeCollider) {
					item.enabled = setFlag;
				}
			}
		}
	
	}
}
