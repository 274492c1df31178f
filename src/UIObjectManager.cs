/*
 * Wires each configured button to a group of GameObjects so that a click sets every object in that
 * group active or inactive, according to the group's showObjects flag. Start adds one listener per
 * non-null button, and each listener carries its group's index. OnButtonClicked, ShowObjects,
 * HideObjects and ToggleObjects all look the group up by that index and skip null objects.
 * ResetAllObjects puts every group into the opposite of its click state, and OnDestroy clears the
 * listeners from the configured buttons.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボタンと対象オブジェクトのペアを定義するクラス
/// </summary>
[System.Serializable]
public class UIButtonObjectPair
{
    /// <summary>
    /// A button listed in several pairs gets one listener per pair, so a single click applies each
    /// of those pairs.
    /// </summary>
    [Tooltip("クリックを検知するボタン（複数設定可能）")]
    public Button[] buttons;
    [Tooltip("対象のゲームオブジェクト（複数設定可能）")]
    public GameObject[] targetObjects;
    /// <summary>
    /// This is read at click time and by ResetAllObjects, so changing it at runtime takes effect on
    /// the next click.
    /// </summary>
    [Tooltip("ボタン押下時に表示する場合はtrue、非表示にする場合はfalse")]
    public bool showObjects = true;
}

/// <summary>
/// ボタンとオブジェクトのペアを管理するスクリプト
/// </summary>
public class UIObjectManager : MonoBehaviour
{
    [Header("ボタンとオブジェクトのペア設定")]
    [SerializeField]
    private UIButtonObjectPair[] buttonObjectPairs;
    
    void Start()
    {
        // 各ペアに対してボタンのイベントを設定
        if (buttonObjectPairs != null)
        {
            for (int i = 0; i < buttonObjectPairs.Length; i++)
            {
                // If i were captured directly, every lambda would see i equal to Length after the
                // loop, and the range check in OnButtonClicked would then ignore every click.
                int pairIndex = i; // クロージャのためにローカル変数にキャプチャ
                
                if (buttonObjectPairs[i].buttons != null)
                {
                    foreach (Button button in buttonObjectPairs[i].buttons)
                    {
                        if (button != null)
                        {
                            // Listeners are added only here, so buttons assigned after Start are
                            // never wired.
                            button.onClick.AddListener(() => OnButtonClicked(pairIndex));
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// ボタンが押された時の処理
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    private void OnButtonClicked(int pairIndex)
    {
        if (pairIndex < 0 || pairIndex >= buttonObjectPairs.Length)
        {
            return;
        }
        
        UIButtonObjectPair pair = buttonObjectPairs[pairIndex];
        
        if (pair.targetObjects == null)
        {
            return;
        }
        
        // 対象オブジェクトの表示状態を切り替え
        foreach (GameObject targetObj in pair.targetObjects)
        {
            if (targetObj != null)
            {
                // The state is set rather than flipped, so clicking a show button twice still
                // leaves the objects shown.
                targetObj.SetActive(pair.showObjects);
            }
        }
    }
    
    /// <summary>
    /// 指定したペアのオブジェクトを表示
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    public void ShowObjects(int pairIndex)
    {
        // An out-of-range index from a public caller is ignored instead of throwing.
        if (pairIndex < 0 || pairIndex >= buttonObjectPairs.Length)
        {
            return;
        }
        
        UIButtonObjectPair pair = buttonObjectPairs[pairIndex];
        
        if (pair.targetObjects == null)
        {
            return;
        }
        
        foreach (GameObject targetObj in pair.targetObjects)
        {
            if (targetObj != null)
            {
                // This forces the objects active regardless of the pair's showObjects setting.
                targetObj.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// 指定したペアのオブジェクトを非表示
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    public void HideObjects(int pairIndex)
    {
        if (pairIndex < 0 || pairIndex >= buttonObjectPairs.Length)
        {
            return;
        }
        
        UIButtonObjectPair pair = buttonObjectPairs[pairIndex];
        
        if (pair.targetObjects == null)
        {
            return;
        }
        
        foreach (GameObject targetObj in pair.targetObjects)
        {
            if (targetObj != null)
            {
                targetObj.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// 指定したペアのオブジェクトの表示状態を切り替え
    /// </summary>
    /// <param name="pairIndex">ペアのインデックス</param>
    public void ToggleObjects(int pairIndex)
    {
        if (pairIndex < 0 || pairIndex >= buttonObjectPairs.Length)
        {
            return;
        }
        
        UIButtonObjectPair pair = buttonObjectPairs[pairIndex];
        
        if (pair.targetObjects == null || pair.targetObjects.Length == 0)
        {
            return;
        }
        
        // The first present object's state decides the new state for all, so mixed groups end up
        // uniform.
        GameObject firstObj = System.Array.Find(pair.targetObjects, targetObj => targetObj != null);
        if (firstObj == null)
        {
            return;
        }
        // activeSelf reads the object's own flag, so an object under an inactive parent still
        // counts as active here and the group is then deactivated.
        bool newState = !firstObj.activeSelf;
        
        foreach (GameObject targetObj in pair.targetObjects)
        {
            if (targetObj != null)
            {
                targetObj.SetActive(newState);
            }
        }
    }
    
    /// <summary>
    /// 全ペアのオブジェクトをリセット（showObjects設定の逆状態にする）
    /// </summary>
    public void ResetAllObjects()
    {
        if (buttonObjectPairs == null)
        {
            return;
        }
        
        foreach (UIButtonObjectPair pair in buttonObjectPairs)
        {
            if (pair.targetObjects != null)
            {
                foreach (GameObject targetObj in pair.targetObjects)
                {
                    if (targetObj != null)
                    {
                        // A pair with showObjects true ends hidden and one with false ends shown,
                        // so each group returns to the state its button would undo.
                        targetObj.SetActive(!pair.showObjects);
                    }
                }
            }
        }
    }
    
    void OnDestroy()
    {
        // クリーンアップ
        if (buttonObjectPairs != null)
        {
            foreach (UIButtonObjectPair pair in buttonObjectPairs)
            {
                if (pair.buttons != null)
                {
                    foreach (Button button in pair.buttons)
                    {
                        if (button != null)
                        {
                            // This removes every runtime listener on the button, including any
                            // that other scripts added, not only this class's.
                            button.onClick.RemoveAllListeners();
                        }
                    }
                }
            }
        }
    }
}
