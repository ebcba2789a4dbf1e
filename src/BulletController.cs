/*
 * Moves a shot each physics step along its local up axis and reacts to what it touches. Reflectors
 * turn it by a computed bounce angle, enemies and the player lose HP, speed zones scale its speed
 * while it is inside them, and portals move it to a paired portal. The collision callbacks set
 * isPortalHitFrame and isReflectorHitFrame, and each FixedUpdate clears them at its end, so a
 * reflector hit is skipped when a portal jump or another bounce came earlier in the same batch of
 * callbacks. reflectPosition marks where the current straight segment began, and the next bounce
 * uses it as the incoming direction.
 */
using UnityEngine;

// 弾が発射されてからの処理をまとめたクラス
public class BulletController : MonoBehaviour {
    [SerializeField]
    Rigidbody2D bulletRigidbody;
    float nowSpeed; // 現在の移動速度

    const float MOVE_SPEED = 20f; //< 通常の移動速度
    const float BULLET_INIT_POSITION = -344f; //< 弾が発射される位置
    const float OUT_OF_CAMERA_POS_Y = -700f; //< カメラから見えなくなるY座標
    const float OUT_OF_CAMERA_POS_X = 550f; //< カメラから見えなくなるX座標

    bool isPlayerExit; //< プレイヤーを通り過ぎたかどうか
    int bulletPower = 1; // 弾の威力

    [SerializeField, Tooltip("弾のRayCastする際のコライダーサイズ（world scale）")]
    Vector2 bulletRaycastSize = new Vector2(0.2f, 0.2f);

    [SerializeField, Tooltip("弾のRayCastする際の距離（world）")]
    float bulletRaycastDistance = 0.6f;
    /// <summary>
    /// Counts MoveUpdate calls since the last warp. Init sets it to 2 so the first portal counts at
    /// once; a warp resets it to 0, so portal triggers are ignored until two steps have passed.
    /// </summary>
    int ignorePortalCount; //< 弾生成・ワープしてからのフレーム数
    const int IGNORE_PORTAl_FRAME = 2; //< ポータルを判定を無視するフレーム数
    bool isPortalHitFrame; //< ポータルに当たったフレーム中かどうか
    bool isReflectorHitFrame; //< リフレクターに当たったフレーム中かどうか
    /// <summary>
    /// World position where the current straight segment started: set by Init, by a bounce and by a
    /// warp.
    /// </summary>
    Vector2 reflectPosition;
    #region System
    // 弾の移動開始
    private void FixedUpdate() {
        MoveUpdate();
        CheckPositionAndDestroy();
        // Clearing here limits both flags to the callbacks that run before the next FixedUpdate.
        isReflectorHitFrame = false;
        isPortalHitFrame = false;
    }
    // 当たり判定
    private void OnCollisionEnter2D(Collision2D coll) {
        if (coll.gameObject.tag == "Reflector") {            
            // リフレクターと同地位置のポータルに当たっていたら何もしない
            if (isPortalHitFrame) {
                return;
            }
            // リフレクター前フレームに当たっていたら何もしない
            if (isReflectorHitFrame) {
                return;
            }

            // 反射した時の角度計算
            float angle = GetReflectAngle(coll);

            // 角度が変化していなければ何もしない
            if (Mathf.RoundToInt(Mathf.DeltaAngle(angle, transform.eulerAngles.z)) == 0) {
                return;
            }
            // 弾の角度変更
            ReturnBullet(coll, angle);

            // Set only after a real bounce, so a second reflector contact in the same step is
            // ignored.
            isReflectorHitFrame = true;
        }
    }
    // トリガー判定をする場合
    private void OnTriggerEnter2D(Collider2D coll) {
        if (coll.gameObject.tag == "Enemy") {
            // ゲームオーバー時は何もしない
            if (SingletonBehaviour<GameManager>.Instance.IsGameOver()) {
                return;
            }
            // 敵の体力を減少
            if (coll.GetComponentInParent<EnemyController>() != null) {
                // Passes bulletPower, which is 1 and never changed here.
                coll.GetComponentInParent<EnemyController>().DecreaseHP(bulletPower);
            }
            // デバッグモードでなければ弾を消滅させる
            if (!SingletonBehaviour<DebugManager>.Instance.isBulletNotBreak) {
                Destroy(gameObject);
            }
        }
        // トリガー部分が速度変更箇所であれば
        if (coll.gameObject.tag == "SpeedChanger") {
            // 弾のスピードを変更する
            ChangeSpeed(MOVE_SPEED * coll.GetComponentInParent<SpeedChangeController>().GetSpeedCoefficientValue());
        }
        // プレヤーに当たったら
        if (coll.gameObject.tag == "Player") {
            // デバッグモードでダメージを受けない場合は何もしない
            if (SingletonBehaviour<DebugManager>.Instance.isPlayerNotReceiveDamage) {
                return;
            }
            // クリア後は何もしない
            if (SingletonBehaviour<GameManager>.Instance.ISClear()) {
                return;
            }
            // プレイヤを通り過ぎていない時は抜ける
            if (!isPlayerExit) {
                isPlayerExit = true;
                return;
            }
            // プレイヤーがいたら体力を減らす
            if (coll.GetComponentInParent<PlayerController>() != null) {
                coll.GetComponentInParent<PlayerController>().DecreaseHP();
            }
            // デバッグモードでなければ弾を消滅させる
            if (!SingletonBehaviour<DebugManager>.Instance.isBulletNotBreak) {
                Destroy(gameObject);
            }
        }
        // ポータルに当たったら
        if (coll.gameObject.tag == "Portal") {
            // 弾生成してからのフレーム数が規定以下であれば何もしない
            if(ignorePortalCount < IGNORE_PORTAl_FRAME) {
                return;
            }
            // Reset before the pair check, so the trigger of the pair portal the shot lands on is
            // ignored for two steps.
            ignorePortalCount = 0;

            var portalCon = coll.GetComponentInParent<PortalController>();
            // ペアポータル
            var pairPortal = portalCon.GetPairObject();
            // With no pair, the shot keeps moving and the counter stays reset.
            if(pairPortal == null) {
                return;
            }

            // 対応位置にワープ
            gameObject.transform.localPosition = pairPortal.transform.localPosition;
            // 角度設定
            gameObject.transform.eulerAngles = CommonUtil.SetVector3(0f, 0f, pairPortal.transform.eulerAngles.z);
            // ワープ音再生
            SingletonBehaviour<SoundPlayManager>.Instance.PlaySePortal();
            // 反射判定用の座標入替
            reflectPosition = transform.position;
            // ポータルに当たったフレーム
            isPortalHitFrame = true;
        }
    }
    // トリガー判定から抜けた時の処理を記述する
    private void OnTriggerExit2D(Collider2D coll) {
        // Leaving any speed zone restores normal speed, even if the shot is still inside another
        // zone.
        if (coll.gameObject.tag == "SpeedChanger") {
            // 弾のスピードを通常通りにする
            ChangeSpeed(MOVE_SPEED);
        }
    }
    #endregion

