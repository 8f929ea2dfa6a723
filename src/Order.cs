using UnityEngine;

/// <summary>
/// Plain data for one order with no logic of its own, so limit, removal and cool-time countdowns
/// must be driven by whatever code sets these properties.
/// </summary>
public class Order
{
    /// <summary>
    /// 注文番号
    /// </summary>
    public int OrderNo { get; set; }

    /// <summary>
    /// お客の種類
    /// </summary>
    public int CustomerType { get; set; }

    /// <summary>
    /// お客のID
    /// </summary>
    public GameObject Customer { get; set; }

    /// <summary>
    /// 制限時間
    /// </summary>
    public float LimitTime { get; set; }

    /// <summary>
    /// 注文書画像&テキスト
    /// </summary>
    public SpriteRenderer OrderImage { get; set; }

    /// <summary>
    /// お盆
    /// </summary>
    public GameObject Tray { get; set; }

    /// <summary>
    /// 注文書ボードの番号
    /// </summary>
    public int OrderBordNo { get; set; }

    /// <summary>
    /// 注文を取り除かれるか
    /// </summary>
    public bool RemoveFlag { get; set; }

    public bool CommitFlag { get; set; }

    /// <summary>
    /// 削除するまでの時間
    /// </summary>
    public float RemoveTime { get; set; }

    /// <summary>
    /// コマンドを確定させるまでの時間
    /// </summary>
    public float CoolTime { get; set; }

    /// <summary>
    /// ハンバーガーの番号
    /// </summary>
    public int BurgerIndex { get; set; }
}
