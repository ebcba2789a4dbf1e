/*
 * Passes visibility and color on to every listed fog. At start the fog is shown only when
 * ResizingCamera reports a screen narrower than its base aspect, and ResizingCamera calls
 * ChangeVisible again whenever the aspect changes.
 */
using UnityEngine;

/// <summary>
/// 背景のもやの制御
/// </summary>
public class ScreenFogController : SingletonBehaviour<ScreenFogController>
{
    public ScreenFog[] targetScreenFogs;

    void Start()
    {
        // カメラのフォーマットに合わせて表示非表示設定
        ChangeVisible(SingletonBehaviour<ResizingCamera>.Instance.IsVerticalRatio());
    }

    /// <summary>
    /// 表示非表示切り替え
    /// </summary>
    /// <param name="isVisible"></param>
    public void ChangeVisible(bool isVisible)
    {
        foreach (var tmpObject in targetScreenFogs)
        {
            tmpObject.ChangeVisible(isVisible);
        }
    }

    /// <summary>
    /// 色の変更
    /// </summary>
    /// <param name="color"></param>
    public void SetColor(Color color)
    {
        foreach (var tmpObject in targetScreenFogs)
        {
            tmpObject.SetColor(color);
        }
    }
}
