/*
 * Swaps the sprite of one Image when one of several buttons is clicked. Start wires each pair that
 * has both a button and a sprite to a lambda that passes that pair's sprite to ChangeSourceImage.
 * The Image simply shows whichever button was clicked last. If targetImage is missing at Start, no
 * button is wired at all.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 複数のボタンと、それに対応する切り替え先の画像ペアを保持できるImage切り替えスクリプト
/// </summary>
public class ImageChanger : MonoBehaviour
{
    [Header("画像を変更したいImageコンポーネント")]
    public Image targetImage;

    [Header("ボタンと画像のペアリスト")]
    [Tooltip("＋ボタンを押して、ボタンと画像の組み合わせを追加してください")]
    public List<ButtonSpritePair> buttonSpritePairs = new List<ButtonSpritePair>();

    // インスペクターで設定するためのクラス定義
    [System.Serializable]
    public class ButtonSpritePair
    {
        [Tooltip("クリックを検知するボタン")]
        public Button button;
        
        [Tooltip("このボタンを押したときに表示する画像（スプライト）")]
        public Sprite sprite;
    }

    void Start()
    {
        // 変更対象のImageが未設定なら警告
        if (targetImage == null)
        {
            Debug.LogWarning("Target Image が設定されていません。インスペクターを確認してください。");
            // Returning here leaves every button unwired, so assigning targetImage later has no
            // effect.
            return;
        }

        // リストの中に設定されているすべてのペアに対して処理を行う
        foreach (var pair in buttonSpritePairs)
        {
            // ボタンと画像が両方設定されているか確認
            if (pair.button != null && pair.sprite != null)
            {
                // ラムダ式のキャプチャ問題（クロージャの罠）を防ぐためにローカル変数にコピー
                Sprite spriteToSet = pair.sprite;
                
                // onClickに対して、スプライトを直接指定して画像を変更するメソッドを登録
                pair.button.onClick.AddListener(() => ChangeSourceImage(spriteToSet));
            }
            else
            {
                // Pairs are checked independently; one bad pair does not stop the others from
                // being wired.
                Debug.LogWarning("未設定のButtonまたはSpriteが含まれているペアがあります。");
            }
        }
    }

    /// <summary>
    /// Imageコンポーネントのスプライトを書き換える
    /// </summary>
    /// <param name="newSprite">新しく表示するスプライト</param>
    private void ChangeSourceImage(Sprite newSprite)
    {
        // Imageコンポーネントのspriteプロパティを直接書き換え
        targetImage.sprite = newSprite;
    }
}
