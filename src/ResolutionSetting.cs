/*
 * Serializable data pairing a selection button with a pixel width and height, defaulting to
 * 1920×1080, plus an identifying name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボタンと解像度のペア設定
/// </summary>
[System.Serializable]
public class ResolutionSetting
{
    [Tooltip("この解像度を選択するボタン")]
    public Button selectButton;

    [Tooltip("解像度の幅（ピクセル）")]
    public int width = 1920;

    [Tooltip("解像度の高さ（ピクセル）")]
    public int height = 1080;

    [Tooltip("設定の名前（識別用）")]
    public string settingName = "解像度設定";
}
