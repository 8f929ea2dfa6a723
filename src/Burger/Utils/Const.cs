/*
 * Holds shared integer codes and enums: sixteen codes from 1 to 16 in groups of four per base name
 * (plain, _C, _D and _D_C), the game-mode flags, and the GameMode, BGMType and MeatStatus enums.
 */
using UnityEngine;

namespace Burger.Utils
{
	public class Const : MonoBehaviour    
	{
		public static readonly int BURGER 	= 1;
		public static readonly int BURGER_C = 2;
		public static readonly int BURGER_D = 3;
		public static readonly int BURGER_D_C = 4;
		public static readonly int TOMATO 	= 5;
		public static readonly int TOMATO_C = 6;
		public static readonly int TOMATO_D = 7;
		public static readonly int TOMATO_D_C = 8;
		public static readonly int LETTUCE 	= 9;
		public static readonly int LETTUCE_C= 10;
		public static readonly int LETTUCE_D= 11;
		public static readonly int LETTUCE_D_C = 12;

		public static readonly int FRESH 		= 13;
		public static readonly int FRESH_C 	= 14;
		public static readonly int FRESH_D 		= 15;
		public static readonly int FRESH_D_C 	= 16;

		// ゲームモードのフラグ
		public static readonly int MALE_O = 1;
		public static readonly int FAMALE_T = 2;
		public static readonly int MALE_Y = 3;
		/// <summary>
		/// This field has no initializer, so its value is 0, and the flag values are not in
		/// declaration order.
		/// </summary>
		public static readonly int FAMALE_Y;
		public static readonly int PARENT = 4;
	}

	// ゲームモード（GameSystem.GameMode）
	public enum GameMode {
		/// <summary>
		/// GameMode starts at 1, so the default value 0 names no mode.
		/// </summary>
		Easy = 1,
		Normal = 2,
		Hard = 3
	}

	// BGMの種類（0：待機中のBGM0）
	public enum BGMType {
		Normal = 1,
		AddSpeed = 2
	}

	// 肉の状態（3：空いた焼き場）
	public enum MeatStatus {
		/// <summary>
		/// These members have implicit values: Fresh is 0, Grilling is 1 and Burnt is 2.
		/// </summary>
		Fresh,
		Grilling,
		Burnt
	}
}
