/*
 * Tracks an enemy's hit points, plays a spin-and-reshape animation when it takes damage, and shows
 * a destroy particle effect when it dies. Init resets HP and creates the hidden particle child.
 * DecreaseHP either kills the enemy through SetDead or starts a two-phase rotation that Update
 * advances. The first half-turn of that rotation ends by swapping the view child for a prefab that
 * matches the remaining HP. Objects whose maxHP is zero or less, or whose type is not Enemy, are
 * never targets and ignore damage.
 */
using UnityEngine;
using Dortefen.Utility;

/// <summary>
/// 敵オブジェクトの制御
/// </summary>
public class EnemyController : MonoBehaviour
{
	private bool isDead;

	/// <summary>
	/// Set in the Inspector; zero or below makes IsTarget false, so the object takes no damage.
	/// </summary>
	[SerializeField]
	private int maxHP;

	private int nowHP;

	/// <summary>
	/// True while the damage spin runs; when false, Update does nothing.
	/// </summary>
	private bool isShapeChangeRotating;
	/// <summary>
	/// Degrees turned in the current spin phase, advancing at ROTATE_SPEED per second.
	/// </summary>
	private float nowRotate;
	/// <summary>
	/// False during the visible half-turn, true during the wait that follows before the spin ends.
	/// </summary>
	private bool isShapeChangeBeforeEnd;

	//形状変更前の回転角度
	private const float ROTATE_BEFORE = 180f;

	//回転速度
	private const float ROTATE_SPEED = 720f;

	[SerializeField]
	private WaveData.ObjectType wallType;

	private GameObject reflectorObj;

	private const float WALL_UNDER_POS_Y = -70f;
	private const float WALL_TOP_POS_Y = 70f;
	private const float DEFAUlT_ANGLE = 180f;

	private GameObject destroyParticleObj;
	/// <summary>
	/// The current view child, replaced by SetObjectShape; it is only assigned for targets.
	/// </summary>
	private GameObject enemyViewObj;

	public int MaxHP {
		get {
			return maxHP;
		}
	}

	public int NowHP {
		get {
			return nowHP;
		}
	}

	private void Update() {
		this.ShapeChangeWithRotateCalc();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		// Passing false only clears the flag; it neither reactivates the object nor plays any
		// effect.
		SetDead(false);
		this.nowHP = this.maxHP;

		if (IsTarget()) {
			this.enemyViewObj = this.transform.GetChild(0).gameObject;
		} else {
			// Non-targets are flagged dead directly, which skips SetDead(true) with its effect,
			// sounds and deactivation.
			this.isDead = true;
		}

		this.isShapeChangeRotating = false;
		this.isShapeChangeBeforeEnd = false;

		// The particle must exist before SetDead(true) runs, since DeadEffect reads it.
		InstantiateDestroyParticle();
	}

	/// <summary>
	/// 死亡状態を設定
	/// </summary>
	/// <param name="value">trueで死亡</param>
	public void SetDead(bool value) {
		this.isDead = value;
		if (this.isDead) {
			DeadEffect();
			// The wave's enemy count is read after this deactivation; a count of zero picks the
			// last-enemy damage sound.
			this.gameObject.SetActive(false);

			//最後の一体かどうかで効果音を変える
			if (SingletonBehaviour<WaveManager>.Instance.GetNowWaveControllerObject().GetNowEnemyCount() == 0) {
				SingletonBehaviour<SoundPlayManager>.Instance.PlaySeEnemyDeath();
				SingletonBehaviour<EnemyDamegeSoundPlayManager>.Instance.PlayEnemyDamegeLastSe();
			} else {
				SingletonBehaviour<SoundPlayManager>.Instance.PlaySeEnemyDeath();
				SingletonBehaviour<EnemyDamegeSoundPlayManager>.Instance.PlayEnemyDamegeSe();
			}

			SingletonBehaviour<GameManager>.Instance.CheckEnemyCount();

			// Clearing these stops any spin still running from an earlier hit.
			this.isShapeChangeRotating = false;
			this.isShapeChangeBeforeEnd = false;
		}
	}

	public bool IsDead() {
		return this.isDead;
	}

	/// <summary>
	/// HPを減らす
	/// </summary>
	/// <param name="value">減少量</param>
	public void DecreaseHP(int value) {
		if (!IsTarget()) {
			return;
		}

		// The result stays within 0..maxHP; e.g. nowHP 2 and value 5 give 0 and the enemy dies,
		// while value 1 gives 1 and starts a reshape.
		this.nowHP = Mathf.Clamp(this.nowHP - value, 0, this.maxHP);
		if (this.nowHP <= 0) {
			SetDead(true);
		} else {
			//回転しながら形状を変える
			this.isShapeChangeRotating = true;
			this.isShapeChangeBeforeEnd = false;
			// Restarting at zero lets a new hit restart a spin that is already in progress.
			this.nowRotate = 0f;
			SingletonBehaviour<EnemyDamegeSoundPlayManager>.Instance.PlayEnemyDamegeSe();
		}
	}

