using UnityEngine;

/// <summary>
/// Counts frames over at least half a second of real time, so Time.timeScale has no effect; 30
/// frames in 0.5 s shows 60.
/// </summary>
public class fps : MonoBehaviour {
	public TextMesh text;       // 画面上に Text で書く
	
	int frameCount = 0;         // フレーム数
	float prevTime = 0f;        // 前回の fps を調べた時間
	
	// Update is called once per frame
	void Update () {
		// フレーム数を＋１
		this.frameCount++;
		// 比較のため現在の真の経過時間を取る
		float time = Time.realtimeSinceStartup - this.prevTime;
		// 前回からの経過時間が 0.5 秒以上経っていたら処理を行なう
		if (time >= 0.5f) {
			// 真の経過時間から fps 値を計算
			float fps = frameCount / time;
			// ステータス欄に fps を表示
			this.text.text = fps.ToString();
			// 次回のために変数類を初期化
			this.frameCount = 0;
			this.prevTime = Time.realtimeSinceStartup;
		}
	}
}
