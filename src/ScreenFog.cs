/*
 * Scrolls a RawImage's texture sideways in an endless loop while it is visible, and lets other
 * code switch its visibility and tint.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 背景のもやの制御
/// </summary>
[RequireComponent(typeof(RawImage))]
public class ScreenFog : MonoBehaviour
{
    private RawImage image;    // 画像
    private Rect rect;              // 座標

    private bool isActive;  // 表示しているフラグ

    // UVスクロールの周期
    private const float UvIntervalTime = 100.0f;
    // スクロールのずれのオフセット
    private float offset;

    private void Awake()
    {
        image = GetComponent<RawImage>();
        // Cached in Awake, before any Start runs, so ChangeVisible calls made from other
        // components' Start methods find the image ready.
        rect = image.uvRect;
    }

    void Start()
    {
        // A random phase keeps several fogs from scrolling in step.
        offset = UnityEngine.Random.Range(0.0f, 1.0f);
    }

    /// <summary>
    /// 表示非表示切り替え
    /// </summary>
    /// <param name="isVisible"></param>
    public void ChangeVisible(bool isVisible)
    {
        this.isActive = isVisible;
        this.image.enabled = isActive;
    }

    /// <summary>
    /// 色の変更
    /// </summary>
    /// <param name="color"></param>
    public void SetColor(Color color)
    {
        this.image.color = color;
    }

    void Update()
    {
        // 表示無しの場合、実行しない
        if (!isActive)
            return;

        // 無限スクロールの設定
        rect.x = Mathf.Repeat(Time.time / UvIntervalTime + offset, 1.0f);
        // 適用
        image.uvRect = rect;
    }
}
