/*
 * Moves its object each frame in local space using one MoveType. The options are straight
 * horizontal or vertical drift, travel along a list of points at constant speed, or circular and
 * oval orbits around the start position. Init, called from Start, records the start position and
 * applies the first step at once. When wrapping is on, an object leaving the ±600 by ±800 local
 * area jumps to the opposite side. Its child particle objects are then switched off until the end
 * of that frame.
 */
using UnityEngine;

using Dortefen.Utility;

public class MoveController : MonoBehaviour {
	/// <summary>
	/// Units per second for drift and path travel; for the orbit types it is the angular rate in
	/// radians per second.
	/// </summary>
	[SerializeField]
	private float moveSpeed = 60.0f;    // 移動速度
	[SerializeField]
	private MoveType moveType = MoveType.None;
	[SerializeField]
	private bool isWarpOutOfScreen = true;  // パーティクルが画面外に行ったときに反対側にワープするか
	[SerializeField]
	private LoopType loopType;
	/// <summary>
	/// Used only by Path; the object starts from its own position and heads first for index 1, so
	/// at least two points are needed.
	/// </summary>
	[SerializeField]
	private Vector3[] pathPositions;
	/// <summary>
	/// Used only by the types for which IsUseRadius returns true.
	/// </summary>
	[SerializeField]
	private float radius;

	private Vector3 initPos;
	/// <summary>
	/// Wrap bounds; the spans are 1200 across and 1600 high.
	/// </summary>
	private Vector2 moveRangeX = new Vector2(-600, 600);
	private Vector2 moveRangeY = new Vector2(-800, 800);

	private Transform targetTransform;
	/// <summary>
	/// Seconds into the current path segment, or total seconds for the orbit types.
	/// </summary>
	private float moveTime;
	private int pathPositionIndex;
	private Vector3 beforePathPosition;
	/// <summary>
	/// Flipped only by PingPong at the ends of the path.
	/// </summary>
	private bool isLoopDirectionForward = true;

	public enum MoveType
	{
		Horizontal,     // 横移動
		Vertical,       // 縦移動
		Path,           // 指定場所を移動する
		Circle,         // 円を描きつつ移動
		OvalX,          // 横波を描きつつ移動
		OvalY,          // 縦波を描きつつ移動
		None,   // 移動なし
	}

	public enum LoopType
	{
		Loop,       // 指定場所を移動するとき、ループさせる場合
		PingPong,   // 指定場所を移動するとき、元に戻るループをする場合
	}

	private void Start() {
		this.Init();
	}

	private void Update() {
		this.MoveUpdate();
		if (this.isWarpOutOfScreen) {
			this.CheckPosition();
		}
	}

	private void Init() {
		this.targetTransform = this.transform;
		this.initPos = this.transform.localPosition;
		this.moveTime = 0.0f;
		this.pathPositionIndex = 1;
		// The first segment starts from where the object stands, not from pathPositions[0].
		this.beforePathPosition = this.transform.localPosition;
		isLoopDirectionForward = true;
		// 動きを最初に適応させる
		this.MoveUpdate();
	}

