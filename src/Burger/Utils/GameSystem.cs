/*
 * Holds the round's shared state in static fields that the gameplay scripts read and write and
 * that persist across scene loads. It also has two helpers: a pool lookup for inactive objects,
 * and a high-score read that compares the stored score with the current one. Meat, Vans and
 * OrderBurger are plain data holders for patties, buns being assembled and orders.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Burger.Main;

namespace Burger.Utils {
	public class GameSystem : MonoBehaviour {
		public static bool DebugMode = false;//手動デバッグモード
		public static int GameMode = 0; //ゲームモード(0：初期状態、1：簡単、2：普通、3：ハード)
		public static List<Meat> MeatList = new List<Meat> (); //焼く肉に用いるリスト
		public static int MeatCount = 0;//焼く肉に用いるカウンター
		public static List<Vans> VansList = new List<Vans> (); //調理に用いるリスト
		public static int ToasterCount = 0;//トースターに用いるカウンター
		public static int VansCount = 0;//調理に用いるカウンター
		public static List<Order> OrderList = new List<Order> (); //注文情報格納リスト
		public static TimeSpan CustomerTimeSpan;//次の注文までの間隔
		public static List<GameObject> CustomerList = new List<GameObject> (); //接客リスト
		public static int Score = 0; //スコア
		public static int Combo = 0; //コンボ
		public static int MaxCombo = 0; //最大コンボ
		/// <summary>
		/// Indexed by GameMode, so mode 1 reads EasyScore and mode 3 reads HardScore.
		/// </summary>
		public static string[] RankingPrefKey = new string[]{
			"None",
			"EasyScore",
			"NormalScore",
			"HardScore"
		};//キー
		public static bool GameOverFlag = false;//ゲームオーバーチェック用
		public static GameObject Item;//現在使用中の道具
		public static bool CheckManual = false;//デバッグ用マニュアル起動チェック


		/// <summary>
		/// Returns the first object inactive in the hierarchy, or null when the list is empty or
		/// every member is in use.
		/// </summary>
		public static GameObject ObjectPoolCheck(List<GameObject> list){
			foreach (GameObject item in list) {
				if (item.activeInHierarchy == false) {
					return item;
				}
			}
			return null;
		}
			
		/// <summary>
		/// PlayerPref取得
		/// </summary>
		public static int GetHighScore(){
			// Splits the stored string on spaces, commas, periods, colons and tabs and parses the
			// first piece; a stored 1200 against a Score of 900 returns 1200. A first piece that
			// is not a number makes int.Parse throw.
			if (PlayerPrefs.HasKey (RankingPrefKey [GameMode])) {
				string HighScore = PlayerPrefs.GetString (RankingPrefKey [GameMode]);
				char[] separator = { ' ', ',', '.', ':', '\t' };
				string[] data = HighScore.Split (separator);
				if (Score > int.Parse (data [0])) {
					return Score;
				} else {
					return int.Parse (data [0]);
				}
			}else{
				return Score;
			}
		}
	}

}
public class OrderBurger {
	//注文コード
	public int OrderNo {
		get;
		set;
	}
	public float Percent {
		get;
		set;
	}
}
/// <summary>
/// Status holds a MeatStatus value as an int, and LastCheckTime marks when the patty entered that
/// state; MeatUpdate measures grill and burn times from it.
/// </summary>
public class Meat{
	//肉オブジェクト
	public GameObject MeatObj {
		get;
		set;
	}
	//焼き肉オブジェクト
	public GameObject GrillMeatObj {
		get;
		set;
	}
	//焦げ肉オブジェクト
	public GameObject BurntMeatObj {
		get;
		set;
	}
	//稼働状態
	public int Status {
		get;
		set;
	}
	//最終稼働時間
	public DateTime LastCheckTime{
		get;
		set;
	}

}
public class Vans{
	//バーガー本体オブジェクト
	public GameObject Hamburger {
		get;
		set;
	}
	//パテ（1枚目）
	public GameObject Meat1 {
		get;
		set;
	}
	//パテ（2枚目）
	public GameObject Meat2 {
		get;
		set;
	}
	//チーズ（1枚目）
	public GameObject Cheese1 {
		get;
		set;
	}
	//チーズ（2枚目）
	public GameObject Cheese2 {
		get;
		set;
	}
	//トマト
	public GameObject Tomato {
		get;
		set;
	}
	//レタス
	public GameObject Lettuce {
		get;
		set;
	}
	//組み上げたバーガーのバンズ
	public GameObject VansTop2 {
		get;
		set;
	}
	//状態（0：組み立て中、1～16：完成したレシピ、-1：提供済み・廃棄）
	public int Status {
		get;
		set;
	}
}
