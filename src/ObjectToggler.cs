/*
 * Shows and hides groups of GameObjects, one toggle button per group, and dims the button while
 * its group is hidden. State lives in two dictionaries keyed by each pair's position in
 * togglePairs: the current visibility, and the button color captured once at Start. Every
 * visibility change funnels through SetObjectsVisibility, which sets each object active or
 * inactive, records the state, and recolors the button. Toggle, show and hide calls, by index or
 * by pair name, all end there. Because keys are list positions, inserting or removing pairs after
 * Start attaches state and colors to different pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ObjectTogglePair
{
    [Tooltip("表示/非表示を切り替えるボタン")]
    public Button toggleButton;
    
    [Tooltip("トグル対象のゲームオブジェクト（複数設定可能）")]
    public List<GameObject> targetObjects = new List<GameObject>();
    
    [Tooltip("ペアの名前（識別用）")]
    public string pairName = "トグル設定";
    
    /// <summary>
    /// Applied in Start even when the pair has no button.
    /// </summary>
    [Tooltip("初期状態（trueで表示、falseで非表示）")]
    public bool initialVisibility = true;
}

/// <summary>
/// ボタン入力に応じてGameObjectの表示/非表示を切り替えるスクリプト（汎用版）
/// ボタンと表示/非表示を切り替えたいGameObjectのペアを複数登録できる
/// </summary>
public class ObjectToggler : MonoBehaviour
{
    [Header("ボタンとオブジェクトのペア設定")]
    [SerializeField] private List<ObjectTogglePair> togglePairs = new List<ObjectTogglePair>();

    [Header("ボタン色設定")]
    [Tooltip("非表示時にボタンの色を暗くする")]
    [SerializeField] private bool dimButtonWhenHidden = true;
    [Tooltip("非表示時の暗さ（0.0〜1.0、小さいほど暗い）")]
    [Range(0f, 1f)]
    [SerializeField] private float dimBrightness = 0.5f;

    /// <summary>
    /// A missing key is treated as visible by both ToggleVisibility and IsVisible.
    /// </summary>
    private Dictionary<int, bool> visibilityStates = new Dictionary<int, bool>();
    /// <summary>
    /// Filled only for pairs whose button has an Image at Start; for other pairs UpdateButtonColor
    /// leaves the button untouched.
    /// </summary>
    private Dictionary<int, Color> originalButtonColors = new Dictionary<int, Color>();

    /// <summary>
    /// 登録されているペアの数を返す
    /// </summary>
    public int PairCount => togglePairs?.Count ?? 0;

    private void Start()
    {
        if (togglePairs != null)
        {
            for (int i = 0; i < togglePairs.Count; i++)
            {
                // The for variable is shared across iterations, so each lambda needs its own copy;
                // otherwise every button would toggle index Count, which is rejected.
                int pairIndex = i;
                ObjectTogglePair pair = togglePairs[i];

                // 元のボタン色を保存
                if (pair.toggleButton != null)
                {
                    Image img = pair.toggleButton.GetComponent<Image>();
                    if (img != null)
                    {
                        // This must run before the SetObjectsVisibility call below. If the order
                        // were swapped, a pair starting hidden would find no stored color and its
                        // button would stay undimmed.
                        originalButtonColors[i] = img.color;
                    }
                }

                // 初期表示状態を設定
                visibilityStates[i] = pair.initialVisibility;
                SetObjectsVisibility(i, pair.initialVisibility);

                // ボタンクリックイベントを登録
                if (pair.toggleButton != null)
                {
                    pair.toggleButton.onClick.AddListener(() => ToggleVisibility(pairIndex));
                }
                else
                {
                    Debug.LogWarning($"[ObjectToggler] ボタンが設定されていません: {pair.pairName}");
                }
            }
        }
    }

    /// <summary>
    /// ボタンが押されたときに呼び出される（ペアのインデックスを指定）
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    public void ToggleVisibility(int pairIndex)
    {
        if (togglePairs == null || pairIndex < 0 || pairIndex >= togglePairs.Count)
            return;

        // Example: a pair never initialized has no key, so it counts as visible, and the first
        // toggle hides it.
        bool currentState = visibilityStates.ContainsKey(pairIndex) ? visibilityStates[pairIndex] : true;
        
        // 状態を反転
        bool newState = !currentState;

        // オブジェクトの表示/非表示を切り替え
        SetObjectsVisibility(pairIndex, newState);

        // 状態を保存
        visibilityStates[pairIndex] = newState;
    }

    /// <summary>
    /// 指定したペアの全オブジェクトの表示/非表示を直接設定
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    /// <param name="visible">表示する場合はtrue</param>
    public void SetObjectsVisibility(int pairIndex, bool visible)
    {
        if (togglePairs == null || pairIndex < 0 || pairIndex >= togglePairs.Count)
            return;

        ObjectTogglePair pair = togglePairs[pairIndex];
        
        if (pair.targetObjects != null)
        {
            foreach (GameObject obj in pair.targetObjects)
            {
                if (obj != null)
                {
                    // An object listed in two pairs ends up in whichever state was set last.
                    obj.SetActive(visible);
                }
            }
        }

        // 状態をキャッシュに保存
        visibilityStates[pairIndex] = visible;

        // ボタンの色を変更（視覚的フィードバック）
        UpdateButtonColor(pairIndex, visible);
    }

    /// <summary>
    /// ボタンの色を更新（表示/非表示の視覚的フィードバック）
    /// </summary>
    private void UpdateButtonColor(int pairIndex, bool visible)
    {
        // When dimming is off, showing does not restore colors either, so turning it off while a
        // button is dimmed leaves that button dark.
        if (!dimButtonWhenHidden)
            return;

        if (togglePairs == null || pairIndex < 0 || pairIndex >= togglePairs.Count)
            return;

        ObjectTogglePair pair = togglePairs[pairIndex];
        if (pair.toggleButton == null)
            return;

        Image img = pair.toggleButton.GetComponent<Image>();
        if (img == null)
            return;

        if (visible)
        {
            // 表示時は元の色に戻す
            if (originalButtonColors.ContainsKey(pairIndex))
            {
                img.color = originalButtonColors[pairIndex];
            }
        }
        else
        {
            // 非表示時は色を暗くする
            if (originalButtonColors.ContainsKey(pairIndex))
            {
                Color originalColor = originalButtonColors[pairIndex];
                // Dimming always starts from the stored original, so repeated hides do not
                // compound. Example: original (1, 0.8, 0.6, 1) with dimBrightness 0.5 gives (0.5,
                // 0.4, 0.3, 1); alpha is kept.
                Color dimmedColor = new Color(
                    originalColor.r * dimBrightness,
                    originalColor.g * dimBrightness,
                    originalColor.b * dimBrightness,
                    originalColor.a
                );
                img.color = dimmedColor;
            }
        }
    }

    /// <summary>
    /// 指定したペアのオブジェクトを強制的に表示する
    /// </summary>
    public void ShowObjects(int pairIndex)
    {
        SetObjectsVisibility(pairIndex, true);
    }

    /// <summary>
    /// 指定したペアのオブジェクトを強制的に非表示にする
    /// </summary>
    public void HideObjects(int pairIndex)
    {
        SetObjectsVisibility(pairIndex, false);
    }

    /// <summary>
    /// 全ペアのオブジェクトを表示する
    /// </summary>
    public void ShowAll()
    {
        // Runs every index through SetObjectsVisibility, so button colors are restored too.
        if (togglePairs == null) return;
        for (int i = 0; i < togglePairs.Count; i++)
        {
            SetObjectsVisibility(i, true);
        }
    }

    /// <summary>
    /// 全ペアのオブジェクトを非表示にする
    /// </summary>
    public void HideAll()
    {
        if (togglePairs == null) return;
        for (int i = 0; i < togglePairs.Count; i++)
        {
            SetObjectsVisibility(i, false);
        }
    }

    /// <summary>
    /// 指定したペアのオブジェクトが表示状態かどうかを取得する
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    /// <returns>表示状態ならtrue</returns>
    public bool IsVisible(int pairIndex)
    {
        if (pairIndex < 0 || pairIndex >= togglePairs.Count)
            return false;
            
        // Returns the default "visible" for a pair with no recorded state.
        if (!visibilityStates.ContainsKey(pairIndex))
            return true; // 初期状態は表示

        return visibilityStates[pairIndex];
    }

    /// <summary>
    /// ペアの名前で表示をトグルする
    /// </summary>
    /// <param name="pairName">ペアの名前</param>
    /// <returns>成功したらtrue</returns>
    public bool ToggleByName(string pairName)
    {
        if (togglePairs == null || string.IsNullOrEmpty(pairName))
            return false;

        for (int i = 0; i < togglePairs.Count; i++)
        {
            // The comparison is ordinal and case-sensitive, and the first match wins, so with
            // duplicate names later pairs cannot be reached by name.
            if (togglePairs[i].pairName == pairName)
            {
                ToggleVisibility(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ペアの名前で表示状態を直接設定する
    /// </summary>
    public bool SetVisibilityByName(string pairName, bool visible)
    {
        if (togglePairs == null || string.IsNullOrEmpty(pairName))
            return false;

        for (int i = 0; i < togglePairs.Count; i++)
        {
            if (togglePairs[i].pairName == pairName)
            {
                SetObjectsVisibility(i, visible);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定したペアの名前を取得する
    /// </summary>
    public string GetPairName(int pairIndex)
    {
        if (pairIndex < 0 || pairIndex >= togglePairs.Count)
            return string.Empty;
        return togglePairs[pairIndex].pairName;
    }

    private void OnDestroy()
    {
        // ボタンイベントの登録解除
        if (togglePairs != null)
        {
            foreach (var pair in togglePairs)
            {
                if (pair.toggleButton != null)
                {
                    // Clears every runtime listener on the button, including ones other scripts
                    // registered.
                    pair.toggleButton.onClick.RemoveAllListeners();
                }
            }
        }
    }
}
