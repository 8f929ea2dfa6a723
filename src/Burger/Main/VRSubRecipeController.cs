/*
 * Turns a gaze and click on a VAN's button into the closing step of a burger. While enabled, it
 * hooks VRInteractiveItem events; HandleOver and HandleOut keep m_GazeOver from GameController,
 * and a click acts only while it is true. The click raises OnButtonSelected, then SetVansTop reads
 * the part counters from the VAN's VRRecipeController and maps them to a recipe constant. On a
 * match, it places the top bun and writes that constant to Status, so the VAN's next SetDress
 * serves the burger.
 */
using System;
using UnityEngine;
using VRStandardAssets.Utils;
using Burger.Utils;

//　VANに配置できるバーガーのボタンを制御しているクラス
namespace Burger.Main
{
  public class VRSubRecipeController : MonoBehaviour
  {
    public VRInteractiveItem m_InteractiveItem;
    public GameObject DressVansTop;           // 組み上げたバーガーのバンズ
    int Id;                                   // VANのID
    public AudioClip m_PutSE;                 // バーガーを手持ちから置いたときに再生するSE
    private AudioSource audioSource;
    private bool m_GazeOver;

    /// <summary>
    /// Raised on every accepted click, before the counts are checked, even when they match no
    /// recipe.
    /// </summary>
    public event Action<VRSubRecipeController> OnButtonSelected;  // ボタンが注視して発火するイベント

    void Start()
    {
      audioSource = GetComponent<AudioSource>();
    }

    // 組み上げたバーガーの最上位のバンズが置かれた時・バーガーがほかのバーガーに重ねられた時に音が再生される
    void OnCollisionEnter()
    {
      // Plays on any collision entering this object's collider.
      audioSource.PlayOneShot(m_PutSE);
    }

