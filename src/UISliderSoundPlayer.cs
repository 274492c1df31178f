/*
 * Plays a cue on one shared AudioSource when a slider rises to its threshold, and restores the
 * clip the source held before when the slider drops back below. Awake records which side of the
 * threshold each slider starts on and subscribes to it. Each later change compares the value with
 * that stored side, so only crossings produce sound, not every move. Callers can pause this
 * evaluation with SetEvaluationSuppressed and clear the stored sides with ResetInternalState.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// スライダーと音声のペアを定義するクラス
/// </summary>
[System.Serializable]
public class SliderAudioPair
{
    [Tooltip("対象となるUIスライダー")]
    public Slider slider;
    [Tooltip("音声切り替えのしきい値")]
    public float threshold = 0.5f;
    [Tooltip("しきい値以上になった時に再生する効果音")]
    public AudioClip overThresholdClip;

    // 内部管理用（インスペクターには表示しない）
    [HideInInspector] public bool isOverThreshold;
    /// <summary>
    /// Set at the upward crossing; if the source had no clip then, it stays null and the downward
    /// crossing stops playback instead of replaying a clip.
    /// </summary>
    [HideInInspector] public AudioClip originalClip;
}

public class UISliderSoundPlayer : MonoBehaviour, ISliderEvaluator
{
    [Header("再生に使用するAudioSource")]
    [Tooltip("音を鳴らす先のオブジェクトのAudioSourceをアサインしてください")]
    public AudioSource targetAudioSource;

    [Header("スライダーと効果音の設定")]
    public List<SliderAudioPair> sliderAudioPairs = new List<SliderAudioPair>();

    private bool isEvaluationSuppressed = false;

    void Awake()
    {
        if (targetAudioSource == null)
        {
            Debug.LogError("[UISliderSoundPlayer] 対象のAudioSourceが設定されていません。インスペクターからアサインしてください。");
            // Returning here leaves every slider unsubscribed, so this component plays nothing.
            return;
        }

        // 各スライダーのイベントリスナーとしてメソッドを登録
        foreach (var pair in sliderAudioPairs)
        {
            if (pair.slider != null && pair.overThresholdClip != null)
            {
                // シーン起動時の値でしきい値状態を初期化
                pair.isOverThreshold = (pair.slider.value >= pair.threshold);
                
                // Each foreach iteration has its own pair variable, so each lambda updates only
                // its own pair's state.
                pair.slider.onValueChanged.AddListener((value) => OnSliderValueChanged(pair, value));
            }
            else
            {
                Debug.LogWarning("[UISliderSoundPlayer] SliderまたはAudioClipが設定されていないペアがあります。");
            }
        }
    }

    private void OnSliderValueChanged(SliderAudioPair pair, float currentValue)
    {
        // Changes made while suppressed update neither the sound nor isOverThreshold. For example,
        // with threshold 0.5, a slider moved from 0.3 to 0.8 while suppressed plays the cue on its
        // first change after suppression ends.
        if (isEvaluationSuppressed) return;

        // A value exactly at the threshold counts as over: with threshold 0.5, a value of 0.5
        // plays the cue.
        if (currentValue >= pair.threshold && !pair.isOverThreshold)
        {
            // しきい値を超えた時の処理（元のクリップを記録し、切り替えて再生）
            // After ResetInternalState the source may still hold this pair's cue, which is not
            // taken as the original.
            if (targetAudioSource.clip != pair.overThresholdClip)
            {
                pair.originalClip = targetAudioSource.clip;
            }
            targetAudioSource.clip = pair.overThresholdClip;
            targetAudioSource.Play();
            pair.isOverThreshold = true;
        }
        else if (currentValue < pair.threshold && pair.isOverThreshold)
        {
            // しきい値を下回った時の処理（元のクリップに戻して再生）
            targetAudioSource.clip = pair.originalClip;
            if (pair.originalClip != null)
            {
                targetAudioSource.Play();
            }
            else
            {
                targetAudioSource.Stop();
            }
            pair.isOverThreshold = false;
        }
    }

    /// <summary>
    /// スライダーの評価（外部イベント）による音声切り替えを一時的に停止・再開する
    /// </summary>
    public void SetEvaluationSuppressed(bool suppress)
    {
        isEvaluationSuppressed = suppress;
    }

    /// <summary>
    /// 内部状態（しきい値との比較状態）をリセットする
    /// </summary>
    public void ResetInternalState()
    {
        foreach (var pair in sliderAudioPairs)
        {
            // After this, a slider already above its threshold plays its cue again on its next
            // change.
            pair.isOverThreshold = false;
        }
    }

    void OnDestroy()
    {
        // オブジェクト破棄時にリスナーを解除
        foreach (var pair in sliderAudioPairs)
        {
            if (pair.slider != null)
            {
                pair.slider.onValueChanged.RemoveAllListeners();
            }
        }
    }
}
