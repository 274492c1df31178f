/// <summary>
/// スライダーの値を評価するコンポーネントの共通インターフェース
/// </summary>
public interface ISliderEvaluator
{
    /// <summary>
    /// スライダーの評価を一時的に停止・再開する
    /// </summary>
    void SetEvaluationSuppressed(bool suppress);

    /// <summary>
    /// 内部状態（しきい値との比較状態）をリセットする
    /// </summary>
    void ResetInternalState();
}
