using UnityEngine;
using UnityEngine.Events;
using Dortefen.Utility;

/// <summary>
/// ポップアップを閉じる処理
/// Sits on the popup's root object. Closing calls the popup's yes or no handler, which the
/// prefab wires into yesEvent and noEvent.
/// </summary>
public class ButtonPopupCloseAnimation : MonoBehaviour
{
    /// <summary>「はい」で閉じた時に呼ぶ処理</summary>
    [SerializeField]
    private UnityEvent yesEvent = new UnityEvent();

    /// <summary>「いいえ」で閉じた時に呼ぶ処理</summary>
    [SerializeField]
    private UnityEvent noEvent = new UnityEvent();

    /// <summary>
    /// ポップアップを閉じる
    /// </summary>
    /// <param name="isPlaySe">閉じる音を鳴らすかどうか</param>
    /// <param name="isYes">「はい」で閉じたかどうか</param>
    /// <param name="delay">閉じるまでの待ち時間</param>
    /// <param name="isDestroy">閉じた後ポップアップを破棄するかどうか（falseなら非表示）</param>
    public void OnClose(bool isPlaySe, bool isYes, float delay, bool isDestroy)
    {
        if (isPlaySe)
        {
            SingletonBehaviour<SoundPlayManager>.Instance.PlayPopupClose();
        }

        this.CallWaitForSeconds(delay, () =>
        {
            if (isYes)
            {
                yesEvent.Invoke();
            }
            else
            {
                noEvent.Invoke();
            }

            if (isDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        });
    }
}
