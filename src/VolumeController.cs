/*
 * Maps each slider's value, clamped to 0–1 by Mathf.Lerp, linearly onto its AudioSource's volume
 * between a per-pair minimum and maximum. Start validates each pair, subscribes its slider and
 * applies the slider's starting value, so the source matches the slider before any input. Later
 * slider changes flow through OnSliderValueChanged into ApplyVolume unless evaluation is
 * suppressed. SetVolume works the other way: it clamps a volume into the range and moves the
 * slider silently. Mute is kept on the source separately from volume, so muting leaves the level
 * untouched.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スライダーとオーディオソースのペアを定義するクラス
/// </summary>
[System.Serializable]
public class VolumeSliderPair
{
    [Tooltip("ペアの名前（識別用）")]
    public string pairName = "音量設定";
    [Tooltip("音量を調整するスライダー")]
    public Slider volumeSlider;
    [Tooltip("対象のAudioSource")]
    public AudioSource audioSource;
    [Tooltip("最小音量（0.0〜1.0）")]
    [Range(0f, 1f)]
    public float minVolume = 0f;
    [Tooltip("最大音量（0.0〜1.0）")]
    [Range(0f, 1f)]
    public float maxVolume = 1f;
}

/// <summary>
/// スライダーの値に応じて配下のAudioSourceのボリュームを変化させるスクリプト
/// </summary>
public class VolumeController : MonoBehaviour, ISliderEvaluator
{
    [Header("スライダーと音量のペア設定")]
    [SerializeField]
    private VolumeSliderPair[] volumeSliderPairs;

    private bool isEvaluationSuppressed = false;
    
    // Start is called before the first frame update
    void Start()
    {
        // 各ペアに対してスライダーのイベントを設定
        if (volumeSliderPairs != null)
        {
            for (int i = 0; i < volumeSliderPairs.Length; i++)
            {
                // Listeners carry the index, not the pair's values, so ApplyVolume reads the
                // current range and a later SetVolumeRange applies on the next slider move.
                int pairIndex = i; // クロージャのためにローカル変数にキャプチャ
                VolumeSliderPair pair = volumeSliderPairs[i];
                
                if (pair.volumeSlider == null)
                {
                    Debug.LogWarning($"[VolumeController] スライダーが設定されていません: {pair.pairName}");
                    // Skipped pairs get no listener and keep whatever volume their source already
                    // had.
                    continue;
                }
                
                if (pair.audioSource == null)
                {
                    Debug.LogWarning($"[VolumeController] AudioSourceが設定されていません: {pair.pairName}");
                    continue;
                }
                
                // スライダーの値変更イベントにリスナーを追加
                pair.volumeSlider.onValueChanged.AddListener((value) => OnSliderValueChanged(pairIndex, value));
                
                // 初期音量を設定
                ApplyVolume(pairIndex, pair.volumeSlider.value);
            }
        }
    }
    
    /// <summary>
    /// スライダーの値が変更された時の処理
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    /// <param name="value">スライダーの値（0.0〜1.0）</param>
    private void OnSliderValueChanged(int pairIndex, float value)
    {
        // Moves made while suppressed are dropped, not queued; the volume catches up only at the
        // next unsuppressed change.
        if (isEvaluationSuppressed) return;
        ApplyVolume(pairIndex, value);
    }
    
    /// <summary>
    /// ボリュームを適用する
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    /// <param name="sliderValue">スライダーの値（0.0〜1.0）</param>
    private void ApplyVolume(int pairIndex, float sliderValue)
    {
        if (pairIndex < 0 || pairIndex >= volumeSliderPairs.Length)
        {
            return;
        }
        
        VolumeSliderPair pair = volumeSliderPairs[pairIndex];
        
        if (pair.audioSource == null)
        {
            return;
        }
        
        // スライダーの値を最小音量と最大音量の範囲にマッピング
        float volume = Mathf.Lerp(pair.minVolume, pair.maxVolume, sliderValue);
        
        // AudioSourceのボリュームを設定
        pair.audioSource.volume = volume;
    }
    
    /// <summary>
    /// 手動でボリュームを設定する（スライダー以外から呼ぶ場合）
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    /// <param name="volume">ボリューム（0.0〜1.0）</param>
    public void SetVolume(int pairIndex, float volume)
    {
        if (pairIndex < 0 || pairIndex >= volumeSliderPairs.Length)
        {
            return;
        }
        
        VolumeSliderPair pair = volumeSliderPairs[pairIndex];
        
        if (pair.audioSource == null)
        {
            return;
        }
        
        // With range 0.2–0.8, SetVolume(i, 1.0) sets 0.8, and the slider then moves to
        // InverseLerp(0.2, 0.8, 0.8) = 1.
        float clampedVolume = Mathf.Clamp(volume, pair.minVolume, pair.maxVolume);
        pair.audioSource.volume = clampedVolume;
        
        // スライダーの値も更新
        if (pair.volumeSlider != null)
        {
            float sliderValue = Mathf.InverseLerp(pair.minVolume, pair.maxVolume, clampedVolume);
            // Setting the value without notify keeps OnSliderValueChanged from firing and
            // reapplying the volume through Lerp.
            pair.volumeSlider.SetValueWithoutNotify(sliderValue);
        }
    }
    
    /// <summary>
    /// 現在のボリュームを取得する
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    /// <returns>現在のボリューム（0.0〜1.0）</returns>
    public float GetVolume(int pairIndex)
    {
        if (pairIndex < 0 || pairIndex >= volumeSliderPairs.Length)
        {
            return 0f;
        }
        
        VolumeSliderPair pair = volumeSliderPairs[pairIndex];
        
        if (pair.audioSource == null)
        {
            return 0f;
        }
        
        // This returns the stored level even while the source is muted.
        return pair.audioSource.volume;
    }
    
    /// <summary>
    /// ミュートにする
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    public void Mute(int pairIndex)
    {
        if (pairIndex < 0 || pairIndex >= volumeSliderPairs.Length)
        {
            return;
        }
        
        VolumeSliderPair pair = volumeSliderPairs[pairIndex];
        if (pair.audioSource != null)
        {
            pair.audioSource.mute = true;
        }
    }
    
    /// <summary>
    /// ミュートを解除する
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    public void Unmute(int pairIndex)
    {
        if (pairIndex < 0 || pairIndex >= volumeSliderPairs.Length)
        {
            return;
        }
        
        VolumeSliderPair pair = volumeSliderPairs[pairIndex];
        if (pair.audioSource != null)
        {
            pair.audioSource.mute = false;
        }
    }
    
    /// <summary>
    /// 全ペアのAudioSourceをミュートする
    /// </summary>
    public void MuteAll()
    {
        if (volumeSliderPairs == null) return;
        
        foreach (var pair in volumeSliderPairs)
        {
            if (pair.audioSource != null)
            {
                pair.audioSource.mute = true;
            }
        }
    }
    
    /// <summary>
    /// 全ペアのAudioSourceのミュートを解除する
    /// </summary>
    public void UnmuteAll()
    {
        if (volumeSliderPairs == null) return;
        
        foreach (var pair in volumeSliderPairs)
        {
            if (pair.audioSource != null)
            {
                pair.audioSource.mute = false;
            }
        }
    }
    
    /// <summary>
    /// ペアの音量範囲を動的に変更する
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    /// <param name="minVolume">最小音量</param>
    /// <param name="maxVolume">最大音量</param>
    public void SetVolumeRange(int pairIndex, float minVolume, float maxVolume)
    {
        if (pairIndex < 0 || pairIndex >= volumeSliderPairs.Length)
        {
            return;
        }
        
        // Each bound is clamped to 0–1 on its own and the two are not ordered, so min 0.9 with max
        // 0.1 makes the slider lower the volume as it rises.
        volumeSliderPairs[pairIndex].minVolume = Mathf.Clamp01(minVolume);
        volumeSliderPairs[pairIndex].maxVolume = Mathf.Clamp01(maxVolume);
        
        // 現在のスライダー値で再適用
        if (volumeSliderPairs[pairIndex].volumeSlider != null)
        {
            // Without a slider, the new range is stored but the source keeps its volume until
            // SetVolume or a slider change applies it.
            ApplyVolume(pairIndex, volumeSliderPairs[pairIndex].volumeSlider.value);
        }
    }

    /// <summary>
    /// スライダーの評価（外部イベント）による音量変更を一時的に停止・再開する
    /// </summary>
    public void SetEvaluationSuppressed(bool suppress)
    {
        // Only slider events honour this flag; SetVolume and SetVolumeRange still change the
        // volume while suppressed.
        isEvaluationSuppressed = suppress;
    }

    /// <summary>
    /// 内部状態をリセットする
    /// </summary>
    public void ResetInternalState()
    {
    }
    
    void OnDestroy()
    {
        // オブジェクトが破棄される時にイベントリスナーを削除
        if (volumeSliderPairs != null)
        {
            foreach (var pair in volumeSliderPairs)
            {
                if (pair.volumeSlider != null)
                {
                    // This removes every runtime listener on the slider, including those added by
                    // other components.
                    pair.volumeSlider.onValueChanged.RemoveAllListeners();
                }
            }
        }
    }
}
