/*
 * Runs the timed main round: each frame while a round is live, it counts the limit time down,
 * spawns pooled customers at the configured interval and moves every patty on the grill from fresh
 * to grilled to burnt. Shared round state lives in static GameSystem fields. Start clears them in
 * the main scene, InitOrder sets them for each mode once a mode is chosen, and Update does nothing
 * until GameSystem.CheckManual is true. When time runs out it sets GameOverFlag, hides the hand
 * and fades into the Result scene. It also gives other scripts helpers for showing and hiding the
 * gaze radial, scoring, score popups, the score board and BGM switching.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Burger.Utils;
using System;
using VRStandardAssets.Utils;

namespace Burger.Main {
	public class GameController : MonoBehaviour {
		[Header("MainSettings")]
		public MainSettings main_setting;
		[Header("OrderSettings")]
		public OrderSettings order_settings;
		[Header("ScoreSettings")]
		public ScoreSettings score_settings;
		[Header("MeatSettings")]
		public MeatSettings meat_settings;
		/// <summary>
		/// Static so the static HandleOver and HandleOut can reach it; Start replaces it only when
		/// the scene's settings supply one, so a scene without one keeps the radial assigned last.
		/// </summary>
		static SelectionRadial m_SelectionRadial; //Look選択
		/// <summary>
		/// Static so ModeSelect and GetItem can reach the hand without a reference; Start sets it
		/// only when settings supply one, mode selection shows it and time-up hides it.
		/// </summary>
		public static GameObject Hand; //プレイヤー「手」
		//アクティブエリア開始
		[System.Serializable]
		public class MainSettings{
			public bool m_MainSceneFlag;// バトル画面かどうか
			public SelectionRadial set_SelectionRadial;//Look選択
			/// <summary>
			/// Counted down in place by LimitTimeCount, in seconds; its whole-second part is what
			/// the time text shows.
			/// </summary>
			[SerializeField]
			[Range(0.0f, 600.0f)]public float m_LimitTime = 180f;// 制限時間
			public VRStandardAssets.Utils.VRCameraFade m_CameraFade;
			/// <summary>
			/// Once the remaining time drops below this many seconds, the BGM switches to the
			/// faster track, one time per round.
			/// </summary>
			public float m_BgmChangeTime = 30f;
			public GameObject m_TimeupImage;
			public GameObject set_Hand; //プレイヤー「手」
			public AudioSource m_MeatBoxAudio;
			public AudioSource m_ActiveSE;
			public AudioClip m_Jingle;
		}
		[System.Serializable]
		public class OrderSettings{
			public GameObject m_Box1;
			public GameObject m_Box2;
			/// <summary>
			/// Seconds between customer arrivals for each mode; InitOrder turns the chosen one into
			/// GameSystem.CustomerTimeSpan.
			/// </summary>
			[SerializeField]
			[Range(1,10)]public int m_EasyVisitSpan = 10;//次の接客までの時間(間隔)
			[Range(1,10)]
			[SerializeField]public int m_NormalVisitSpan = 5;//次の接客までの時間(間隔)
			[SerializeField]
			[Range(1,10)]public int m_HardVisitSpan = 2;//次の接客までの時間(間隔)

			/// <summary>
			/// Upper limit on GameSystem.CustomerList.Count; CustomerAdd spawns nobody while the
			/// list is at this size.
			/// </summary>
			public int m_MaxCustomerCount = 10;//最大接客数
			public List<Sprite> m_Burger = new List<Sprite>();
			public List<GameObject> m_Customer = new List<GameObject>();
		}
		/// <summary>
		/// Values double as indices into order_settings.m_Customer and as the type passed to
		/// SetCustomerType, so the prefab list order has to follow this enum.
		/// </summary>
		private enum Customer{
			FemaleA,
			MaleA,
			FemaleB,
			MaleB,
			Child
		}
		[System.Serializable]
		public class ScoreSettings{
			public GameObject ScoreCanvas;
			public GameObject Effect;
			public TextMesh m_TotalScoreText;//表示用スコア
			public TextMesh m_TimeText;
			/// <summary>
			/// CalScore adds the first-meat score for the first patty and m_MeatScore for each
			/// further one.
			/// </summary>
			public float m_FirstMeatScore = 50;
			public float m_MeatScore = 30;
			public float m_CheeseScore = 20;
			public float m_TomatoScore = 30;
			public float m_LettuceScore = 30;
			public int m_ComboAddPoint = 10;//完成品ボーナスにコンボ加算ポイント
		}
		[System.Serializable]
		public class MeatSettings{
			public GameObject m_GrillMeat;
			public GameObject m_BurntMeat;
			/// <summary>
			/// Seconds before a fresh patty turns grilled, truncated to whole seconds in
			/// MeatUpdate; BurnSpan is the further time before a grilled patty burns.
			/// </summary>
			[Range(1,10)]
			[SerializeField]public float GrillSpan = 5;
			[Range(1,100)]
			[SerializeField]public float BurnSpan = 20;
		}

		//アクティブエリア終了
		private int m_MaxCustomer = 5;//接客の人数（通常、簡単）
		//非アクティブエリア開始
		private List<GameObject> FemaleA_List = new List<GameObject>(); 
		private List<GameObject> FemaleB_List = new List<GameObject>(); 
		private List<GameObject> MaleA_List = new List<GameObject>(); 
		private List<GameObject> MaleB_List = new List<GameObject>(); 
		private List<GameObject> Child_List = new List<GameObject>(); 
		//非アクティブエリア終了




		//注文用

		private DateTime customerPastTime;//最後に注文した時間
		/// <summary>
		/// Set while Update runs its three steps; any Update that finds it set returns at once.
		/// </summary>
		private bool UpdateFlag;
		/// <summary>
		/// Keeps the BGM change from firing more than once per round; StartBgm sets it.
		/// </summary>
		private bool BgmChangeFlag;




		/// <summary>
		/// Clears the started state and hides the hand, so the round waits for a mode choice.
		/// </summary>
		private void InitManualCheck(){
			GameSystem.CheckManual = false;
			if(Hand != null && Hand.activeSelf){
				Hand.SetActive(false);
			}
		}
			
		/// <summary>
		/// 肉データ管理用
		/// </summary>
		private void InitMeatStatus(){
			GameSystem.MeatCount = 0;
			if(GameSystem.MeatList.Count > 0){
				GameSystem.MeatList.Clear();//リスト
			}
		}

		/// <summary>
		/// 調理完成品に使うVans管理用
		/// </summary>
		private void InitVansStatus(){
			GameSystem.VansCount = 0;
			GameSystem.ToasterCount = 0;
			if(GameSystem.VansList.Count > 0){
				GameSystem.VansList.Clear();//リスト
			}
		}

		/// <summary>
		/// ゲームモード再取得用（キャンセルで再取得）
		/// </summary>
		public void InitOrder () {
			// GameMode comes from ModeSelect.m_GameMode. Easy hides both order boxes, Normal hides
			// only the second, and Hard shows both, so a mode taken again sets its own.
			switch(GameSystem.GameMode){
			case (int)GameMode.Easy:
				// m_MaxCustomer is the exclusive upper bound for the random customer type in
				// CustomerAdd, so 1 allows only FemaleA, Normal's 3 allows the first three types
				// and Hard's 5 allows all of them.
				m_MaxCustomer = 1;
				if (order_settings.m_Box1.activeSelf){
					order_settings.m_Box1.SetActive(false);
				}
				if (order_settings.m_Box2.activeSelf){
					order_settings.m_Box2.SetActive(false);
				}
				GameSystem.CustomerTimeSpan = new TimeSpan (0, 0, order_settings.m_EasyVisitSpan); //次の接客までの時間(間隔)
				break;
			case (int)GameMode.Normal:
				m_MaxCustomer = 3;
				order_settings.m_Box1.SetActive(true);
				if (order_settings.m_Box2.activeSelf){
					order_settings.m_Box2.SetActive(false);
				}
				GameSystem.CustomerTimeSpan = new TimeSpan (0, 0, order_settings.m_NormalVisitSpan); //次の接客までの時間(間隔)
				break;
			case (int)GameMode.Hard:
				m_MaxCustomer = 5;
				order_settings.m_Box1.SetActive(true);
				order_settings.m_Box2.SetActive(true);
				GameSystem.CustomerTimeSpan = new TimeSpan (0, 0, order_settings.m_HardVisitSpan); //次の接客までの時間(間隔)
				break;
			// Any other mode, such as 0, keeps the current m_MaxCustomer and box states and uses
			// the Normal span.
			default:
				GameSystem.CustomerTimeSpan = new TimeSpan (0, 0, order_settings.m_NormalVisitSpan); //次の接客までの時間(間隔)
				break;
			}
			// Drops the held item reference and clears orders, customers and score, so a re-chosen
			// mode starts a fresh round.
			GameSystem.Item = null;
			if (GameSystem.OrderList.Count > 0) {
				GameSystem.OrderList.Clear ();//リスト
			}
			if (GameSystem.CustomerList.Count > 0) {
				GameSystem.CustomerList.Clear ();//リスト
			}
			GameSystem.Score = 0;//スコア初期化
		}
		/// <summary>
		/// スタートメソッド
		/// </summary>
		void Start (){
			if (main_setting.set_SelectionRadial != null) {
				m_SelectionRadial = main_setting.set_SelectionRadial;
			}
			if (main_setting.set_Hand != null) {
				Hand = main_setting.set_Hand;
			}


			// GameSystem fields are static and outlive scene loads, so the main scene resets
			// round, meat, bun and combo state here.
			if (main_setting.m_MainSceneFlag) {
				GameSystem.GameOverFlag = false;
				InitManualCheck();
				InitMeatStatus();
				InitVansStatus();
				GameSystem.Combo = 0;//連続正解数初期化
				GameSystem.MaxCombo = 0;//連続正解数のMaxハイスコア初期化
				BgmChangeFlag = false;
			}
		}
		/// <summary>
		/// 更新用
		/// </summary>
		void Update (){
			// Runs only in the main scene, after a mode has set CheckManual and before time runs
			// out.
			if (UpdateFlag || GameSystem.GameOverFlag || !GameSystem.CheckManual || !main_setting.m_MainSceneFlag) {
				return;
			}
			UpdateFlag = true;
			LimitTimeCount ();
			CustomerAdd ();
			MeatUpdate();
			UpdateFlag = false;
		}
		/// <summary>
		/// 制限時間処理
		/// </summary>
		private void LimitTimeCount (){
			//時間減少処理
			main_setting.m_LimitTime -= Time.deltaTime;
			// StartBgm with AddSpeed sets BgmChangeFlag, so this fires once; with a 30 s threshold
			// it fires on the first frame below 30 s.
			if(!BgmChangeFlag && main_setting.m_LimitTime < main_setting.m_BgmChangeTime){
				StartBgm((int)BGMType.AddSpeed);
			}
			//制限時間を過ぎたらリザルト画面に遷移
			if(main_setting.m_LimitTime < 0){
				// GameOverFlag stops Update from calling this method again, so the game-over
				// coroutine starts once.
				StartCoroutine(GameOverSet());
				GameSystem.GameOverFlag = true;
				Hand.SetActive(false);
			}else{
				// The cast truncates toward zero: 12.9 s left shows as 12.
				int sec = (int)(main_setting.m_LimitTime);
				score_settings.m_TimeText.text = sec.ToString();
			}
		}
		private IEnumerator GameOverSet(){
			// Skips a second fade when one is already running.
			if(main_setting.m_CameraFade.IsFading){yield break;};
			yield return new WaitForSeconds(0.5f);//タイムアップ0.5秒表示
			yield return StartCoroutine(main_setting.m_CameraFade.BeginFadeOut (true));//フェード
			SceneManager.LoadScene ("Result");
		}

		/// <summary>
		/// 注文オブジェクト表示
		/// </summary>
		private void CustomerAdd(){
			// customerPastTime stays DateTime.MinValue until the first spawn, so the first
			// customer comes on the first eligible frame; the gap is wall-clock time, unaffected
			// by Time.timeScale.
			TimeSpan elapsed = DateTime.Now - customerPastTime; //前回注文からの経過時間
			//注文オブジェクト追加
			if (elapsed > GameSystem.CustomerTimeSpan && GameSystem.CustomerList.Count < order_settings.m_MaxCustomerCount) {
				//ランダムに新規注文
				int instanceNo = UnityEngine.Random.Range (0, m_MaxCustomer);
				// A null prefab slot skips the spawn without resetting the timer, so another type
				// is tried next frame.
				if (order_settings.m_Customer[instanceNo] != null) {
					//注文オブジェクトの有無チェック
					Vector3 parentPos = GameObject.Find ("Customer").transform.position;
					GameObject instanceCustomer = null;
					// Each type has its own pool; its first inactive member is reused, otherwise a
					// new one is instantiated below.
					switch (instanceNo) {
					case (int)Customer.FemaleA:
						instanceCustomer = GameSystem.ObjectPoolCheck (FemaleA_List);
						break;
					case (int)Customer.MaleA:
						instanceCustomer = GameSystem.ObjectPoolCheck (MaleA_List);
						break;
					case (int)Customer.FemaleB:
						instanceCustomer = GameSystem.ObjectPoolCheck (FemaleB_List);
						break;
					case (int)Customer.MaleB:
						instanceCustomer = GameSystem.ObjectPoolCheck (MaleB_List);
						break;
					case (int)Customer.Child:
						instanceCustomer = GameSystem.ObjectPoolCheck (Child_List);
						break;
					}

					//注文オブジェクトがあるならそれを利用する
					if (instanceCustomer != null) {
						// A pooled customer is moved back to the spawn point under the Customer
						// object and reinitialized before reuse.
						instanceCustomer.transform.position = parentPos;
						instanceCustomer.SetActive (true);//アクティブ化
						instanceCustomer.GetComponent<CustomerController> ().InitData();//表示に合わせて初期化
					}else{
						instanceCustomer = Instantiate (order_settings.m_Customer[instanceNo], parentPos, Quaternion.identity) as GameObject;
						// A new customer gets its type and joins its pool, and the name suffix is
						// its index in that pool, so the third MaleA is MaleA2.
						instanceCustomer.GetComponent<CustomerController> ().SetCustomerType(instanceNo);
						instanceCustomer.transform.parent = GameObject.Find ("Customer").transform;
						switch (instanceNo) {
						case (int)Customer.FemaleA:
							FemaleA_List.Add (instanceCustomer);
							instanceCustomer.name = "FemaleA" + FemaleA_List.IndexOf (instanceCustomer).ToString ();
							break;
						case (int)Customer.MaleA:
							MaleA_List.Add (instanceCustomer);
							instanceCustomer.name = "MaleA" + MaleA_List.IndexOf (instanceCustomer).ToString ();
							break;
						case (int)Customer.FemaleB:
							FemaleB_List.Add (instanceCustomer);
							instanceCustomer.name = "FemaleB" + FemaleB_List.IndexOf (instanceCustomer).ToString ();
							break;
						case (int)Customer.MaleB:
							MaleB_List.Add (instanceCustomer);
							instanceCustomer.name = "MaleB" + MaleB_List.IndexOf (instanceCustomer).ToString ();
							break;
						case (int)Customer.Child:
							Child_List.Add (instanceCustomer);
							instanceCustomer.name = "Bear" + Child_List.IndexOf (instanceCustomer).ToString ();
							break;
						}

					}
					// Both paths restart the spawn timer and count the customer toward
					// m_MaxCustomerCount.
					customerPastTime = DateTime.Now;
					GameSystem.CustomerList.Add (instanceCustomer);
				}
			}

		}
		/// <summary>
		/// プレイ中の肉の挙動管理
		/// </summary>
		private void MeatUpdate(){
			// The meat box sound plays only while GameSystem.MeatCount is above zero.
			if (GameSystem.MeatCount > 0) {
				main_setting.m_MeatBoxAudio.enabled = true;
			} else {
				main_setting.m_MeatBoxAudio.enabled = false;
			}
			foreach(Meat item in GameSystem.MeatList){
				// LastCheckTime marks when the patty entered its current state.
				TimeSpan elapsed = DateTime.Now - item.LastCheckTime;//経過時間
				switch(item.Status){
				case (int)MeatStatus.Fresh:
					// The int cast drops the fraction, so a GrillSpan of 5.7 waits more than 5
					// seconds.
					TimeSpan meatGrillSpan = new TimeSpan (0, 0, (int)meat_settings.GrillSpan); //次の調理完了までの時間(間隔)
					if(elapsed > meatGrillSpan){
						item.Status = (int)MeatStatus.Grilling;
						item.MeatObj.SetActive(false);
						// Reuses this entry's grilled object if one was made before; otherwise
						// instantiates one under Meats, named and given an id from the entry's
						// list index.
						if(item.GrillMeatObj != null){
							item.GrillMeatObj.SetActive(true);

						}else{
							GameObject child = Instantiate (meat_settings.m_GrillMeat, item.MeatObj.transform.position, Quaternion.identity) as GameObject;
							child.name = "GrillMeat" + GameSystem.MeatList.IndexOf(item).ToString();
							child.transform.parent = GameObject.Find ("Meats").transform;
							item.GrillMeatObj = child;
							child.GetComponent<VRMeatController> ().SetId (GameSystem.MeatList.IndexOf(item));
						}
						// Restarts the clock so the burn time counts from grilling; with GrillSpan
						// 5 and BurnSpan 20, a patty burns about 25 seconds after it was placed.
						item.LastCheckTime = System.DateTime.Now;
					}
					break;
				case (int)MeatStatus.Grilling:
					// No case handles Burnt, so burnt patties are left as they are.
					meatGrillSpan = new TimeSpan (0, 0, (int)meat_settings.BurnSpan); //次の調理完了までの時間(間隔)
					if(elapsed > meatGrillSpan){
						item.Status = (int)MeatStatus.Burnt;
						item.GrillMeatObj.SetActive(false);
						if(item.BurntMeatObj != null){
							item.BurntMeatObj.SetActive(true);
						}else{
							GameObject child = Instantiate (meat_settings.m_BurntMeat, item.GrillMeatObj.transform.position, Quaternion.identity) as GameObject;
							child.name = "BurntMeat" + GameSystem.MeatList.IndexOf(item).ToString();
							child.transform.parent = GameObject.Find ("Meats").transform;
							item.BurntMeatObj = child;
							child.GetComponent<VRMeatController> ().SetId (GameSystem.MeatList.IndexOf(item));
						}
					}
					break;
				}
			}


		}


		/// <summary>
		/// Look選択
		/// </summary>
		public static bool HandleOver()
		{
			// Shows the gaze radial and returns true, so callers record that the gaze is over
			// them.
			m_SelectionRadial.Show();
			return true;
		}
		/// <summary>
		/// Look選択
		/// </summary>
		public static bool HandleOut(){
			// Hides the radial and returns false, clearing the caller's gaze flag.
			m_SelectionRadial.Hide();
			return false;
		}
		/// <summary>
		/// 判定
		/// </summary>
		/// <param name="vans">調理完成品</param>
		public int CalScore(Vans vans){
			// Adds the first-meat score for the first patty, m_MeatScore for each further patty,
			// m_CheeseScore for each cheese, and the tomato and lettuce scores once each if
			// present; with defaults, 2 patties, 1 cheese and a tomato give 50+30+20+30 = 130.
			VRRecipeController order_recipe = vans.Hamburger.GetComponent<VRRecipeController> ();
			float score = 0f;
			//ハンバーガーのスコア加算
			for(int i = 0; i < order_recipe.GetMeatCount(); i++){
				if(order_recipe.GetMeatCount() == 0){break;}
				if(i == 0){
					score += score_settings.m_FirstMeatScore;
				}else{
					score += score_settings.m_MeatScore;
				}
			}
			for(int i = 0; i < order_recipe.GetCheeseCount(); i++){
				if(order_recipe.GetCheeseCount() == 0){break;}
				score += score_settings.m_CheeseScore;
			}
			if(order_recipe.GetTomatoCount() > 0){
				score += score_settings.m_TomatoScore;
			}
			if(order_recipe.GetLettuceCount() > 0){
				score += score_settings.m_LettuceScore;
			}
			// Math.Round rounds halves to even, so a total of 12.5 becomes 12.
			return (int)Math.Round(score);
		}
		/// <summary>
		/// Turns the effect on and then waits 0.5 s, so a caller yielding on it resumes after that;
		/// the effect stays on.
		/// </summary>
		public IEnumerator EffectStart(GameObject effect){
			effect.SetActive (true);
			yield return new WaitForSeconds (0.5f);
		}

		/// <summary>
		/// Spawns a score canvas 5 units above the burger, fills the score text and its shadow,
		/// adds the combo count only when cool_flag is set, and destroys the canvas after one
		/// second.
		/// </summary>
		public IEnumerator PopupScore(string score,GameObject burger,bool cool_flag=false){
			Vector3 pos = burger.transform.position + Vector3.up * 5f;
			GameObject score_canvas = Instantiate(score_settings.ScoreCanvas, pos, score_settings.ScoreCanvas.transform.rotation) as GameObject;

			GameObject child_combo = score_canvas.transform.FindChild ("combo").gameObject;
			TextMesh score_text = child_combo.transform.FindChild ("score").GetComponent<TextMesh> (); 
			TextMesh score_text_shadow = child_combo.transform.FindChild ("score_shadow").GetComponent<TextMesh> (); 
			TextMesh combo_text = child_combo.transform.FindChild ("combo").GetComponent<TextMesh> (); 
			TextMesh combo_text_shadow = child_combo.transform.FindChild ("combo_shadow").GetComponent<TextMesh> (); 
			if(cool_flag){
				combo_text.text = GameSystem.Combo.ToString ()+ " Combo";
				combo_text_shadow.text = GameSystem.Combo.ToString()+ " Combo";
			}else{
				combo_text.text = string.Empty;
				combo_text_shadow.text = string.Empty;
			}
			score_text.text = score;
			score_text_shadow.text = score;
			yield return new WaitForSeconds(1.0f);
			Destroy(score_canvas);
		}
		/// <summary>
		/// 完成品ボーナスにコンボ加算ポイント
		/// </summary>
		/// <returns>The combo point.</returns>
		public int getComboAddPoint(){
			return score_settings.m_ComboAddPoint;
		}
		/// <summary>
		/// スコア更新
		/// </summary>
		public void setScoreBoard(){
			// The #,0 format adds group separators and no decimals, so 12345 shows as 12,345 in an
			// English culture.
			score_settings.m_TotalScoreText.text = string.Format("{0:#,0}", GameSystem.Score);
		}
		public Sprite getBurgerImage(int i)
		{
			// The index must be within m_Burger, or the list throws ArgumentOutOfRangeException.
			return order_settings.m_Burger[i];
		}

		/// <summary>
		/// Looks the three BGM sources up by name on each call: Normal plays only BGM1, AddSpeed
		/// fades BGM1 into BGM2 and sets BgmChangeFlag, and any other value plays only BGM0.
		/// </summary>
		public void StartBgm(int type)
		{
			AudioSource Bgm0 = GameObject.Find ("BGM0").GetComponent<AudioSource>();
			AudioSource Bgm1 = GameObject.Find ("BGM1").GetComponent<AudioSource>();
			AudioSource Bgm2 = GameObject.Find ("BGM2").GetComponent<AudioSource>();
			switch(type)
			{
			case (int)BGMType.Normal:
				Bgm0.enabled = false;
				Bgm1.enabled = true;
				Bgm2.enabled = false;
				break;
			case (int)BGMType.AddSpeed:
				Bgm0.enabled = false;
				StartCoroutine(FadeTimeUp(Bgm1,Bgm2));
				BgmChangeFlag = true;
				break;
			default:
				Bgm0.enabled = true;
				Bgm1.enabled = false;
				Bgm2.enabled = false;
				break;
			}
		}

		private IEnumerator FadeTimeUp(AudioSource bgm1, AudioSource bgm2)
		{
			// Lowers BGM1 by 0.1 every 0.3 s from 0.5 until it goes below zero, which takes under
			// two seconds; then it plays the jingle, shows the time-up image for 2 s and starts
			// BGM2.
			float vol = 0.5f;
			while (true)
			{
				if(vol < 0f)
				{
					break;
				}
				vol -= 0.1f;
				bgm1.volume = vol;
				yield return new WaitForSeconds(0.3f);
			}
			bgm1.enabled = false;
			main_setting.m_ActiveSE.PlayOneShot(main_setting.m_Jingle);
			main_setting.m_TimeupImage.SetActive(true);
			yield return new WaitForSeconds(2f);
			main_setting.m_TimeupImage.SetActive(false);
			bgm2.enabled = true;
		}
	}
}
