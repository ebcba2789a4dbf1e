/*
 * Widens the field of view of the listed cameras when the screen is narrower than the base 750 by
 * 1334 shape, and keeps that setting current. Update compares the first camera's aspect with the
 * value stored at the last resize; on any change it refreshes the fog visibility and resizes
 * again. Also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ResizingCamera : SingletonBehaviour<ResizingCamera>
{
    public Vector2 baseAspect = new Vector2(750f, 1334f);
    public float baseFOV = 66.7f;
    public Camera[] changeFovCameras;

    private float resizeAspectRatio;

    void Start()
    {
        ResizeScreen();
    }

    void ResizeScreen()
    {
        if (IsVerticalRatio())
        {
            //実機とのアスペクト比の比率計算
            float baseAspect = this.baseAspect.x / this.baseAspect.y;
            float aspect = (float)Screen.width / (float)Screen.height;
            // Example: a 1125 by 2436 screen gives 0.5622 / 0.4618 ≈ 1.217, so an FOV of 66.7
            // becomes about 81.2.
            float fAspect = (baseAspect / aspect);

            //FOVに設定
            foreach (var camera in changeFovCameras)
            {
                camera.fieldOfView = baseFOV * fAspect;
            }
            // The first camera's aspect is stored as the reference for IsChangeAspect, so the
            // array must hold at least one camera.
            resizeAspectRatio = changeFovCameras[0].aspect;
        }
        else
        {
            //等倍でFOVを設定
            foreach (var camera in changeFovCameras)
            {
                camera.fieldOfView = baseFOV;
            }
            resizeAspectRatio = changeFovCameras[0].aspect;
        }
    }

    /// <summary>
    /// カメラが縦スクロールに変化しているか
    /// </summary>
    public bool IsVerticalRatio()
    {
        float baseAspect = this.baseAspect.x / this.baseAspect.y;
        float aspect = (float)Screen.width / (float)Screen.height;
        return (baseAspect > aspect);
    }

    /// <summary>
    /// カメラの値が変化しているか
    /// </summary>
    public bool IsChangeAspect()
    {
        return (resizeAspectRatio != changeFovCameras[0].aspect);
    }
    
    void Update()
    {
        if(IsChangeAspect())
        {
            ChangeScreenFog();
            ResizeScreen();
        }
    }

    /// <summary>
    /// もやの表示をアスペクト比に合わせて切り替える
    /// </summary>
    void ChangeScreenFog()
    {
        SingletonBehaviour<ScreenFogController>.Instance.ChangeVisible(IsVerticalRatio());
    }
}