    #region Method
    // 処理を初期化する
    public void Init() {
        // 通常弾の移動スピードに強制的に固定しておく
        nowSpeed = MOVE_SPEED;

        // 座標、角度を初期化する
        transform.localPosition = CommonUtil.SetVector3(0f, BULLET_INIT_POSITION, 0f);
        transform.eulerAngles = CommonUtil.SetVector3(0f, 0f, 0f);

        // プレイヤを通り過ぎたかのフラグ
        isPlayerExit = false;
        // ポータルを判定をしないフレーム数
        ignorePortalCount = IGNORE_PORTAl_FRAME;

        isPortalHitFrame = false;

        // 軌道計算用の座標
        reflectPosition = transform.position;
    }

    // 弾の移動アップデート
    private void MoveUpdate() {
        // Below normal time scale, the step is scaled by timeScale once more. For example, at 0.5
        // with a 0.02 delta the shot moves 20*0.02*0.5 = 0.2 units instead of 0.4.
        if (Time.timeScale < 1f) {
            // 弾の発射元座標で移動。Y座標を強制的に上げていく。
            bulletRigidbody.MovePosition(
                transform.position + (transform.up * nowSpeed * Time.deltaTime * Time.timeScale)
            );
        } else {
            // 弾の発射元座標で移動。Y座標を強制的に上げていく。
            bulletRigidbody.MovePosition(
                transform.position + (transform.up * nowSpeed * Time.deltaTime)
            );
        }
        // ポータルを判定をしないフレーム数を加算
        ignorePortalCount++;
    }

    // 規定座標であれば破棄
    private void CheckPositionAndDestroy() {
        // Removes the shot when its local y is at or below -700 or its local x is at or beyond
        // ±550; there is no upper y bound here.
        bool isCheckDestroy = false;
        // 規定の座標（下位置）なら消滅させる 
        if (transform.localPosition.y <= OUT_OF_CAMERA_POS_Y) {
            isCheckDestroy = true;
        }
        // 規定の座標（左位置）なら消滅させる 
        if (transform.localPosition.x <= -(OUT_OF_CAMERA_POS_X)) {
            isCheckDestroy = true;
        }
        // 規定の座標（右位置）なら消滅させる 
        if (transform.localPosition.x >= OUT_OF_CAMERA_POS_X) {
            isCheckDestroy = true;
        }

        if (isCheckDestroy) {
            Destroy(gameObject);
        }
    }

