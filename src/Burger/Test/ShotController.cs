/*
 * Each left mouse press casts a ray from the screen centre, up to 1000 units, and reads the tag of
 * the first collider hit, unless GameSystem.GameOverFlag is set. A flag set on each press blocks
 * repeat presses; Update clears it once more than allowTime has passed since the press.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Burger.Main;
using Burger.Utils;

namespace Burger.Test
{
    public class ShotController : MonoBehaviour
    {
        /// <summary>
        /// レティクル・矢印を表示する中心位置
        /// </summary>
        private Vector3 center;
        /// <summary>
        /// リロードボタン（矢印が）押されたかどうか
        /// </summary>
        private bool isPushReloadButton = false;


        /// <summary>
        /// Zero-length window: the flag is cleared on the first later Update in which DateTime.Now
        /// has advanced.
        /// </summary>
        private System.TimeSpan allowTime = new System.TimeSpan(0,0,0);
        private TimeSpan pastTime;
        private DateTime reloadTime;

        /// <summary>
        /// タグ・メッシュ状態に対する処理
        /// </summary>
        static Dictionary<string, int> dw;


        // Use this for initialization
        void Start()
        {
            // Set once from the screen size using integer division; for example, 1920x1080 gives
            // (960, 540). A later resolution change is not picked up.
            center = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
        }

        // Update is called once per frame
        void Update()
        {
            if (GameSystem.GameOverFlag)
            {
                return;
            }

            // The check runs before the click test, so a press in the same frame the flag is
            // cleared is accepted.
            if (isPushReloadButton)
            {
                //リロードからの経過時間 を 計算

                pastTime = DateTime.Now - reloadTime;

                //許容時間を経っていたら、ボタンactiveにする
                if(pastTime > allowTime)
                {
                    isPushReloadButton = false;
                }

            }

            if (Input.GetMouseButtonDown(0))
            {
                OnClickButton();
            }

        }

        /// <summary>
        /// リロードボタンクリック時
        /// </summary>
        private void OnClickButton()
        {
            // 変数
            Ray ray;
            RaycastHit hit = new RaycastHit();

            //二重押し防止
            if (isPushReloadButton)
            {
                return;
            }
            // The flag is set before the raycast, but reloadTime is stamped at the end, so elapsed
            // time is measured from after the hit lookup.
            isPushReloadButton = true;



            // メインカメラから画面中央にレイを飛ばす
            ray = Camera.main.ScreenPointToRay(center);
            GameObject clicked;

            if (Physics.Raycast(ray, out hit, 1000f))
            {
                clicked = hit.collider.gameObject;
            }
            else
            {
                clicked = null;
            }

            // ヒットしたら
            if (clicked != null)
            {
                switch (clicked.tag)
                {
                    case "MeatBox":
                        break;
                    case "Meat":
                        break;
                    case "Toaster":
                        break;
                    case "Hamburger":
                        break;
                    case "Cheese":
                        break;
                    case "TomatoBox":
                        break;
                    case "LettuceBox":
                        break;
                    case "VansBottom":
                        break;
                    case "DustBox":
                        break;
                }
            }

            //時間取得
            reloadTime = DateTime.Now;


        }
    }
}
