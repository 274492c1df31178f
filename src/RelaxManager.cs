/*
 * Accumulates a relaxation value over time while a massage is active and shows objects the first
 * time it reaches the maximum. Each massage button toggles a massage whose rate is its base rate
 * times a multiplier taken from its own speed slider (range 0.5 to 1.5). Clicking a different
 * button switches the rate without stopping. Update adds rate × deltaTime while massaging and
 * pushes the value to the display slider every frame. Stop buttons end the massage but keep the
 * last rate; reset buttons zero the value, rate and state and hide the max objects again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マッサージボタンの設定データ
/// </summary>
[System.Serializable]
public class MassageButtonData
{
    public Button button;                      // マッサージボタン
    /// <summary>
    /// Optional; without it speedMultiplier stays at its initial 1.
    /// </summary>
    public Slider speedSlider;                 // リラックス度上昇速度調整スライダー（任意・個別）

    /// <summary>
    /// 実際に適用される上昇速度を計算するプロパティ
    /// 基準速度に速度倍率を掛けて求める
    /// </summary>
    public float EffectiveIncreaseRate => baseIncreaseRate * speedMultiplier;

    public float baseIncreaseRate = 5f;        // 1秒間にリラックス度が上昇する量（基準値）

    public string buttonName = "マッサージ";   // マッサージの名前（識別用）

    /// <summary>
    /// Written only by the speed slider listener and the Start setup; hidden because a value edited
    /// in the inspector would be overwritten when a slider is present.
    /// </summary>
    [HideInInspector]
    public float speedMultiplier = 1f;         // 速度倍率（スライダー値から算出、外部公開用）
}

/// <summary>
/// リラックス度を管理するマネージャー
/// </summary>
public class RelaxManager : MonoBehaviour
{
    [Header("リラックス度設定")]
    [SerializeField] private float maxRelaxValue = 100f;         // リラックス度の最大値

    [Header("UI参照")]
    [SerializeField] private Slider relaxSlider;                // リラックス度表示用スライダー

    [Header("マッサージボタン設定")]
    [SerializeField] private MassageButtonData[] massageButtons; // マッサージボタンと基準倍率のペア

    [Header("マッサージ停止ボタン設定")]
    [Tooltip("マッサージ（値の上昇）を停止するボタン（複数設定可能）")]
    [SerializeField] private Button[] stopButtons;

    [Header("リラックス度リセットボタン設定")]
    [Tooltip("リラックス度を0にリセットするボタン（複数設定可能）")]
    [SerializeField] private Button[] resetButtons;

    [Header("リラックス度最大時の表示オブジェクト")]
    [SerializeField] private GameObject[] objectsToShowOnMaxRelax; // リラックス度100%到達時に表示するオブジェクト

    private float currentRelaxValue;            // 現在のリラックス度
    private float currentIncreaseRate;          // 現在のマッサージによる上昇率
    private bool isMassaging;                    // マッサージ中フラグ
    private bool hasReachedMaxRelax;              // 一度最大値に到達済みかフラグ

    // プロパティ
    public float CurrentRelaxValue => currentRelaxValue;
    public float MaxRelaxValue => maxRelaxValue;
    public bool IsMassaging => isMassaging;
    public float CurrentIncreaseRate => currentIncreaseRate;
    public bool HasReachedMaxRelax => hasReachedMaxRelax;

    /// <summary>
    /// -1 means no button is active; both StopMassage and ResetRelaxValue return to it.
    /// </summary>
    private int activeButtonIndex = -1;              // 現在アクティブなボタンのインデックス

    private void Start()
    {
        // スライダーの初期設定
        if (relaxSlider != null)
        {
            relaxSlider.minValue = 0f;
            relaxSlider.maxValue = maxRelaxValue;
            // SetValueWithoutNotify keeps the slider's onValueChanged listeners from firing during
            // setup.
            relaxSlider.SetValueWithoutNotify(currentRelaxValue);
        }

        // マッサージボタンとスライダーのイベントリスナーを登録
        if (massageButtons != null)
        {
            for (int i = 0; i < massageButtons.Length; i++)
            {
                int buttonIndex = i;

                // ボタンにリスナーを登録
                if (massageButtons[i].button != null)
                {
                    massageButtons[i].button.onClick.AddListener(() => OnMassageButtonClicked(buttonIndex));
                }

                // スライダーの初期設定と変更リスナー登録
                if (massageButtons[i].speedSlider != null)
                {
                    // The range and the start value of 1 override whatever the inspector holds.
                    // Because the value is set without notify, speedMultiplier is assigned by hand
                    // on the next lines.
                    massageButtons[i].speedSlider.minValue = 0.5f;
                    massageButtons[i].speedSlider.maxValue = 1.5f;
                    massageButtons[i].speedSlider.SetValueWithoutNotify(1f);
                    massageButtons[i].speedMultiplier = 1f;
                    massageButtons[i].speedSlider.onValueChanged.AddListener((value) => OnSpeedSliderChanged(buttonIndex, value));
                }
            }
        }

        // 停止ボタンのイベントリスナーを登録
        if (stopButtons != null)
        {
            foreach (Button stopButton in stopButtons)
            {
                if (stopButton != null)
                {
                    stopButton.onClick.AddListener(StopMassage);
                }
            }
        }

        // リセットボタンのイベントリスナーを登録
        if (resetButtons != null)
        {
            foreach (Button resetButton in resetButtons)
            {
                if (resetButton != null)
                {
                    resetButton.onClick.AddListener(ResetRelaxValue);
                }
            }
        }
    }

    /// <summary>
    /// 個別スライダーの値が変更されたときの処理
    /// </summary>
    private void OnSpeedSliderChanged(int buttonIndex, float value)
    {
        // Guards against indexes that no longer fit the array.
        if (buttonIndex < 0 || buttonIndex >= massageButtons.Length)
            return;

        massageButtons[buttonIndex].speedMultiplier = value;

        // マッサージ中のボタンの倍率が変わった場合、即座にcurrentIncreaseRateに反映
        if (activeButtonIndex == buttonIndex && isMassaging)
        {
            currentIncreaseRate = massageButtons[buttonIndex].EffectiveIncreaseRate;
        }
    }

    private void Update()
    {
        // マッサージ中であればリラックス度を上昇
        if (isMassaging)
        {
            // Scaling by the frame time makes growth frame-rate independent; since deltaTime is
            // scaled time, a timeScale of 0 pauses it.
            IncreaseRelaxValue(currentIncreaseRate * Time.deltaTime);
        }

        // UI更新
        UpdateSlider();
    }

    /// <summary>
    /// マッサージボタンが押されたときの処理
    /// 同時押し無効のToggle動作：押されていないときに押すとマッサージON・速度割り当て、再度押すとマッサージOFF
    /// 速度は対応する専用スライダーの値に基づく
    /// </summary>
    private void OnMassageButtonClicked(int buttonIndex)
    {
        if (buttonIndex < 0 || buttonIndex >= massageButtons.Length)
            return;

        // 押されたボタンが既存のアクティブボタンと同じであればマッサージをOFF（単押しで強制停止）
        if (activeButtonIndex == buttonIndex)
        {
            if (isMassaging)
            {
                StopMassage();
            }
            else
            {
                StartMassageWithRate(massageButtons[buttonIndex].EffectiveIncreaseRate);
                activeButtonIndex = buttonIndex;
            }
            return;
        }

        // 同時押し無効：新しいボタンを押したらマッサージを開始し、速度を割り当てる
        StartMassageWithRate(massageButtons[buttonIndex].EffectiveIncreaseRate);
        activeButtonIndex = buttonIndex;
    }

    /// <summary>
    /// 指定した上昇率でマッサージを開始する
    /// </summary>
    public void StartMassageWithRate(float rate)
    {
        // Leaves activeButtonIndex unchanged, so a later slider change still updates the rate only
        // if its button is the recorded active one.
        currentIncreaseRate = rate;
        isMassaging = true;
    }

    /// <summary>
    /// マッサージを開始する（リラックス度の自動上昇を有効化）
    /// </summary>
    public void StartMassage()
    {
        // Reuses currentIncreaseRate as it stands: the last rate after a stop, but 0 initially or
        // after a reset, so the value does not grow then.
        isMassaging = true;
    }

    /// <summary>
    /// マッサージを停止する（リラックス度の自動上昇を無効化）
    /// 速度は最後に押していたボタンの速度が保持される
    /// </summary>
    public void StopMassage()
    {
        // currentIncreaseRate is kept, so StartMassage can resume at the same speed.
        isMassaging = false;
        activeButtonIndex = -1;
    }

    /// <summary>
    /// リラックス度を上昇させる
    /// </summary>
    /// <param name="amount">上昇量</param>
    public void IncreaseRelaxValue(float amount)
    {
        // The result is clamped to 0..maxRelaxValue, so a negative amount lowers the value and
        // overshoot is cut at the max.
        currentRelaxValue = Mathf.Clamp(currentRelaxValue + amount, 0f, maxRelaxValue);

        // 最大値到達時の処理（一度だけ呼ばれる）
        if (!hasReachedMaxRelax && currentRelaxValue >= maxRelaxValue)
        {
            // Only ResetRelaxValue clears this flag. DecreaseRelaxValue does not, so falling below
            // the max and reaching it again does not show the objects a second time.
            hasReachedMaxRelax = true;
            ShowMaxRelaxObjects();
        }
    }

    /// <summary>
    /// リラックス度最大時のオブジェクトを表示する
    /// </summary>
    private void ShowMaxRelaxObjects()
    {
        if (objectsToShowOnMaxRelax != null)
        {
            foreach (GameObject obj in objectsToShowOnMaxRelax)
            {
                if (obj != null)
                {
                    obj.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// リラックス度最大時のオブジェクトを非表示にする（リセット時用）
    /// </summary>
    private void HideMaxRelaxObjects()
    {
        if (objectsToShowOnMaxRelax != null)
        {
            foreach (GameObject obj in objectsToShowOnMaxRelax)
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// リラックス度を直接減少させる
    /// </summary>
    /// <param name="amount">減少量</param>
    public void DecreaseRelaxValue(float amount)
    {
        // Leaves hasReachedMaxRelax and the shown objects unchanged.
        currentRelaxValue = Mathf.Clamp(currentRelaxValue - amount, 0f, maxRelaxValue);
    }

    /// <summary>
    /// リラックス度を0にリセットする
    /// </summary>
    public void ResetRelaxValue()
    {
        currentRelaxValue = 0f;
        isMassaging = false;
        activeButtonIndex = -1;
        // Zeroing the rate means a bare StartMassage after a reset adds nothing until a button or
        // rate setter supplies a new rate.
        currentIncreaseRate = 0f;
        hasReachedMaxRelax = false;
        HideMaxRelaxObjects();
    }

    /// <summary>
    /// 上昇率を直接設定する
    /// </summary>
    public void SetRelaxIncreaseRate(float rate)
    {
        // Does not start a massage; it takes effect on the next frame only while massaging, and
        // the next button press overwrites it.
        currentIncreaseRate = rate;
    }

    /// <summary>
    /// スライダーの表示を更新
    /// </summary>
    private void UpdateSlider()
    {
        if (relaxSlider != null)
        {
            relaxSlider.value = currentRelaxValue;
        }
    }

    private void OnDestroy()
    {
        // リスナーのクリーンアップ
        if (massageButtons != null)
        {
            foreach (MassageButtonData data in massageButtons)
            {
                if (data.button != null)
                {
                    // Clears every runtime listener on these controls, including any registered by
                    // other scripts.
                    data.button.onClick.RemoveAllListeners();
                }
                if (data.speedSlider != null)
                {
                    data.speedSlider.onValueChanged.RemoveAllListeners();
                }
            }
        }

        if (stopButtons != null)
        {
            foreach (Button stopButton in stopButtons)
            {
                if (stopButton != null)
                {
                    stopButton.onClick.RemoveAllListeners();
                }
            }
        }

        if (resetButtons != null)
        {
            foreach (Button resetButton in resetButtons)
            {
                if (resetButton != null)
                {
                    resetButton.onClick.RemoveAllListeners();
                }
            }
        }
    }
}
