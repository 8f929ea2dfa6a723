/*
 * Handles a gaze-and-click on one patty on the grill, keyed by the Id that VRMeatBoxController
 * assigns as its index in GameSystem.MeatList. Clicking a grilling patty tweens it toward the
 * hand's itemMeat child; after the same 0.1 seconds it shows that hand item, records it in
 * GameSystem.Item and destroys the patty. Clicking a burnt patty just hides it. Both paths lower
 * GameSystem.MeatCount, set the list entry to status 3 so the box can reuse the slot, and turn off
 * the grill smoke when no patties remain.
 */
using System;
using VRStandardAssets.Utils;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Burger.Utils;

namespace Burger.Main
{
    /// <summary>
    /// 通常の肉クリック処理
    /// </summary>
    public class VRMeatController : MonoBehaviour
    {
        public VRInteractiveItem m_InteractiveItem;             // Reference to the VRInteractiveItem on this object.

        private GameObject itemMeat;                            // 手に持っている生焼けオブジェクト
        /// <summary>
        /// Index into GameSystem.MeatList, set by SetId right after instantiation; it stays 0 if
        /// SetId is never called.
        /// </summary>
        private int Id;                                         // 肉番号

        // 置く・取る音
        public AudioClip m_PutSE;
        public AudioClip m_PickSE;
        AudioSource audioSource;
        
        private bool m_GazeOver;                                // Whether the user is looking at the VRInteractiveItem currently.
        /// <summary>
        /// Two-point iTween path, running from the patty's position to the hand item's position.
        /// </summary>
        Vector3[] moveToPath = new Vector3[2];



        public event Action<VRMeatController> OnButtonSelected;                     // This event is triggered when a button has been selected.

        void Start()
        {
            // Uses the shared source on the ActiveSE object rather than one on this patty. This
            // way the pick sound started just before Destroy in MoveOff plays on an object that
            // survives.
            audioSource = GameObject.Find("ActiveSE").GetComponent<AudioSource>();
        }

        void OnCollisionEnter()
        {

            audioSource.PlayOneShot(m_PutSE);

        }

        private void OnEnable()
        {
            m_InteractiveItem.OnOver += HandleOver;
            m_InteractiveItem.OnOut += HandleOut;
            m_InteractiveItem.OnClick += HandleSelectionComplete;
        }

        private void OnDisable()
        {
            m_InteractiveItem.OnOver -= HandleOver;
            m_InteractiveItem.OnOut -= HandleOut;
            m_InteractiveItem.OnClick -= HandleSelectionComplete;
        }

        private void HandleOver()
        {
            m_GazeOver = GameController.HandleOver();
        }

        private void HandleOut()
        {
            m_GazeOver = GameController.HandleOut();
        }


        private void HandleSelectionComplete()
        {
            // If the user is looking at this object when the button is pressed then activate it.
            if (m_GazeOver)
            {
                ActivateButton();

            }
        }

        IEnumerator MoveOff()
        {

            // Waits out the 0.1 second tween started alongside this coroutine before swapping the
            // flying patty for the hand item.
            yield return new WaitForSeconds(0.1f);
            this.itemMeat.SetActive(true);

            GameSystem.Item = itemMeat;
            GameSystem.MeatCount = GameSystem.MeatCount - 1;
         

            GameSystem.MeatList[Id].Status = 3;
            audioSource.PlayOneShot(m_PickSE);


            if (GameSystem.MeatCount == 0)
            {
                GameObject.FindWithTag("GrillParticle").gameObject.SetActive(false);
            }

            Destroy(gameObject);
        }

        public void getMeat()
        {

            // A grilled patty is picked up into the hand; a burnt one is removed without being
            // held; other statuses ignore the click.
            switch (GameSystem.MeatList[Id].Status)
            {
                case (int)MeatStatus.Grilling:

                    // Any previously held item is hidden first, and GameSystem.Item is replaced in
                    // MoveOff, so the hand shows only the new patty.
                    if(GameSystem.Item != null)
                    {
                        GameSystem.Item.SetActive(false);
                    }
                    itemMeat = GameController.Hand.transform.FindChild("itemMeat").gameObject;

                    this.moveToPath[0] = this.gameObject.transform.position;
                    this.moveToPath[1] = this.itemMeat.transform.position;
                    StartCoroutine(MoveOff());
                    iTween.MoveTo(gameObject, iTween.Hash(
                            "path", this.moveToPath,
                            "time",0.1f,
                            "easetype", iTween.EaseType.easeOutQuad
                           )
                           );

                    break;

                case (int)MeatStatus.Burnt:
                    GameSystem.MeatCount = GameSystem.MeatCount - 1;
                    GameSystem.MeatList[Id].Status = 3;
                    if (GameSystem.MeatCount == 0)
                    {
                        GameObject.FindWithTag("GrillParticle").gameObject.SetActive(false);
                    }
                    // Deactivated rather than destroyed, so VRMeatBoxController can later
                    // reactivate this same object for the status-3 slot.
                    gameObject.SetActive(false);

                    break;
            }

        }

        public void SetId(int i)
        {
            Id = i;
        }

        private void ActivateButton()
        {
            // If anything is subscribed to the OnButtonSelected event, call it.
            if (OnButtonSelected != null)
                OnButtonSelected(this);


            getMeat();

        }
    }
}
