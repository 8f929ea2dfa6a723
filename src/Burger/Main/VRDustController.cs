using System;
using VRStandardAssets.Utils;
using UnityEngine;
using Burger.Utils;

namespace Burger.Main
{
    /// <summary>
    /// ゴミ箱クリック処理
    /// </summary>
    public class VRDustController : MonoBehaviour
    {
        public VRInteractiveItem m_InteractiveItem;             // Reference to the VRInteractiveItem on this object.
        public GameObject m_Description;                      // 取扱説明書オブジェクト
        
        private bool m_GazeOver;                                // Whether the user is looking at the VRInteractiveItem currently.

        public event Action<VRDustController> OnButtonSelected;                // This event is triggered when the selection of the button has finished.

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
            // If the user is looking at the rendering of the scene when the button is pressed then call Activate.
            if (m_GazeOver)
            {
                ActivateButton();
            }
        }

        /// <summary>
        /// Raises OnButtonSelected, then discards the held item.
        /// </summary>
        private void ActivateButton()
        {
            // If anything is subscribed to the OnButtonSelected event, call it.
            if (OnButtonSelected != null)
                OnButtonSelected(this);

            DustItem();

        }

        /// <summary>
        /// Discards the held item and hides the manual; does nothing until GameSystem.CheckManual
        /// is true.
        /// </summary>
        private void DustItem()
        {

            //マニュアルが置いてあるか
            if (!GameSystem.CheckManual)
            {
                return;
            }

            //取説説明
            if (m_Description.activeSelf)
            {
                // The manual is hidden before the held item is cleared, so one click does both.
                m_Description.SetActive(false);
            }

            //アイテム持ってるか
            if (GameSystem.Item != null)
            {
                // The held object is only deactivated, not destroyed, and the hand is emptied by
                // nulling GameSystem.Item.
                GameSystem.Item.SetActive(false);
                GameSystem.Item = null ;
            }


        }

    }
}
