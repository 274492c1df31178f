/*
 * Makes any number of UI buttons quit the application. Start attaches ExitGame to each non-null
 * button, ExitGame logs and calls Application.Quit, and OnDestroy clears all runtime listeners on
 * those buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボタン押下でゲームを終了させるManager
/// 複数の終了ボタンを受け入れ可能。Application.Quit() で終了
/// </summary>
public class GameExitManager : MonoBehaviour
{
    [Header("終了ボタン設定")]
    [Tooltip("ゲームを終了するボタン（複数設定可能）")]
    [SerializeField] private List<Button> exitButtons = new List<Button>();

    private void Start()
    {
        // 各終了ボタンにイベントリスナーを追加
        foreach (Button exitButton in exitButtons)
        {
            if (exitButton != null)
            {
                // A button listed twice gets ExitGame registered twice and so calls it twice per
                // click.
                exitButton.onClick.AddListener(ExitGame);
            }
            else
            {
                Debug.LogWarning("[GameExitManager] 終了ボタンにnullが含まれています");
            }
        }
    }

    /// <summary>
    /// ゲームを終了する
    /// </summary>
    public void ExitGame()
    {
        // Application.Quit is ignored inside the Unity Editor, so in play mode only this log
        // shows.
        Debug.Log("[GameExitManager] ゲームを終了します");

        // スタンドアロンビルド（PC、モバイルなど）の場合
        Application.Quit();
    }

    private void OnDestroy()
    {
        // イベントリスナーのクリーンアップ
        foreach (Button exitButton in exitButtons)
        {
            if (exitButton != null)
            {
                // This also removes listeners that other scripts added to the same button at
                // runtime.
                exitButton.onClick.RemoveAllListeners();
            }
        }
    }
}
