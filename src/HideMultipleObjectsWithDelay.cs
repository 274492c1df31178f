/*
 * Hides a set of GameObjects a fixed delay after a button click. Start wires the click to
 * OnHideButtonClicked. That handler starts a coroutine only when at least one target is assigned,
 * and the coroutine waits delayTime seconds before deactivating every non-null target.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ボタン押下の指定時間後に設定したオブジェクトを非表示にするManager
/// </summary>
public class HideMultipleObjectsWithDelay : MonoBehaviour
{
    [Header("設定")]
    [Tooltip("クリックを検知するUIボタンをアタッチしてください")]
    [SerializeField] private UnityEngine.UI.Button triggerButton;
    
    [Tooltip("ボタンを押してから非表示になるまでの秒数")]
    [SerializeField] private float delayTime = 2f; 

    [Tooltip("非表示にしたい対象のオブジェクトを複数アタッチしてください")]
    [SerializeField] private GameObject[] targetObjects; 

    void Start()
    {
        // UIボタンのOnClickイベントにメソッドを登録
        if (triggerButton != null)
        {
            triggerButton.onClick.AddListener(OnHideButtonClicked);
        }
        else
        {
            Debug.LogWarning("UIボタンがインスペクターで設定されていません！");
        }
    }

    void OnHideButtonClicked()
    {
        // targetObjects が null でなく、かつ要素が1つ以上あるか確認
        if (targetObjects != null && targetObjects.Length > 0)
        {
            // Each click starts an independent coroutine. With a delay of 2, clicks at 0 s and 1 s
            // hide the objects at 2 s and again at 3 s, which undoes any re-show done in between.
            StartCoroutine(HideCoroutine());
        }
        else
        {
            Debug.LogWarning("対象のオブジェクトがインスペクターで1つも設定されていません！");
        }
    }

    IEnumerator HideCoroutine()
    {
        // 指定した時間だけ待つ（ゲーム側の時間が止まっていないことが前提）
        yield return new WaitForSeconds(delayTime);
        
        // 配列（複数）内の要素をすべて非表示にする
        foreach (var obj in targetObjects)
        {
            // Entries destroyed during the wait compare equal to null here and are skipped.
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
    }
}
