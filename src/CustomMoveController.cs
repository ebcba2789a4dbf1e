/*
 * Plays a waypoint path on the object's local transform. Each CustomMoveData holds a wait, speed,
 * z angle and xy scale for one target, and Init adds the starting state as entry 0. MoveUpdate
 * waits out delayTime, interpolates position and scale from the previous entry to the target, then
 * advances moveDataIndex and reloads the target fields through GetTargetMoveDatas. LoopType
 * decides what happens past the last entry: restart at entry 1, reverse direction, or stop. When
 * moving backward, the segment ends swap and the angle is applied on arrival rather than at the
 * start.
 */
using System.Collections.Generic;
using UnityEngine;
using Dortefen.Utility;

[DisallowMultipleComponent]
public class CustomMoveController : MonoBehaviour {
    public enum LoopType {
        Loop,
        PingPong,
        OneShot
    }

    [System.Serializable]
    public class CustomMoveData {

        public float delayTime;
        public Vector3 movePosition = Vector3.zero;
        public float moveSpeed = 60f;
        public float angle;
        public Vector2 scale = Vector2.one;

        public CustomMoveData() {
        }

        public CustomMoveData(float delayTime, Vector3 movePosition, float moveSpeed, float angle, Vector2 scale) {
            this.delayTime = delayTime;
            this.movePosition = movePosition;
            this.moveSpeed = moveSpeed;
            this.angle = angle;
            this.scale = scale;
        }

        public CustomMoveData(CustomMoveData original) {
            this.delayTime = original.delayTime;
            this.movePosition = original.movePosition;
            this.moveSpeed = original.moveSpeed;
            this.angle = original.angle;
            this.scale = original.scale;
        }
    }

    [SerializeField]
    private CustomMoveData[] customMoveData = new CustomMoveData[0];
    [SerializeField]
    private LoopType loopType;

    private bool isMove;
    private Transform targetTransform;
    private float moveTime;
    /// <summary>
    /// Starts at 1 because entry 0 of customMoveDataList is the inserted start point.
    /// </summary>
    private int moveDataIndex; //< 移動データのインデックス
    private bool isLoopDirectionForward = true;
    private List<CustomMoveData> customMoveDataList = new List<CustomMoveData>();
    /// <summary>
    /// Cached values of the current segment, refreshed by GetTargetMoveDatas on each arrival.
    /// </summary>
    private float targetDelayTime;
    private Vector3 targetMovePosition;
    private Vector3 targetBeforeMovePosition;
    private float targetMoveSpeed;
    private float targetAngle;
    private Vector2 targetScale;
    private Vector2 targetBeforeScale;

    #region System

    void Start() {
        Init();
    }

    void Update() {
        if (isMove) {
            MoveUpdate();
        }
    }
    #endregion

    #region Method

    // 処理初期化
    void Init() {
        targetTransform = transform;
        isMove = true;
        moveTime = 0f;
        moveDataIndex = 1;
        isLoopDirectionForward = true;

        // With no entries, the list stays empty and MoveUpdate also returns early, so nothing
        // moves.
        if (customMoveData.Length <= 0) {
            return;
        }

        // 開始点を挿入したリスト生成
        var firstMoveData = new CustomMoveData(0f, targetTransform.localPosition, 0f, targetTransform.localEulerAngles.z,
                                               targetTransform.localScale);
        // Builds a new list, so the inspector array itself is not changed by the insert.
        customMoveDataList = new List<CustomMoveData>(customMoveData);
        customMoveDataList.Insert(0, firstMoveData);

        // 現在移動に必要なデータを適応
        GetTargetMoveDatas();
    }

    // 現在移動に必要なデータを適応
    void GetTargetMoveDatas() {
        // Going forward, the segment runs from entry index-1 to entry index and uses that entry's
        // values. Going backward, it runs from index to index-1, takes angle and scale from
        // index-1, and takes delay from index+1, or from entry 0 at the last index. With entries
        // 0–2 reversed at index 2, the delay comes from entry 0.
        var targetmovedata = customMoveDataList[moveDataIndex];
        if (isLoopDirectionForward) {
            targetDelayTime = targetmovedata.delayTime;
            targetMovePosition = targetmovedata.movePosition;
            targetBeforeMovePosition = customMoveDataList[moveDataIndex - 1].movePosition;
            targetMoveSpeed = targetmovedata.moveSpeed;
            targetAngle = targetmovedata.angle;
            targetScale = targetmovedata.scale;
            targetBeforeScale = customMoveDataList[moveDataIndex - 1].scale;
        } else {
            var lastMoveData = customMoveDataList[moveDataIndex - 1];
            if (moveDataIndex >= customMoveDataList.Count - 1) {
                targetDelayTime = customMoveDataList[0].delayTime;
            } else {
                targetDelayTime = customMoveDataList[moveDataIndex + 1].delayTime;
            }
            targetMovePosition = lastMoveData.movePosition;
            targetBeforeMovePosition = targetmovedata.movePosition;
            targetMoveSpeed = targetmovedata.moveSpeed;
            targetAngle = lastMoveData.angle;
            targetScale = lastMoveData.scale;
            targetBeforeScale = targetmovedata.scale;
        }
    }

