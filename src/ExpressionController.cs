/*
 * Turns UI slider movement into Animator triggers by watching each slider cross its own threshold.
 * Start subscribes one listener per slider, capturing the pair's index, and seeds isAboveThreshold
 * from the slider's current value, so the starting position fires nothing. Each value change goes
 * through OnSliderValueChanged, which SetEvaluationSuppressed can silence, and then into
 * CheckAndTrigger. CheckAndTrigger fires the above trigger only on a below-to-above crossing and
 * the below trigger only on the reverse, so the per-pair flag is the shared state. The reset
 * methods force the flag to "below", and OnDestroy strips every runtime listener from each slider.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スライダーとAnimatorトリガーのペアを定義するクラス
/// </summary>
[System.Serializable]
public class SliderTriggerPair
{
    /// <summary>
    /// Used only to identify the pair in the warning logged when its slider is missing.
    /// </summary>
    [Tooltip("ペアの名前（識別用）")]
    public string pairName = "トリガー設定";
    [Tooltip("対象となるUIスライダー")]
    public Slider slider;
    /// <summary>
    /// Compared with &gt;=, so a value exactly equal to the threshold counts as above. SetThreshold
    /// clamps to 0..1, but a value typed in the inspector is not clamped.
    /// </summary>
    [Tooltip("トリガー切り替えのしきい値")]
    public float threshold = 0.5f;
    [Tooltip("しきい値以上になった時に発火するトリガー名")]
    public string triggerNameAbove;
    [Tooltip("しきい値未満になった時に発火するトリガー名")]
    public string triggerNameBelow;

    // 内部管理用（インスペクターには表示しない）
    [HideInInspector] public bool isAboveThreshold;
}

/// <summary>
/// スライダーの値に応じてTriggerをONにし、再びしきい値未満になったらOFFにするController
/// </summary>
public class ExpressionController : MonoBehaviour, ISliderEvaluator
{
    [Header("Animator設定")]
    [SerializeField] private Animator targetAnimator;

    [Header("スライダーとトリガーのペア設定")]
    [SerializeField] private SliderTriggerPair[] sliderTriggerPairs;

    /// <summary>
    /// While true, slider changes are dropped before CheckAndTrigger, so isAboveThreshold is not
    /// updated either. A crossing made while suppressed fires nothing, and the next change after
    /// suppression ends is compared against the stale flag.
    /// </summary>
    private bool isEvaluationSuppressed;

    private void Start()
    {
        if (targetAnimator == null)
        {
            Debug.LogWarning("[ExpressionController] Animatorが設定されていません");
        }

        if (sliderTriggerPairs != null)
        {
            for (int i = 0; i < sliderTriggerPairs.Length; i++)
            {
                // A for-loop variable is one variable shared by every iteration, so a lambda
                // capturing i directly would see its final value (Length), which CheckAndTrigger
                // rejects as out of range.
                int pairIndex = i;
                SliderTriggerPair pair = sliderTriggerPairs[i];

                if (pair.slider != null)
                {
                    // The listener runs on every value change, including changes made from code
                    // through the slider's value property.
                    pair.slider.onValueChanged.AddListener((value) => OnSliderValueChanged(pairIndex, value));

                    // 初期状態を判定（しきい値以上なら「上状態」、未満なら「下状態」）
                    pair.isAboveThreshold = pair.slider.value >= pair.threshold;
                }
                else
                {
                    Debug.LogWarning($"[ExpressionController] スライダーが設定されていません: {pair.pairName}");
                }
            }
        }
    }

    private void OnSliderValueChanged(int pairIndex, float value)
    {
        if (isEvaluationSuppressed)
        {
            return;
        }

        CheckAndTrigger(pairIndex, value);
    }

    private void CheckAndTrigger(int pairIndex, float value)
    {
        // Guards against indexes that no longer fit the array.
        if (pairIndex < 0 || pairIndex >= sliderTriggerPairs.Length)
            return;

        SliderTriggerPair pair = sliderTriggerPairs[pairIndex];

        // Worked example with threshold 0.5 and the flag false: 0.7 fires triggerNameAbove and
        // sets the flag; 0.8 fires nothing; 0.3 fires triggerNameBelow and clears the flag; 0.2
        // fires nothing.
        if (value >= pair.threshold)
        {
            // しきい値以上になった場合
            if (!pair.isAboveThreshold)
            {
                // 下 → 上 に変化：上トリガーを発火
                TriggerAnimation(pair.triggerNameAbove);
                // The flag flips even when TriggerAnimation returned early for a missing Animator
                // or an empty name, so that crossing is consumed and is not retried.
                pair.isAboveThreshold = true;
            }
        }
        else
        {
            // しきい値未満になった場合
            if (pair.isAboveThreshold)
            {
                // 上 → 下 に変化：下トリガーを発火
                TriggerAnimation(pair.triggerNameBelow);
                pair.isAboveThreshold = false;
            }
        }
    }

    /// <summary>
    /// Animatorトリガーを発火
    /// </summary>
    /// <param name="triggerName">発火するトリガー名</param>
    public void TriggerAnimation(string triggerName)
    {
        // Checked on every call, so clearing the Animator with SetTargetAnimator logs a warning
        // for each crossing.
        if (targetAnimator == null)
        {
            Debug.LogWarning("[ExpressionController] Animatorが設定されていません");
            return;
        }

        // An empty trigger name turns off that direction silently, with no warning.
        if (string.IsNullOrEmpty(triggerName))
        {
            return;
        }

        // Animator triggers stay set until a transition consumes them, so a trigger with no
        // matching transition stays pending.
        targetAnimator.SetTrigger(triggerName);
    }

    /// <summary>
    /// しきい値判定状態をリセット
    /// </summary>
    /// <param name="pairIndex">リセット対象のペアインデックス</param>
    public void ResetTriggerState(int pairIndex)
    {
        if (pairIndex < 0 || pairIndex >= sliderTriggerPairs.Length)
            return;
        // False means "below", so if the slider already sits at or above the threshold, its next
        // change fires the above trigger again.
        sliderTriggerPairs[pairIndex].isAboveThreshold = false;
    }

    /// <summary>
    /// すべてのしきい値判定状態をリセット
    /// </summary>
    public void ResetAllTriggerStates()
    {
        if (sliderTriggerPairs == null)
            return;

        foreach (var pair in sliderTriggerPairs)
        {
            pair.isAboveThreshold = false;
        }
    }

    /// <summary>
    /// しきい値を動的に変更
    /// </summary>
    public void SetThreshold(int pairIndex, float threshold)
    {
        if (pairIndex < 0 || pairIndex >= sliderTriggerPairs.Length)
            return;
        // The flag is not re-evaluated here; the new threshold only applies on the slider's next
        // value change.
        sliderTriggerPairs[pairIndex].threshold = Mathf.Clamp01(threshold);
    }

    /// <summary>
    /// ターゲットのAnimatorを動的に変更
    /// </summary>
    /// <param name="animator">新しいAnimator</param>
    public void SetTargetAnimator(Animator animator)
    {
        // Null is accepted; TriggerAnimation then warns and does nothing.
        targetAnimator = animator;
    }

    /// <summary>
    /// 現在しきい値以上かどうかを取得
    /// </summary>
    /// <param name="pairIndex">ペアインデックス</param>
    /// <returns>しきい値以上かどうか</returns>
    public bool IsAboveThreshold(int pairIndex)
    {
        if (pairIndex < 0 || pairIndex >= sliderTriggerPairs.Length)
            return false;
        return sliderTriggerPairs[pairIndex].isAboveThreshold;
    }

    public void SetEvaluationSuppressed(bool suppress)
    {
        isEvaluationSuppressed = suppress;
    }

    /// <summary>
    /// Same effect as ResetAllTriggerStates: every pair returns to the "below" state.
    /// </summary>
    public void ResetInternalState()
    {
        ResetAllTriggerStates();
    }

    private void OnDestroy()
    {
        if (sliderTriggerPairs != null)
        {
            foreach (var pair in sliderTriggerPairs)
            {
                if (pair.slider != null)
                {
                    // RemoveAllListeners clears every runtime-added listener on the slider,
                    // including ones registered by other components, not only this class's lambda.
                    pair.slider.onValueChanged.RemoveAllListeners();
                }
            }
        }
    }
}