    private void OnEnable()
    {
      // Subscribing here and unsubscribing in OnDisable keeps a single set of handlers while
      // active; hiding the button at the end of SetVansTop removes them.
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

    // 注視した時のイベント
    private void HandleOver()
    {
      m_GazeOver = GameController.HandleOver();
    }

    // 注視が外れたタイミングのイベント
    private void HandleOut()
    {
      m_GazeOver = GameController.HandleOut();
    }

    // 注視中にクリックされた時のイベント
    private void HandleSelectionComplete()
    {
      // Clicks that arrive without an active gaze are ignored.
      if (m_GazeOver)
      {
        ActivateButton();
      }
    }

    // 注視完了時のバーガー組み上げ処理
    // このボタンを注視完了するとVANにバーガーが置かれる
    private void ActivateButton()
    {
      // ボタンが注視完了されたイベントを発火
      if (OnButtonSelected != null)
      {
        OnButtonSelected(this);
      }

      // バーガー組み上げ処理
      SetVansTop();
    }

    // バーガー組み上げ処理
    // VANごとのパテの数、チーズの数、トマトの数、レタスの数により、
    // バーガーの状態を決定
    void SetVansTop()
    {
      // Id must be set through SetId first; it selects both this VAN's Hamburger object and its
      // Status.
      GameObject TargetVans = GameSystem.VansList[Id].Hamburger;
      VRRecipeController recipeController = TargetVans.GetComponent<VRRecipeController>();

      // パテ、チーズ、トマト、レタスの数でバーガーの状態を判定
      int meat_cnt = recipeController.GetMeatCount();
      int cheese_cnt = recipeController.GetCheeseCount();
      int tomato_cnt = recipeController.GetTomatoCount();
      int lettuce_cnt = recipeController.GetLettuceCount();

      // A value of 0 means no recipe. The conditions below are mutually exclusive, so at most one
      // assigns.
      int set_vans_num = 0;

      // バンズのみ
      if (meat_cnt == 1 && cheese_cnt == 0 && tomato_cnt == 0 && lettuce_cnt == 0)
      {
        set_vans_num = Const.BURGER;       // バーガー
      }
      else if (meat_cnt == 1 && cheese_cnt == 1 && tomato_cnt == 0 && lettuce_cnt == 0)
      {
        set_vans_num = Const.BURGER_C;     // バーガー（よくばり）
      }
      else if (meat_cnt == 2 && cheese_cnt == 0 && tomato_cnt == 0 && lettuce_cnt == 0)
      {
        set_vans_num = Const.BURGER_D;     // ワイルドバーガー
      }
      else if (meat_cnt == 2 && cheese_cnt == 2 && tomato_cnt == 0 && lettuce_cnt == 0)
      {
        // With cheese present, its count must equal the patties: meat 2 with cheese 1 matches
        // nothing, leaving 0.
        set_vans_num = Const.BURGER_D_C;   // ワイルドバーガー（よくばり）
      }

      // バンズ・トマトのみ
      if (meat_cnt == 1 && cheese_cnt == 0 && tomato_cnt == 1 && lettuce_cnt == 0)
      {
        set_vans_num = Const.TOMATO;       // トマトバーガー
      }
      else if (meat_cnt == 1 && cheese_cnt == 1 && tomato_cnt == 1 && lettuce_cnt == 0)
      {
        set_vans_num = Const.TOMATO_C;     // トマトバーガー（よくばり）
      }
      else if (meat_cnt == 2 && cheese_cnt == 0 && tomato_cnt == 1 && lettuce_cnt == 0)
      {
        set_vans_num = Const.TOMATO_D;     // トマトワイルド
      }
      else if (meat_cnt == 2 && cheese_cnt == 2 && tomato_cnt == 1 && lettuce_cnt == 0)
      {
        set_vans_num = Const.TOMATO_D_C;   // トマトワイルド（よくばり）
      }

      // バンズ・レタスのみ
      if (meat_cnt == 1 && cheese_cnt == 0 && tomato_cnt == 0 && lettuce_cnt == 1)
      {
        set_vans_num = Const.LETTUCE;       // ベジタブルバーガー
      }
      else if (meat_cnt == 1 && cheese_cnt == 1 && tomato_cnt == 0 && lettuce_cnt == 1)
      {
        set_vans_num = Const.LETTUCE_C;     // ベジタブルバーガー（よくばり）
      }
      else if (meat_cnt == 2 && cheese_cnt == 0 && tomato_cnt == 0 && lettuce_cnt == 1)
      {
        set_vans_num = Const.LETTUCE_D;     // ベジタブルワイルド
      }
      else if (meat_cnt == 2 && cheese_cnt == 2 && tomato_cnt == 0 && lettuce_cnt == 1)
      {
        set_vans_num = Const.LETTUCE_D_C;   // ベジタブルワイルド（よくばり）
      }

      // バンズ・トマト・レタスのみ
      if (meat_cnt == 1 && cheese_cnt == 0 && tomato_cnt == 1 && lettuce_cnt == 1)
      {
        set_vans_num = Const.FRESH;       // フレッシュバーガー
      }
      else if (meat_cnt == 1 && cheese_cnt == 1 && tomato_cnt == 1 && lettuce_cnt == 1)
      {
        set_vans_num = Const.FRESH_C;     // フレッシュバーガー（よくばり）
      }
      else if (meat_cnt == 2 && cheese_cnt == 0 && tomato_cnt == 1 && lettuce_cnt == 1)
      {
        set_vans_num = Const.FRESH_D;     // フレッシュデラックス
      }
      else if (meat_cnt == 2 && cheese_cnt == 2 && tomato_cnt == 1 && lettuce_cnt == 1)
      {
        set_vans_num = Const.FRESH_D_C;   // フレッシュデラックス（よくばり）
      }

      // With no match, nothing changes and the button stays, so parts can still be added or popped
      // before pressing again.
      if (set_vans_num > 0)
      {
        // 組み上げたバーガーのバンズを表示
        Vector3 pos = recipeController.lastDressItem().transform.position + Vector3.up * 0.5f;
        // The top bun is created once per VAN and shown again on later burgers, 0.5 units above
        // the highest visible piece.
        if (GameSystem.VansList[Id].VansTop2 != null)
        {
          // オブジェクトが生成済みの場合は再表示
          GameSystem.VansList[Id].VansTop2.transform.position = pos;
          GameSystem.VansList[Id].VansTop2.SetActive(true);
        }
        else
        {
          // 組み上げたバーガーのバンズを配置
          GameObject obj = Instantiate(DressVansTop, pos, DressVansTop.transform.rotation) as GameObject;
          // Parented under the VAN so that CheckOrderBurger hides it together with the other
          // pieces.
          obj.transform.parent = TargetVans.transform;
          obj.name = "DressVansTop";
          GameSystem.VansList[Id].VansTop2 = obj;
        }

        // VANにバーガーのステータスを設定
        GameSystem.VansList[Id].Status = set_vans_num;

        // 注視イベントを除去
        HandleOut();

        // 配置が終わったボタンを非表示に
        gameObject.SetActive(false);
      }
    }

    // VANのIDを設定
    public void SetId(int i)
    {
      // Must match the Id given to this VAN's VRRecipeController so both read the same VansList
      // entry.
      Id = i;
    }
  }
}
