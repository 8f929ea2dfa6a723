/*
 * Sets IsFinish when an animation event calls OnAnimationFinish.
 */
using UnityEngine;

namespace Burger.Main {
public class NumberTextScript : MonoBehaviour {
	public bool IsFinish;

	public void OnAnimationFinish()
	{
		IsFinish = true;
	}
}
}
