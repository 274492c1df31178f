/*
 * Snaps an object to a destination transform when any listed button is clicked. Start falls back
 * to this component's own transform when no target is set and adds MoveToDestination to each
 * non-null button. OnDestroy removes that same method from each button. The move copies world
 * position and rotation once; it does not follow the destination afterward.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// オブジェクトを移動させるスクリプト（指定した位置にテレポートする機能）
/// UIボタンを押すと、設定した場所へオブジェクトが移動します
/// </summary>
public class ObjectMover : MonoBehaviour
{
    [Header("移動の設定")]
    [Tooltip("移動させるオブジェクト（空欄の場合はこのスクリプトがついているオブジェクト）")]
    [SerializeField] private Transform targetObject;
    [Tooltip("移動先の位置の基準となるオブジェクト")]
    [SerializeField] private Transform destination;

    [Header("UIの設定")]
    [Tooltip("移動のトリガーとなるUIボタンのリスト")]
    [SerializeField] private Button[] moveButtons;

    void Start()
    {
        if (targetObject == null)
        {
            // This fallback runs before any listener is added, so MoveToDestination can assume
            // targetObject is non-null.
            targetObject = this.transform; // 指定がなければ自分自身
        }

        if (moveButtons != null)
        {
            foreach (Button btn in moveButtons)
            {
                if (btn != null)
                {
                    btn.onClick.AddListener(MoveToDestination);
                }
            }
        }
    }

    void OnDestroy()
    {
        // シーンが終了したときなどにボタンのリスナーを削除する（エラー防止のベストプラクティス）
        if (moveButtons != null)
        {
            foreach (Button btn in moveButtons)
            {
                if (btn != null)
                {
                    // The method group here builds a delegate equal to the one added in Start
                    // (same target, same method), so only this listener is removed and other
                    // listeners stay.
                    btn.onClick.RemoveListener(MoveToDestination);
                }
            }
        }
    }

    /// <summary>
    /// 目的地へオブジェクトを移動させる関数
    /// </summary>
    public void MoveToDestination()
    {
        if (destination != null)
        {
            // World position and rotation are copied; scale is unchanged and no physics
            // interpolation is involved.
            targetObject.position = destination.position;
            targetObject.rotation = destination.rotation;
        }
        else
        {
            Debug.LogWarning("インスペクターで移動先(Destination)が設定されていません！");
        }
    }
}