	private void MoveUpdate() {
		switch (this.moveType) {
			case MoveType.Horizontal:
				this.targetTransform.localPosition = CommonUtil.SetVector3(this.targetTransform.localPosition.x + this.moveSpeed * Time.deltaTime, this.targetTransform.localPosition.y, this.targetTransform.localPosition.z);
				break;
			case MoveType.Vertical:
				this.targetTransform.localPosition = CommonUtil.SetVector3(this.targetTransform.localPosition.x, this.targetTransform.localPosition.y + this.moveSpeed * Time.deltaTime, this.targetTransform.localPosition.z);
				break;
			case MoveType.Path:
				// Segment time is distance divided by speed; e.g. 120 units at 60 per second takes
				// 2 s, so after 1 s the object is halfway.
				this.moveTime += Time.deltaTime;

				var distance = Vector3.Distance(this.beforePathPosition, this.pathPositions[this.pathPositionIndex]);

				var lerpTimePerLength = this.moveTime / (distance / this.moveSpeed);
				this.targetTransform.localPosition = Vector3.Lerp(this.beforePathPosition, this.pathPositions[this.pathPositionIndex], Mathf.Clamp01(lerpTimePerLength));

				if (lerpTimePerLength >= 1) {
					// Only this segment's time is subtracted, so a frame's overshoot carries into
					// the next segment.
					this.moveTime -= distance / this.moveSpeed;
					this.beforePathPosition = this.pathPositions[this.pathPositionIndex];
					// With four points, PingPong visits 1, 2, 3, 2, 1, 0, 1 and so on, while Loop
					// visits 1, 2, 3, 0, 1.
					if (this.loopType == LoopType.PingPong) {
						// The direction turns at the last point and again at point 0.
						if (this.pathPositionIndex == this.pathPositions.Length - 1 && this.isLoopDirectionForward) {
							this.isLoopDirectionForward = false;
						} else if (this.pathPositionIndex == 0 && !this.isLoopDirectionForward) {
							this.pathPositionIndex = 0;
							this.isLoopDirectionForward = true;
						}
					}
					if (this.isLoopDirectionForward) {
						this.pathPositionIndex++;
					} else {
						this.pathPositionIndex--;
					}
					// These wraps serve Loop; PingPong turns around before reaching them.
					if (this.pathPositionIndex >= this.pathPositions.Length) {
						this.pathPositionIndex = 0;
					}
					if (this.pathPositionIndex < 0) {
						this.pathPositionIndex = this.pathPositions.Length - 1;
					}
				}
				break;
			case MoveType.Circle:
				this.moveTime += Time.deltaTime;
				// The angle is moveTime times moveSpeed, so at the first step the object sits
				// about one radius to the right of its start point, e.g. near x + 100 for radius
				// 100.
				this.targetTransform.localPosition = CommonUtil.SetVector3(this.initPos.x + this.radius * Mathf.Cos(this.moveTime * this.moveSpeed), this.initPos.y + this.radius * Mathf.Sin(this.moveTime * this.moveSpeed), this.initPos.z);
				break;
			case MoveType.OvalX:
				this.moveTime += Time.deltaTime;
				// The vertical swing is a quarter of the radius, e.g. radius 100 gives 100 across
				// and 25 up and down.
				this.targetTransform.localPosition = CommonUtil.SetVector3(this.initPos.x + this.radius * Mathf.Cos(this.moveTime * this.moveSpeed), this.initPos.y + this.radius * 0.25f * Mathf.Sin(this.moveTime * this.moveSpeed), this.initPos.z);
					break;
					case MoveType.OvalY:
				this.moveTime += Time.deltaTime;
				// OvalY swaps the axes, with a quarter-radius horizontal swing.
				this.targetTransform.localPosition = CommonUtil.SetVector3(this.initPos.x + this.radius * 0.25f * Mathf.Cos(this.moveTime * this.moveSpeed), this.initPos.y + this.radius * Mathf.Sin(this.moveTime * this.moveSpeed), this.initPos.z);
						break;
		}
	}

	private void CheckPosition() {
		if (this.targetTransform.localPosition.x < this.moveRangeX.x) {
			this.WarpParticleVisible();
			// The full span is added, e.g. x −610 becomes 590.
			this.targetTransform.localPosition = CommonUtil.SetVector3(this.targetTransform.localPosition.x + (this.moveRangeX.y - this.moveRangeX.x), this.targetTransform.localPosition.y, this.targetTransform.localPosition.z);

		}
		if (this.targetTransform.localPosition.x > this.moveRangeX.y) {
			this.WarpParticleVisible();
			this.targetTransform.localPosition = CommonUtil.SetVector3(this.targetTransform.localPosition.x - (this.moveRangeX.y - this.moveRangeX.x), this.targetTransform.localPosition.y, this.targetTransform.localPosition.z);
		}

		if (this.targetTransform.localPosition.y < this.moveRangeY.x) {
			this.WarpParticleVisible();
			this.targetTransform.localPosition = CommonUtil.SetVector3(this.targetTransform.localPosition.x, this.targetTransform.localPosition.y + (this.moveRangeY.y - this.moveRangeY.x), this.targetTransform.localPosition.z);
		}
		if (this.targetTransform.localPosition.y > this.moveRangeY.y) {
			this.WarpParticleVisible();
			this.targetTransform.localPosition = CommonUtil.SetVector3(this.targetTransform.localPosition.x, this.targetTransform.localPosition.y - (this.moveRangeY.y - this.moveRangeY.x), this.targetTransform.localPosition.z);
		}
	}

	private  void WarpParticleVisible()
	{
		var childParticles = this.targetTransform.GetComponentsInChildren<ParticleSystem>();
		foreach (var childParticle in childParticles)
		{
			childParticle.gameObject.SetActive(false);
			// Re-enabled at the end of the frame, after the position jump has been applied.
			CoroutineCommon.CallWaitForEndOfFrame( () => {
				childParticle.gameObject.SetActive(true);
			});

		}
	}

	/// <summary>
	/// True only for Circle, OvalX and OvalY, the types that read radius.
	/// </summary>
	public static bool IsUseRadius(MoveType moveType) {
		switch (moveType) {
			case MoveType.Circle:
			case MoveType.OvalX:
			case MoveType.OvalY:
				return true;
		}
		return false;
	}
}
