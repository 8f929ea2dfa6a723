/*
 * Keeps a bun on every plate. StartPopup clones the m_Vans template onto each plate, registers
 * each clone in GameSystem.VansList with its list index as id, and gives that id to the bun and to
 * its VansTop child. Once GameSystem.CheckManual is set and until GameOverFlag, Update returns any
 * bun whose Status is -1 to the plate with its id and reinitialises it. Ids match plate indexes
 * only when StartPopup began with an empty VansList.
 */
using System.Collections.Generic;
using UnityEngine;
using Burger.Utils;

namespace Burger.Main
{
    /// <summary>
    /// トースター処理
    /// </summary>
    public class VRToasterController : MonoBehaviour
    {
        public GameObject m_Vans;                               // バンズ（VRRecipeController付き）
        public List<Transform> m_Plates = new List<Transform>(); // お皿（最大4枚）

        /// <summary>
        /// モード選択時に全てのお皿へバンズを置く
        /// </summary>
        public void StartPopup()
        {
            foreach (Transform plate in m_Plates)
            {
                // VANのIDはVansListの番号
                int id = GameSystem.VansList.Count;
                // The clone takes the plate's position but the template's rotation.
                GameObject vans = Instantiate(m_Vans, plate.position, m_Vans.transform.rotation) as GameObject;
                vans.name = "Vans" + id.ToString();
                GameSystem.VansList.Add(new Vans() { Hamburger = vans });

                VRRecipeController recipe = vans.GetComponent<VRRecipeController>();
                recipe.SetId(id);
                vans.transform.FindChild("VansTop").GetComponent<VRSubRecipeController>().SetId(id);
                recipe.InitData();
                GameSystem.VansCount++;
            }
        }

        /// <summary>
        /// 提供・廃棄されたVAN（Status -1）のお皿に新しいバンズを出す
        /// </summary>
        void Update()
        {
            if (!GameSystem.CheckManual || GameSystem.GameOverFlag)
            {
                return;
            }
            // Ids beyond the plate count are never checked; with four plates only ids 0 to 3
            // respawn.
            for (int id = 0; id < GameSystem.VansList.Count && id < m_Plates.Count; id++)
            {
                Vans vans = GameSystem.VansList[id];
                if (vans.Status != -1)
                {
                    continue;
                }
                // お皿の上に戻し、下のバンズと上のバンズのボタンを再表示
                vans.Hamburger.transform.position = m_Plates[id].position;
                vans.Hamburger.transform.FindChild("VansBottom").gameObject.SetActive(true);
                vans.Hamburger.transform.FindChild("VansTop").gameObject.SetActive(true);
                vans.Hamburger.GetComponent<VRRecipeController>().InitData();
                GameSystem.VansCount++;
            }
        }
    }
}
