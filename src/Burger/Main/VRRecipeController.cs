/*
 * Builds one burger on one VAN plate and serves it. SetDress drives the flow. While the VAN's
 * Status is 0 or below, it either stacks the held hand item on top through SetMeat, SetCheese,
 * SetTomato or SetLettuce, or, with an empty hand, pops the top piece back into the hand through
 * ReturnItem. Once Status is positive, it runs CheckOrderBurger to match, score and serve an
 * order. Per-VAN piece objects and Status live in GameSystem.VansList[Id], shared with
 * VRSubRecipeController, which reads the counters here to choose the recipe; SetId must run first,
 * and InitData resets the counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Burger.Utils;

namespace Burger.Main
{
  public class VRRecipeController : MonoBehaviour
  {
    // VAN上のパーツ種別
    const int ITEM_TOP = 0;             // パン
    /// <summary>
    /// These values double as the item_number that ReturnItem switches on; ITEM_TOP falls to its
    /// default case, so the bottom bun is never handed back.
    /// </summary>
    const int ITEM_MEAT = 1;            // パテ
    const int ITEM_CHEESE = 2;          // チーズ
    const int ITEM_TOMATO = 3;          // トマト
    const int ITEM_LETTUCE = 4;         // レタス

    public GameObject MeatBlock;		// パテのパーツ
    public GameObject Cheese;			// チーズのパーツ
    public GameObject TomatoBlock;		// トマトのパーツ
    public GameObject LettuceBlock;		// レタスのパーツ
    /// <summary>
    /// These prefabs are copied only for the short flight from the plate back to the hand, and each
    /// copy is destroyed once it arrives.
    /// </summary>
    public GameObject m_ReturnMeat;		// T庫に戻す際に移動するパーツ（パテ）
    public GameObject m_ReturnCheese;	// T庫に戻す際に移動するパーツ（チーズ）
    public GameObject m_ReturnTomato;	// T庫に戻す際に移動するパーツ（トマト）
    public GameObject m_ReturnLettuce;	// T庫に戻す際に移動するパーツ（レタス）
    /// <summary>
    /// Id indexes GameSystem.VansList and is set through SetId; it is 0 until then, and every state
    /// read or write below goes through it.
    /// </summary>
    int Id;                             // VANのID（0～3）
    /// <summary>
    /// The counters rise in the Set methods and fall in ReturnItem; SetDress caps them at two
    /// patties, two cheese, one tomato and one lettuce.
    /// </summary>
    int meat_cnt;                       // VAN上のパテの数
    int cheese_cnt;                     // VAN上のチーズの数
    int tomato_cnt;                     // VAN上のトマトの数
    int lettuce_cnt;                    // VAN上のレタスの数
    /// <summary>
    /// last_item is the kind of piece now on top; it decides which parts SetDress lets through next
    /// and which counter ReturnItem lowers when that piece is popped.
    /// </summary>
    int last_item;                      // VAN上の最新のパーツ
    /// <summary>
    /// Pieces are kept in stacking order, so the last entry is the one popped by an empty-hand
    /// SetDress.
    /// </summary>
    List<GameObject> DressItem = new List<GameObject>();    // バーガー生成時の部品リスト
    public AudioClip m_CashierSE;       // レジ音
    private AudioSource activeSE;       // レジ音再生用
    private GameController gameController; // ゲーム進行管理コントローラー
    
    /// <summary>
    /// Needs scene objects named GameController and ActiveSE; CheckOrderBurger uses both
    /// references.
    /// </summary>
    void Start()
    {
      // ゲーム進行管理コントローラーを取得
      gameController = GameObject.Find("GameController").GetComponent<GameController>();

      // レジ音再生用オブジェクトを取得
      activeSE = GameObject.Find("ActiveSE").GetComponent<AudioSource>();
    }

    // バーガーの組み立て処理
    public void SetDress()
    {
      // A positive Status means the burger was closed with a recipe number, so this press serves
      // it; 0 from InitData and -1 after serving both fall through to building.
      if (GameSystem.VansList[Id].Status > 0)
      {
        StartCoroutine(CheckOrderBurger());
      }
      else
      {
        if (GameSystem.Item != null)
        {
          // ハンドに部品をもっている場合
          switch (last_item)
          {
            // Only a patty can go on the bare bun: SetMeat ignores any other held item, which then
            // stays in the hand.
            case ITEM_TOP:
              SetMeat();
              break;
            case ITEM_MEAT:
              // A held item that matches no branch in this case is left in the hand unchanged.
              if (GameSystem.Item.name == "itemMeat" && meat_cnt < 2)
              {
                SetMeat();
              }
              else if (GameSystem.Item.name == "itemCheese" && cheese_cnt < 2)
              {
                // Because && binds tighter than ||, this reads as (meat 2 and cheese 1) or meat 1.
                // For example, meat, meat, then cheese gives meat_cnt 2 and cheese_cnt 0, so the
                // cheese is refused.
                if (meat_cnt == 2 && cheese_cnt == 1 || meat_cnt == 1) SetCheese();
              }
              else if (GameSystem.Item.name == "itemTomato" && tomato_cnt == 0)
              {
                SetTomato();
              }
              else if (GameSystem.Item.name == "itemLettuce" && lettuce_cnt == 0)
              {
                SetLettuce();
              }
              break;
            // There is no cheese branch here, so cheese never lands directly on cheese.
            case ITEM_CHEESE:
              if (GameSystem.Item.name == "itemMeat" && meat_cnt < 2)
              {
                SetMeat();
              }
              else if (GameSystem.Item.name == "itemTomato" && tomato_cnt == 0)
              {
                SetTomato();
              }
              else if (GameSystem.Item.name == "itemLettuce" && lettuce_cnt == 0)
              {
                SetLettuce();
              }
              break;
            // Unlike the patty case, cheese on tomato is limited only by cheese_cnt < 2.
            case ITEM_TOMATO:
              if (GameSystem.Item.name == "itemMeat" && meat_cnt < 2)
              {
                SetMeat();
              }
              else if (GameSystem.Item.name == "itemCheese" && cheese_cnt < 2)
              {
                SetCheese();
              }
              else if (GameSystem.Item.name == "itemLettuce" && lettuce_cnt == 0)
              {
                SetLettuce();
              }
              break;
            case ITEM_LETTUCE:
              if (GameSystem.Item.name == "itemMeat" && meat_cnt < 2)
              {
                SetMeat();
              }
              else if (GameSystem.Item.name == "itemCheese" && cheese_cnt < 2)
              {
                SetCheese();
              }
              else if (GameSystem.Item.name == "itemTomato" && tomato_cnt == 0)
              {
                SetTomato();
              }
              break;
          }
        }
        else // ハンドになにももたない場合
        {
          // With only the bun left, DressItem is empty and an empty-handed press does nothing.
          if (DressItem.Count > 0)
          {
            // 組み立てている途中のバーガーの一番上のパーツを除去しTから取り出す
            GameObject last_put_item = DressItem[DressItem.Count - 1];
            last_put_item.SetActive(false);
            // StartCoroutine runs ReturnItem up to its first yield at once, so the counter drop
            // and the new GameSystem.Item are already set before the list is trimmed.
            StartCoroutine(ReturnItem(last_item, last_put_item.transform.position));
            DressItem.Remove(last_put_item);

            if (DressItem.Count == 0)   // 一番下のパンだけになった場合
            {
              last_item = ITEM_TOP;    // 最新のアイテムをパンに変更
            }
            else
            {
              GameObject item = DressItem[DressItem.Count - 1];
              string last_item_name = item.name;
              // last_item is recomputed from the new top piece's name, which the Set methods
              // assign when they create objects.
              switch (last_item_name)
              {
                case "Meat1":
                case "Meat2":
                  last_item = ITEM_MEAT;
                  break;
                case "Cheese1":
                case "Cheese2":
                  last_item = ITEM_CHEESE;
                  break;
                case "Tomato":
                  last_item = ITEM_TOMATO;
                  break;
                case "Lettuce":
                  last_item = ITEM_LETTUCE;
                  break;
              }
            }
          }
        }
      }
    }

    // お皿からバーガーのパーツを取り出す処理
    IEnumerator ReturnItem(int item_number, Vector3 move_from)
    {
      Vector3[] move_pos = new Vector3[2];
      GameObject move_item, item;
      // Picks the flight prefab and hand child by kind and lowers that counter.
      switch (item_number)
      {
        case ITEM_MEAT:
          move_item = m_ReturnMeat;
          item = GameController.Hand.transform.FindChild("itemMeat").gameObject;
          meat_cnt--;
          break;
        case ITEM_CHEESE:
          move_item = m_ReturnCheese;
          item = GameController.Hand.transform.FindChild("itemCheese").gameObject;
          cheese_cnt--;
          break;
        case ITEM_TOMATO:
          move_item = m_ReturnTomato;
          item = GameController.Hand.transform.FindChild("itemTomato").gameObject;
          tomato_cnt--;
          break;
        case ITEM_LETTUCE:
          move_item = m_ReturnLettuce;
          item = GameController.Hand.transform.FindChild("itemLettuce").gameObject;
          lettuce_cnt--;
          break;
        default:
          yield break;
      }
      // The hand item becomes current before the flight starts, although it is only shown after
      // the 0.1 s wait.
      GameSystem.Item = item;
      move_pos[0] = move_from;
      move_pos[1] = item.transform.position;
      move_item = Instantiate(move_item, move_from, Quaternion.identity) as GameObject;
      // The 0.1 s linear tween matches the wait below, so the copy is destroyed as it reaches the
      // hand item's position.
      iTween.MoveTo(move_item, iTween.Hash("path", move_pos, "time", 0.1f, "easetype", iTween.EaseType.linear));
      yield return new WaitForSeconds(0.1f);
      item.SetActive(true);
      Destroy(move_item);
    }

    // お皿にパテを乗せる処理
    void SetMeat()
    {
      // This check lets SetDress's ITEM_TOP case call here for any held item. Each piece is placed
      // 0.5 units above the highest visible piece; for example, a top at y 1.0 gives y 1.5.
      if (GameSystem.Item.name == "itemMeat")
      {
        // 最後に積んだパーツの位置を取得
        Vector3 put_pos = lastDressItem().transform.position + Vector3.up * 0.5f;

        // ハンドが持っているパーツを非表示にする
        GameSystem.Item.SetActive(false);
        GameSystem.Item = null;
        last_item = ITEM_MEAT;
        meat_cnt++;

        // パテのオブジェクトをオブジェクトプールから取得
        List<GameObject> use_objs = new List<GameObject>();
        // Collects the patty objects this VAN already owns; a non-null ObjectPoolCheck result is
        // reused in place instead of creating a new object.
        if (GameSystem.VansList[Id].Meat1 != null)
        {
          use_objs.Add(GameSystem.VansList[Id].Meat1);
        }
        if (GameSystem.VansList[Id].Meat2 != null)
        {
          use_objs.Add(GameSystem.VansList[Id].Meat2);
        }
        GameObject obj = GameSystem.ObjectPoolCheck(use_objs);
        if (obj != null)
        {
          // 置いたパーツを表示する
          obj.transform.position = put_pos;
          obj.SetActive(true);
          DressItem.Add(obj);
        }
        else
        {
          // パテのオブジェクトを配置
          obj = Instantiate(MeatBlock, put_pos, MeatBlock.transform.rotation) as GameObject;
          obj.transform.parent = this.transform;
          DressItem.Add(obj);
          // New patties fill Meat1 first, then Meat2; SetDress reads that name back when a piece
          // is popped.
          if (GameSystem.VansList[Id].Meat1 == null)
          {
            obj.name = "Meat1";
            GameSystem.VansList[Id].Meat1 = obj;
          }
          else
          {
            obj.name = "Meat2";
            GameSystem.VansList[Id].Meat2 = obj;
          }
        }
      }
    }

    // お皿にチーズを乗せる処理
    void SetCheese()
    {
      // Follows the same flow as SetMeat, using the Cheese1 and Cheese2 slots.
      if (GameSystem.Item.name == "itemCheese")
      {
        // 最後に積んだパーツの位置を取得
        Vector3 put_pos = lastDressItem().transform.position + Vector3.up * 0.5f;

        // ハンドが持っているパーツを非表示にする
        GameSystem.Item.SetActive(false);
        GameSystem.Item = null;
        last_item = ITEM_CHEESE;
        cheese_cnt++;

        // チーズのオブジェクトをオブジェクトプールから取得
        List<GameObject> use_objs = new List<GameObject>();
        if (GameSystem.VansList[Id].Cheese1 != null)
        {
          use_objs.Add(GameSystem.VansList[Id].Cheese1);
        }
        if (GameSystem.VansList[Id].Cheese2 != null)
        {
          use_objs.Add(GameSystem.VansList[Id].Cheese2);
        }
        GameObject obj = GameSystem.ObjectPoolCheck(use_objs);
        if (obj != null)
        {
          // 置いたパーツを表示する
          obj.transform.position = put_pos;
          obj.SetActive(true);
          DressItem.Add(obj);
        }
        else
        {
          // チーズのオブジェクトを配置
          obj = Instantiate(Cheese, put_pos, Cheese.transform.rotation) as GameObject;
          obj.transform.parent = this.transform;
          DressItem.Add(obj);
          if (GameSystem.VansList[Id].Cheese1 == null)
          {
            obj.name = "Cheese1";
            GameSystem.VansList[Id].Cheese1 = obj;
          }
          else if (GameSystem.VansList[Id].Cheese2 == null)
          {
            obj.name = "Cheese2";
            GameSystem.VansList[Id].Cheese2 = obj;
          }
        }
      }
    }

    // お皿にトマトを置く処理
    void SetTomato()
    {
      if (GameSystem.Item.name == "itemTomato")
      {
        // 最後に積んだパーツの位置を取得
        Vector3 put_pos = lastDressItem().transform.position + Vector3.up * 0.5f;

        // ハンドが持っているパーツを非表示にする
        GameSystem.Item.SetActive(false);
        GameSystem.Item = null;
        last_item = ITEM_TOMATO;
        tomato_cnt++;

        // The single tomato slot is reused only while its object is hidden; otherwise a new object
        // is made and takes over the slot.
        if (GameSystem.VansList[Id].Tomato != null && GameSystem.VansList[Id].Tomato.activeInHierarchy == false)
        {
          // オブジェクトプールにトマトのオブジェクトがある場合は表示するようにする
          GameSystem.VansList[Id].Tomato.transform.position = put_pos;
          GameSystem.VansList[Id].Tomato.SetActive(true);
          DressItem.Add(GameSystem.VansList[Id].Tomato);
        }
        else
        {
          // トマトのオブジェクトを配置
          GameObject obj = Instantiate(TomatoBlock, put_pos, TomatoBlock.transform.rotation) as GameObject;
          obj.transform.parent = this.transform;
          obj.name = "Tomato";
          DressItem.Add(obj);
          GameSystem.VansList[Id].Tomato = obj;
        }
      }
    }

    // お皿にレタスを置く処理
    void SetLettuce()
    {
      if (GameSystem.Item.name == "itemLettuce")
      {
        // 最後に積んだパーツの位置を取得
        Vector3 put_pos = lastDressItem().transform.position + Vector3.up * 0.5f;

        // ハンドが持っているパーツを非表示にする
        GameSystem.Item.SetActive(false);
        GameSystem.Item = null;
        last_item = ITEM_LETTUCE;
        lettuce_cnt++;

        // Lettuce uses the same single-slot reuse as the tomato.
        if (GameSystem.VansList[Id].Lettuce != null && GameSystem.VansList[Id].Lettuce.activeInHierarchy == false)
        {
          // オブジェクトプールにレタスのオブジェクトがある場合は表示するようにする
          GameSystem.VansList[Id].Lettuce.transform.position = put_pos;
          GameSystem.VansList[Id].Lettuce.SetActive(true);
          DressItem.Add(GameSystem.VansList[Id].Lettuce);
        }
        else
        {
          // レタスのオブジェクトを配置
          GameObject obj = Instantiate(LettuceBlock, put_pos, LettuceBlock.transform.rotation) as GameObject;
          obj.transform.parent = this.transform;
          obj.name = "Lettuce";
          DressItem.Add(obj);
          GameSystem.VansList[Id].Lettuce = obj;
        }
      }
    }

    // バーガーをセットした際に注文されたバーガーかチェックする処理
    // 対象のバーガーがある場合は、ほかのオブジェクトを非表示にしてバーガーセットを表示するように変更する
    IEnumerator CheckOrderBurger()
    {
      // 待ち時間の少ないオーダーからソート
      GameSystem.OrderList.Sort((Order limit1, Order limit2) =>
      {
        // Ascending LimitTime puts the order with the least time left first, so when several open
        // orders want this burger, the most urgent one is served.
        return limit1.LimitTime.CompareTo(limit2.LimitTime);
      });

      // 対象のオーダーを取得
      Order targetOrder = null;
      CustomerController customerController = null;
      foreach (Order check in GameSystem.OrderList)
      {
        // An order matches when its OrderNo equals the recipe number stored in Status and it is
        // not committed, removed or out of time.
        if (check.OrderNo == GameSystem.VansList[Id].Status && check.CommitFlag == false && check.RemoveFlag == false && check.LimitTime > 0)
        {
          targetOrder = check;
          customerController = check.Customer.GetComponent<CustomerController>();
          break;
        }
      }

      if (targetOrder != null)
      {
        // 商品のセットをトレーの商品置き場に配置
        GameObject TrayBurgerSet = targetOrder.Tray.transform.FindChild("hambergurSet").gameObject;
        Vector3 pos = TrayBurgerSet.transform.position + Vector3.up * 1;
        TrayBurgerSet.SetActive(true);
        TrayBurgerSet.transform.position = pos;
        List<GameObject> BurgerSetList = new List<GameObject>();
        // The null at index 0 shifts each child one place, so OrderNo indexes the list directly:
        // OrderNo 1 shows the first child.
        BurgerSetList.Add(null);
        foreach (Transform child in TrayBurgerSet.transform)
        {
          BurgerSetList.Add(child.gameObject);
          child.gameObject.SetActive(false);
        }
        BurgerSetList[targetOrder.OrderNo].SetActive(true);

        // 現在作成中のバーガーを除去
        foreach (Transform child in this.transform)
        {
          // Hides every piece on the plate, including the top bun, while leaving them in their
          // VansList slots for reuse.
          child.gameObject.SetActive(false);
        }
        this.transform.position = pos + Vector3.up * 2;

        // 店員のセリフ開始
        activeSE.PlayOneShot(m_CashierSE);
        customerController.onpuEmoSet();

        // タイムアップ用のアニメーションの再設定・消費時間アニメーションを非表示
        targetOrder.Tray.GetComponent<Animator>().SetBool("TimeupFlag", true);
        targetOrder.Tray.transform.FindChild("TimeCount").gameObject.SetActive(false);
        // Marking the order committed keeps it from matching again while this coroutine waits
        // below.
        targetOrder.CommitFlag = true;

        // 得点計算
        int score = 0;            // 得点
        bool cool_flag = false;   // クール判定：構築するまかないがクールまかないかどうかで変わる
        // Serving with more time left than CoolTime counts as cool. Combo points are added and the
        // combo grows, so Combo 3 with MaxCombo 3 becomes 4 and 4; otherwise the combo resets to
        // 0.
        if (targetOrder.LimitTime > targetOrder.CoolTime)
        {
          // クール判定
          // コンボ加点
          score += gameController.getComboAddPoint();
          GameSystem.Combo++;
          if (GameSystem.Combo > GameSystem.MaxCombo) GameSystem.MaxCombo = GameSystem.Combo;
          cool_flag = true;
        }
        else
        {
          GameSystem.Combo = 0;
        }
        score += gameController.CalScore(GameSystem.VansList[Id]);    // VANのコンポーネントくっつくのでVanを渡して計算
        GameSystem.Score += score;                  // 算出したスコアを加算

        // エフェクトの出現
        GameObject effect = targetOrder.Tray.transform.FindChild("Eff_ItemGetShine").gameObject;
        // Each yield waits for the whole GameController coroutine, so the effect, score popup and
        // scoreboard update happen one after another.
        yield return StartCoroutine(gameController.EffectStart(effect));

        // 得点アニメーション・追加のサウンドを再生
        yield return StartCoroutine(gameController.PopupScore(score.ToString(), TrayBurgerSet, cool_flag));

        // スコアボードに得点を反映
        gameController.setScoreBoard();

        // まかない提供完了時のアニメーションを設定
        targetOrder.Customer.GetComponent<Animator>().SetBool("CommitFlag", true);

        yield return new WaitForSeconds(0.5f);
        effect.SetActive(false);
        targetOrder.Tray.SetActive(false);

        // The served set is shown again on the customer's own tray, chosen with the same
        // null-offset index.
        GameObject customer_tray = targetOrder.Customer.transform.FindChild("Tray").gameObject;
        SpriteRenderer order_img = customer_tray.transform.FindChild("Order").GetComponent<SpriteRenderer>();
        customer_tray.SetActive(true);
        customer_tray.GetComponent<Animator>().SetBool("TimeupFlag", true);
        customer_tray.transform.FindChild("TimeCount").gameObject.SetActive(false);
        order_img.sprite = gameController.getBurgerImage(targetOrder.OrderNo);
        TrayBurgerSet = customer_tray.transform.FindChild("hambergurSet").gameObject;
        BurgerSetList.Clear();
        BurgerSetList.Add(null);
        foreach (Transform child in TrayBurgerSet.transform)
        {
          BurgerSetList.Add(child.gameObject);
          child.gameObject.SetActive(false);
        }
        BurgerSetList[targetOrder.OrderNo].SetActive(true);

        // 提供を終えたオーダーをリストから除去
        GameSystem.OrderList.Remove(targetOrder);

        // The order has already left OrderList, so after this wait the customer is sent home.
        yield return new WaitForSeconds(1);
        customerController.SetGoToHomeFlag();
      }
      else
      {
        // 作りかけのバーガーをオブジェクトプールへ戻す
        foreach (Transform child in this.transform)
        {
          // With no matching order, the unfinished pieces are only hidden, and score and combo are
          // untouched.
          if (child.gameObject.activeInHierarchy) child.gameObject.SetActive(false);
        }
      }
      // Runs for both outcomes; Status -1 sends later SetDress calls back to the building path.
      GameSystem.VansCount--;

      // 提供したあとの初期化処理
      GameSystem.VansList[Id].Status = -1;
    }

    // バーガー組み立てで最後に配置したパーツを探す
    public GameObject lastDressItem()
    {
      // lastY follows the highest child found, so pooled pieces taken back and put again do not
      // hide the top of the stack.
      float lastY = 0f;
      GameObject lastDress = null;
      foreach (Transform child in this.transform)
      {
        // The closing bun and hidden pieces (taken back or left from the last burger) are skipped
        // so they are not taken as the top of the stack.
        if (child.gameObject.name == "VansTop" || !child.gameObject.activeSelf)
        {
          // バンズの最上位のパテは含まない
          continue;
        }
        // Strict < keeps the first child found on a tie. Because lastY starts at 0, a child at or
        // below y 0 is never picked, and with none above it the method returns null.
        if (lastY < child.transform.position.y)
        {
          lastDress = child.gameObject;
          lastY = child.transform.position.y;
        }
      }
      return lastDress;
    }


    // VANのIDを設定する
    public void SetId(int i)
    {
      Id = i;
    }

    // バーガー組み立てで置いているパテの数
    public int GetMeatCount() { return meat_cnt; }

    // バーガー組み立てで置いているチーズの数
    public int GetCheeseCount() { return cheese_cnt; }

    // バーガー組み立てで置いているトマトの数
    public int GetTomatoCount() { return tomato_cnt; }

    // バーガー組み立てで置いているレタスの数
    public int GetLettuceCount() { return lettuce_cnt; }

    ////////////////////
    // バーガー本体側で関数 //
    ////////////////////

    // ステータスを設定する処理
    //   VansTopControllerから更新のタイミングでVANに対してステータスを格納する
    public void SetRecipe(int i)
    {
      // Writing a positive value here makes the next SetDress serve the burger instead of building
      // it.
      GameSystem.VansList[Id].Status = i;
    }

    // VANの情報初期化処理
    public void InitData()
    {
      // Status 0 reopens building; DressItem is only cleared, and the piece objects stay in their
      // VansList slots.
      GameSystem.VansList[Id].Status = 0;
      last_item = ITEM_TOP;
      DressItem.Clear();
      meat_cnt = 0;
      cheese_cnt = 0;
      tomato_cnt = 0;
      lettuce_cnt = 0;
    }
  }
}
