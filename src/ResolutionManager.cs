/*
 * At Start, gives each configured button a click listener that calls Screen.SetResolution with
 * that entry's width and height. A null array adds nothing, and an entry without a button logs a
 * warning naming it.
 */
using UnityEngine;

/// <summary>
/// ボタン押下で画面の解像度を切り替えるManager
/// 複数の解像度設定を受け入れ可能。Screen.SetResolution() で変更
/// </summary>
public class ResolutionManager : MonoBehaviour
{
    [Header("解像度設定")]
    [Tooltip("ボタンと解像度のペア（複数設定可能）")]
    [SerializeField] private ResolutionSetting[] resolutionSettings;

    private void Start()
    {
        if (resolutionSettings != null)
        {
            foreach (ResolutionSetting setting in resolutionSettings)
            {
                if (setting.selectButton != null)
                {
                    // フルスクリーン状態は現在の設定を維持する
                    setting.selectButton.onClick.AddListener(() => Screen.SetResolution(setting.width, setting.height, Screen.fullScreen));
                }
                else
                {
                    Debug.LogWarning($"[ResolutionManager] ボタンが設定されていません: {setting.settingName}");
                }
            }
        }
    }
}