    // 弾が跳ね返る
    private void ReturnBullet(Collision2D coll, float reflectAngle) {
        // 反射要素がリフレクターなら
        if (coll.gameObject.GetComponentInParent<ReflectController>() != null) {
            // 反射エフェクトを表示
            ShowReflectEffect(coll, reflectAngle);
        }

        // 反射角度を適用し、当たった座標に変更する
        transform.eulerAngles = CommonUtil.SetVector3(0f, 0f, reflectAngle);
        // Moves the shot onto the first contact point and keeps its own z, so the new segment
        // starts on the reflector surface.
        var pos = coll.contacts[0].point;
        transform.position = CommonUtil.SetVector3(pos.x, pos.y, transform.position.z);
        // 軌道計算用座標
        reflectPosition = transform.position;
        // 反射時の効果音を再生
        SingletonBehaviour<SoundPlayManager>.Instance.PlaySeReflect();
    }

    // 発射可能かどうかの判定
    private bool CanShoot() {
        // ゲームオーバー時は発射できない
        if (SingletonBehaviour<GameManager>.Instance.IsGameOver()) {
            return false;
        }
        return true;
    }

    // 速度変化用の関数
    private void ChangeSpeed(float speed) {
        nowSpeed = speed;
    }

    // 0 - 360度の値に変更する
    private float ClampAngleWithin360(float value) {
        // Brings the angle into 0–360 inclusive. For example, -30 becomes 330 and 370 becomes 10,
        // while 360 stays 360.
        while (value < 0f) {
            value += 360f;
        }
        while (value > 360f) {
            value -= 360f;
        }
        return value;
    }

    // 反射エフェクトを表示する
    private void ShowReflectEffect(Collision2D coll, float reflectAngle) {
        var angle = 0f;
        var collAngle = coll.transform.eulerAngles.z;       //粒
        var collAngleRetverce = coll.transform.eulerAngles.z + 180f;            //粒を180度回転
        var reflectAng = reflectAngle;                      //弾

        //0 - 360度に修正
        collAngle = ClampAngleWithin360(collAngle);
        collAngleRetverce = ClampAngleWithin360(collAngleRetverce);
        reflectAng = ClampAngleWithin360(reflectAng);

        //射出角度が壁の角度に近い方を採用
        if (Mathf.Abs(Mathf.DeltaAngle(collAngle, reflectAng)) > Mathf.Abs(Mathf.DeltaAngle(collAngleRetverce, reflectAng))) {
            angle = collAngle;
        } else {
            angle = collAngleRetverce;
        }
        // Keeps the reflector's x and y rotation and replaces only z.
        var rot = CommonUtil.SetVector3(coll.transform.eulerAngles.x, coll.transform.eulerAngles.y, angle);
        var pos = coll.contacts[0].point;
        // 反射エフェクトを表示する
        SingletonBehaviour<EffectManager>.Instance.ShowReflectEffect(
           CommonUtil.SetVector3(pos.x, pos.y, transform.position.z),
           rot);
    }

    // 反射後の角度を求める
    private float GetReflectAngle(Collision2D coll) {
        // Builds the surface normal from the reflector's angle and reflects the direction from
        // reflectPosition to the contact point. A box cast then checks whether the bounce would
        // head straight back into the same reflector.
        ContactPoint2D contact = coll.contacts[0];
        var reflector = coll.gameObject.GetComponentInParent<ReflectController>();
        // 現在の反射角度
        var angle = reflector.GetReflectAngle();
        // 座標軸修正
        angle *= -1f;
        // Negating and adding 180 turns a reflector angle of 30 into 150, which gives the normal
        // (0.5, -0.866) below.
        angle += 180f;

        Vector3 inVec, outVec, inNormal;
        Vector3 normal;

        // 入射角ではなく現在の向きにして計算
        // 反射面の法線ベクトル算出
        // Sin for x and cos for y measures the angle from up, matching the shot's transform.up
        // heading.
        var x = 1 * Mathf.Sin(angle * Mathf.Deg2Rad);
        var y = 1 * Mathf.Cos(angle * Mathf.Deg2Rad);
        normal = CommonUtil.SetVector3(
            x,
            y,
            0).normalized;

        // 反射面への入射ベクトル
        inVec = contact.point - reflectPosition;
        inVec.Normalize();

        // 反射ベクトル算出
        outVec = Vector3.Reflect(inVec, normal);

        // 算出させた反射ベクトル角度取得
        angle = Vector2.Angle(Vector2.up, outVec);

        // 画面右方向に移動方向ならマイナス値へ
        if (outVec.x >= 0) {
            angle = angle * -1f;
        }

        // 障害物判定
        // ボックスキャストを行い外部障害物がないかを検査
        RaycastHit2D hit = Physics2D.BoxCast(transform.position, bulletRaycastSize, 0,
                                                        outVec, bulletRaycastDistance, 1 << 11);
        // 障害物がある場合は衝突したオブジェクトと同じオブジェクトかを判定(リフレクター重なりバグ対策)
        if (hit && hit.collider == coll.collider) {
            // 衝突判定を行ったオブジェクトが外部障害物ではなく自身の場合は角度を逆向きにする
            angle += 180f;
        }
        return angle;
    }
    #endregion
}
