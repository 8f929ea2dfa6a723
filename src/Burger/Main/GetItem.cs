/*
 * Lets the player pick up a tool by gazing at this object and clicking; the gaze flag comes from
 * GameController's radial helpers, and a confirmed click raises OnButtonSelected and runs
 * GetItemHand. GetItemHand swaps the tool shown in the hand, sends a short flying copy as
 * feedback, and records the tool in GameSystem.Item.
 */
using UnityEngine;
using System.Collections;
using VRStandardAssets.Utils;
using System;
using Burger.Utils;

namespace Burger.Main {
	public class GetItem : MonoBehaviour {
		public VRInteractiveItem m_InteractiveItem; //Look選択
		private bool m_GazeOver;//Look選択
		public string m_ItemName;//オブジェクト名
		public AudioSource audioSource;
		public AudioClip m_ClickSE;
		private Vector3[] moveToPath = new Vector3[2];
		public GameObject m_MoveItem;
		public event Action<GetItem> OnButtonSelected;
		/// <summary>
		/// Subscribes only while enabled; OnDisable removes the same handlers, so a disabled object
		/// ignores gaze.
		/// </summary>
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
				ActivateButton ();
			}
		}
		/// <summary>
		/// Look選択
		/// </summary>
		private void ActivateButton()
		{
			if (OnButtonSelected != null)
				OnButtonSelected(this);
			StartCoroutine (GetItemHand());
		}
		public IEnumerator GetItemHand ()
		{

			// Picking is ignored until a mode has been chosen.
			if (!GameSystem.CheckManual) {
				yield break;//スタートボタンが押されていないなら処理しない
			}
			audioSource.PlayOneShot (m_ClickSE);



			// Only one tool is held at a time, so the previous one is hidden first.
			if (GameSystem.Item != null) {
				GameSystem.Item.SetActive (false);
			}
			GameObject item = GameController.Hand.transform.FindChild (m_ItemName).gameObject;
			GameObject move_item = Instantiate (m_MoveItem, transform.position, Quaternion.identity) as GameObject;
			// The copy flies from 1 unit in front of this object to the hand tool in 0.1 s; then
			// it is destroyed and the real hand tool is shown.
			moveToPath[0] = transform.position + Vector3.forward * 1;
			moveToPath[1] = item.transform.position;
			iTween.MoveTo(move_item,iTween.Hash("path",moveToPath,"time",0.1f,"easetype",iTween.EaseType.easeOutQuad));
			yield return new WaitForSeconds (0.1f);
			Destroy (move_item);
			item.SetActive (true);
			GameSystem.Item = item;
		}

	}
}
