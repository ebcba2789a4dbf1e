/*
 * Moves the background camera forward along its local z axis in steps of moveDistance, and can
 * snap it back to the position it had at Start. After a snap or a finished move, it passes the
 * camera's current local z to the BackgroundManager singleton so the fog particles follow.
 */
using UnityEngine;

public class BackgroundCameraController : SingletonBehaviour<BackgroundCameraController> {
    // 生成時のカメラの位置
    Vector3 initPos;
    // カメラを動かす距離
    float moveDistance = 30f;
    // カメラが移動に掛かる時間
    float moveTime = 2f;

    #region Init
    private void Start() {
        Init();
    }
    void Init() {
        // 初期位置の格納
        initPos = transform.localPosition;
    }
    #endregion


    #region Move
    // 初期座標に戻す
    public void MoveInitPosition() {
        transform.localPosition = initPos;
        SingletonBehaviour<BackgroundManager>.Instance.MoveFogParticleObj(initPos.z);
    }

    // 新しい座標へ移動
    public void MoveNextPosition(float delay) {
        // Each call targets the current z plus 30, so a call made while a tween is still running
        // starts from a midway z. For example, a call at z 12 ends at 42, after the delay plus 2
        // seconds.
        iTween.MoveTo(gameObject
            , iTween.Hash("z", transform.localPosition.z + moveDistance, "delay", delay, "time", moveTime, "easetype", iTween.EaseType.easeInOutQuint
            , "isLocal", true
            , "oncompletetarget", gameObject, "oncomplete", "OnMoveCompleteCallback"));
    }
    // 移動完了時の処理
    void OnMoveCompleteCallback() {
        SingletonBehaviour<BackgroundManager>.Instance.MoveFogParticleObj(transform.localPosition.z);
    }
    #endregion

    public GameObject GetBackgroundCamera() {
        return gameObject;
    }
}