    // 移動アップデート
    void MoveUpdate() {
        if (customMoveData.Length <= 0) {
            return;
        }

        moveTime += Time.deltaTime;
        if (moveTime < targetDelayTime) {
            return;
        }
        var distance = Vector3.Distance(targetBeforeMovePosition, targetMovePosition);
        // Time in motion is distance over speed. For example, 120 units at 60 takes 2 s; with a 1
        // s delay endTime is 3, and at moveTime 2 the lerp is 0.5.
        var spentTime = distance / targetMoveSpeed;
        var endTime = targetDelayTime + spentTime;
        var lerpTime = Mathf.Clamp01((moveTime - targetDelayTime) / spentTime);
        targetTransform.localPosition = Vector3.Lerp(targetBeforeMovePosition, targetMovePosition, lerpTime);
        // Scale is interpolated in x and y only; the current z scale is added back.
        targetTransform.localScale = Vector3.Lerp(targetBeforeScale, targetScale, lerpTime) +
                                     CommonUtil.SetVector3(0f, 0f, targetTransform.localScale.z);
        // Going forward, the angle snaps to the target at the start of the segment.
        if (isLoopDirectionForward) {
            var eulerAngles = targetTransform.localEulerAngles;
            eulerAngles.z = targetAngle;
            targetTransform.localEulerAngles = eulerAngles;
        }

        if (moveTime >= endTime) {
            // Keeps the overshoot, so moveTime 3.02 with endTime 3 starts the next segment at
            // 0.02.
            moveTime -= endTime;
            WarpParticleVisible();
            // 移動完了後は移動先の位置に合わせる
            targetTransform.localPosition = targetMovePosition;
            targetTransform.localScale = CommonUtil.SetVector3(targetScale.x,
                                                               targetScale.y, targetTransform.localScale.z);
            if (!isLoopDirectionForward) {
                var eulerAngles = targetTransform.localEulerAngles;
                eulerAngles.z = targetAngle;
                targetTransform.localEulerAngles = eulerAngles;
            }
            // 次のインデックスを格納
            if (isLoopDirectionForward) {
                moveDataIndex++;
            } else {
                moveDataIndex--;
            }
            
            // 最後のインデックスを超えないように調整
            if (moveDataIndex > customMoveDataList.Count - 1) {
                switch (loopType) {
                case LoopType.Loop:
                    moveDataIndex = 1;
                    break;
                case LoopType.PingPong:
                    // The index stays on the last entry and the direction flips, so the next
                    // segment runs from the last entry back to the one before it.
                    moveDataIndex = customMoveDataList.Count - 1;
                    isLoopDirectionForward = !isLoopDirectionForward;
                    break;
                case LoopType.OneShot:
                    // Stops on the final target. Returning here skips GetTargetMoveDatas, which
                    // would read past the end of the list.
                    isMove = false;
                    return;
                }
            }
            // 最初のインデックスを下回らないように調整
            if (moveDataIndex < 1) {
                moveDataIndex = 1;
                isLoopDirectionForward = !isLoopDirectionForward;
            }
            // 現在移動に必要なデータを適応
            GetTargetMoveDatas();
        }
    }

    /// <summary>
    /// Runs on every arrival and briefly switches off each child particle object, then switches it
    /// back on through CoroutineCommon.CallWaitForEndOfFrame.
    /// </summary>
    void WarpParticleVisible() {
        var particleSystems = targetTransform.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particleSystems.Length; i++) {
            var particle = particleSystems[i];
            // 位置移動する際にパーティクルが線を引いてしまうため、
            // 余裕をもって非表示にして、そこから表示する。
            particle.gameObject.SetActive(false);
            CoroutineCommon.CallWaitForEndOfFrame(() => {
                particle.gameObject.SetActive(true);
            });
        }
    }
    #endregion
}