	/// <summary>
	/// 回転しながらの形状変更計算
	/// </summary>
	private void ShapeChangeWithRotateCalc() {
		if (!this.isShapeChangeRotating) {
			return;
		}

		// At 720 degrees per second each phase lasts about a quarter second.
		this.nowRotate += ROTATE_SPEED * Time.deltaTime;

		if (!this.isShapeChangeBeforeEnd) {
			this.enemyViewObj.transform.Rotate(CommonUtil.SetVector3(0f, 0f, ROTATE_SPEED * Time.deltaTime));
			// When the total passes 180, e.g. reaching 192, the 12 degrees beyond it carry into
			// the wait phase and the new shape is built.
			if (this.nowRotate > ROTATE_BEFORE) {
				this.nowRotate = this.nowRotate - ROTATE_BEFORE;
				this.isShapeChangeBeforeEnd = true;
				SetObjectShape(this.nowHP);
			}
		} else if (this.nowRotate > ROTATE_BEFORE) {
			this.isShapeChangeRotating = false;
			this.isShapeChangeBeforeEnd = false;
			this.nowRotate = 0f;
		}
	}

	public WaveData.ObjectType GetReflectorType() {
		return this.wallType;
	}

	/// <summary>
	/// 倒す対象かどうか
	/// </summary>
	public bool IsTarget() {
		if (this.maxHP <= 0) {
			return false;
		}
		// Anything with a wall type other than Enemy is a reflector, not an enemy, even with HP.
		if (this.wallType != WaveData.ObjectType.Enemy) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// 撃破エフェクトを表示
	/// </summary>
	private void DeadEffect() {
		// Saved because changing the parent keeps the world rotation, which would alter the local
		// angles.
		var localEulerAngles = this.destroyParticleObj.transform.localEulerAngles;

		this.destroyParticleObj.transform.position = this.transform.position;
		// Moving the particle to the scene root keeps it active when SetDead deactivates this
		// object.
		this.destroyParticleObj.transform.parent = this.transform.root;
		this.destroyParticleObj.transform.localScale = this.transform.localScale;
		this.destroyParticleObj.transform.localEulerAngles = localEulerAngles;

		//UIカメラ上の位置を背景カメラ上の位置に変換
		var screenPoint = PolyVaderObjectManager.GetUICameraObject().GetComponent<Camera>().WorldToScreenPoint(this.destroyParticleObj.transform.position);
		// Projecting through the UI camera and back through the background camera places the
		// effect at the same screen spot in the background view.
		this.destroyParticleObj.transform.position = SingletonBehaviour<BackgroundCameraController>.Instance.GetBackgroundCamera().GetComponent<Camera>().ScreenToWorldPoint(screenPoint);

		// The particles take the material of the first child mesh renderer, so they match the
		// enemy's current look.
		this.destroyParticleObj.GetComponent<ParticleSystemRenderer>().material = this.GetComponentInChildren<MeshRenderer>().material;
		this.destroyParticleObj.SetActive(true);
	}

	/// <summary>
	/// HPに応じた形状に変更
	/// </summary>
	/// <param name="hp">HP</param>
	private void SetObjectShape(int hp) {
		// Every child except the destroy particle is removed, which drops the old view.
		foreach (Transform child in this.transform) {
			if (child != this.destroyParticleObj.transform) {
				Destroy(child.gameObject);
			}
		}

		// The view prefab is picked by HP plus two, e.g. HP 1 loads Enemy_3_View.
		int shapeNo = hp + 2;
		var viewPrefab = ResourcesLoadUtil.GetGameObj(string.Format("Prefabs/EditGameObjs/View/Enemy_{0}_View", shapeNo), false);
		this.enemyViewObj = InstantiateUtil.Instantiate(this.gameObject, viewPrefab);
		this.enemyViewObj.transform.localEulerAngles = viewPrefab.transform.localEulerAngles;

		// The new view is coloured from the current HP against the wave's enemy maximum HP.
		SingletonBehaviour<WaveManager>.Instance.SetEnemyMaterialColor(this.enemyViewObj, this.nowHP, SingletonBehaviour<WaveManager>.Instance.GetNowWaveControllerObject().EnemyMaxHp);
	}

	/// <summary>
	/// 撃破パーティクルを生成
	/// </summary>
	private void InstantiateDestroyParticle() {
		var particlePrefab = ResourcesLoadUtil.GetGameObj("Game/DestroyParticle", false);
		this.destroyParticleObj = InstantiateUtil.Instantiate(this.gameObject, particlePrefab);
		this.destroyParticleObj.transform.eulerAngles = particlePrefab.transform.eulerAngles;
		// Kept hidden until DeadEffect shows it.
		this.destroyParticleObj.SetActive(false);
	}
}
