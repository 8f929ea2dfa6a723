/*
 * Handles a gaze-and-click on the meat box. Once GameSystem.CheckManual is true and fewer than
 * m_MeatMaxCount patties are active, it either revives a GameSystem.MeatList entry whose status is
 * 3 or instantiates a new m_Meat under the "Meats" object and appends it. GameSystem.MeatCount and
 * MeatList are shared with VRMeatController, which decrements the count and writes status 3 when a
 * patty is taken or discarded. Each new patty gets its list index through SetId, and every path
 * that adds a patty also turns on the grill smoke.
 */
using System;
using VRStandardAssets.Utils;
using UnityEngine;
using Burger.Utils;

namespace Burger.Main
{
    /// <summary>
    /// 肉箱クリック処理
    /// </summary>
    public class VRMeatBoxController : MonoBehaviour
    {
        public VRInteractiveItem m_InteractiveItem;             // Reference to the VRInteractiveItem on this object.
        /// <summary>
        /// Cap on active patties, compared against GameSystem.MeatCount rather than the list
        /// length, so slots freed by VRMeatController make room again.
        /// </summary>
        public int m_MeatMaxCount = 12;                         // 肉最大数
        public GameObject m_Meat;                               // 生焼けオブジェクト
        public GameObject m_GrillParticle;                      // 煙
        
        private bool m_GazeOver;                                // Whether the user is looking at the VRInteractiveItem currently.

        public event Action<VRMeatBoxController> OnButtonSelected;                // This event is triggered when the selection of the button has finished.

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

        private void ActivateButton()
        {
            // If anything is subscribed to the OnButtonSelected event, call it.
            if (OnButtonSelected != null)
                OnButtonSelected(this);

            SetMeat();

        }

        private void SetMeat()
        {

            //マニュアルが置いてあるか
            if (!GameSystem.CheckManual)
            {
                return;
            }

            if (GameSystem.MeatCount >= m_MeatMaxCount)
            {
                return;
            }


            // Reuses the first entry with status 3, the value VRMeatController writes on pick-up
            // or discard. That entry is reset to Fresh, lifted one unit, shown again and
            // timestamped, and no new object is created.
            if (GameSystem.MeatList.Count > 0)
            {
                foreach (Meat meat in GameSystem.MeatList)
                {
                    if (meat.Status == 3)
                    {
                        meat.Status = (int)MeatStatus.Fresh;
                        meat.MeatObj.transform.position = meat.MeatObj.transform.position + Vector3.up * 1;
                        meat.MeatObj.SetActive(true);
                        GameSystem.MeatCount +=1 ;
                        meat.LastCheckTime = DateTime.Now;
                        GrillParticleStart();
                        return;
                    }
                }
            }

            //肉生成
            //新規ではない流れのときはここは通らない
            Vector3 entry = GameObject.Find("Meats").transform.position;

            // Placement depends on the list length. The first patty sits at the Meats origin, and
            // the seventh (Count 6) starts a second row one unit forward of it. Every other patty
            // goes one unit left and one unit up from the last entry's current position; for
            // example, Count 3 places it beside MeatList[2].
            switch(GameSystem.MeatList.Count)
            {
                case 0:
                    break;
                case 6:
                    entry = entry + Vector3.forward * 1;

                    break;
                default:

                    entry = GameSystem.MeatList[GameSystem.MeatList.Count - 1].MeatObj.transform.position + Vector3.left * 1;
                    entry = entry + Vector3.up * 1;

                    break;
            }

            GameObject meatAdd = Instantiate(m_Meat, entry, Quaternion.identity) as GameObject;

            meatAdd.name = "Meat" + GameSystem.MeatCount.ToString();
            meatAdd.transform.parent = GameObject.Find("Meats").transform;
            // Count is read before the Add below, so the id equals the index this patty gets in
            // MeatList, which VRMeatController uses to look up its status.
            meatAdd.GetComponent<VRMeatController>().SetId(GameSystem.MeatList.Count);

            GameSystem.MeatCount +=1 ;
            GameSystem.MeatList.Add(new Meat() { MeatObj = meatAdd, Status = (int)MeatStatus.Fresh, LastCheckTime = DateTime.Now });

            GrillParticleStart();

        }

        /// <summary>
        /// Only switches the smoke on; VRMeatController turns it off when MeatCount reaches zero.
        /// </summary>
        private void GrillParticleStart()
        {
            if (!m_GrillParticle.activeInHierarchy)
            {
                m_GrillParticle.SetActive(true);
            }
        }

    }
}
