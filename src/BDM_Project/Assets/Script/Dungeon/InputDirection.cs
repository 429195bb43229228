/// <summary>
/// 入力方向(ボタンのシリアライズ値とドアの位置判定に数値を使うため UP=0, DOWN=1, RIGHT=2, LEFT=3 は固定)
/// </summary>
public enum InputDirection
{
    /// <summary>上(列-1)</summary>
    UP = 0,
    /// <summary>下(列+1)</summary>
    DOWN = 1,
    /// <summary>右(行-1)</summary>
    RIGHT = 2,
    /// <summary>左(行+1)</summary>
    LEFT = 3,
    /// <summary>中央(待機・ワープ)</summary>
    CENTER,
    /// <summary>入力なし</summary>
    NONE,
    /// <summary>必殺攻撃</summary>
    BURST_ATTACK,
}
