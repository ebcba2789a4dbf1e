/*
 * Controls the player shape. Its hit points choose which view prefab is shown, and a change in hit
 * points starts an animated swap driven from Update. Death hides the player and plays a detached
 * burst effect with slow motion. Init, RestartInit and PlayerContinue each rebuild the view and
 * then the death particle, in that order, because building the view first destroys every child,
 * including the old particle. DecreaseHP and AddHP only raise flags; ShapeChangeWithRotateCalc
 * then spins the player 180 degrees, swaps the prefab, spins another 180 degrees and resets the
 * angle.
 */
using UnityEngine;
using Dortefen.Utility;

public class PlayerController : SingletonBehaviour<PlayerController>
{
    private const float DEFAULT_POS_X = 0.0f;
    private const float DEFAULT_POS_Y = -416.0f;
    private GameObject destroyParticleObj;
    private const float CONTINUE_PLAYER_POS_Y = -700.0f;    // コンティニュー時のプレイヤーのいる場所
    private const float CONTINUE_EFFECT_TIME = 1.0f;    // 移動する速さ
    /// <summary>
    /// Seconds and lowest time scale handed to TimeManager.Slowmotion on death.
    /// </summary>
    private float slowmotionTime = 2.0f;
    private float minTimeScale = 0.2f;
    private const int DefaultHP = 1;

    private bool isShapeChangeRotating = false;  // 図形切り替え回転中

    private float nowRotate = 0;                  // 図形切り替え中の現在の回転量
    private bool isShapeChangeBeforeEnd = false; // 図形切り替え（1つ前）の回転完了
    private const float ROTATE_BEFORE = 180;    // 図形切り替え（1つ前）の予定回転量
    private const float ROTATE_SPEED = 720;     // 図形切り替え速度

    public int NowHP => nowHP;
    private int nowHP = DefaultHP;
    private GameObject playerViewObj;

    private void Update()
    {
        ShapeChangeWithRotateCalc();
    }

    public Vector3 GetPlayerPosition()
    {
        return transform.localPosition;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        nowHP = DefaultHP;
        // Only Init places the player at the default position; RestartInit leaves the position as
        // it is.
        transform.localPosition = CommonUtil.SetVector3(DEFAULT_POS_X, DEFAULT_POS_Y, 0.0f);

        isShapeChangeRotating = false;
        isShapeChangeBeforeEnd = false;
        nowRotate = 0;

        InstantiateTriangle();
        InstantiateDestroyParticle();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void RestartInit()
    {
        // The player is reactivated first because Dead deactivated it; then the game-over state is
        // cleared and the restart button hidden.
        gameObject.SetActive(true);
        nowHP = DefaultHP;

        isShapeChangeRotating = false;
        isShapeChangeBeforeEnd = false;
        nowRotate = 0;

        InstantiateTriangle();
        InstantiateDestroyParticle();

        SingletonBehaviour<GameManager>.Instance.SetGameOver(false);
        SingletonBehaviour<GameUIContaintsView>.Instance.SetActiveRestartButton(false);
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public void Dead()
    {
        SingletonBehaviour<GameManager>.Instance.GameOver();

        isShapeChangeRotating = false;
        isShapeChangeBeforeEnd = false;
        nowRotate = 0;

        // The player is deactivated before DeadEffect runs, which is why DeadEffect looks up the
        // mesh renderer with inactive children included.
        gameObject.SetActive(false);

        DeadEffect();
    }

    /// <summary>
    /// 自身のHPに応じて図形を現在の図形と入れ替える
    /// </summary>
    private void InstantiateTriangle()
    {
        gameObject.SetActive(true);
        // 今の図形を削除する
        foreach (Transform child in transform)
        {
            // Every child is destroyed, the death particle included, so each caller creates a new
            // particle after this method.
            UnityEngine.Object.Destroy(child.gameObject);
        }

        // The shape number is hit points plus two: nowHP 1 loads Game/Player_3_View and nowHP 2
        // loads Game/Player_4_View.
        int shapeNum = nowHP + 2;
        GameObject shapePrefab = ResourcesLoadUtil.GetGameObj(string.Format("Game/Player_{0}_View", shapeNum));
        playerViewObj = InstantiateUtil.Instantiate(gameObject, shapePrefab);
        transform.localEulerAngles = CommonUtil.SetVector3(0.0f, 0.0f, 0.0f);

        // Materialの生成とColor値の変更
        SetPlayerMaterialColor(playerViewObj);
        playerViewObj.transform.eulerAngles = CommonUtil.SetVector3(0.0f, 0.0f, 0.0f);
    }

    public void SetPlayerMaterialColor(GameObject playerObj = null)
    {
        if (playerObj == null)
        {
            playerObj = gameObject;
        }
        CommonData.StageThemePlayerColor colMap = CommonData.stageThemePlayerColorMap[UserData.nowStageThema];

        var meshRenderer = playerObj.GetComponentInChildren<MeshRenderer>(true);
        // A copy of the shared material is recolored and assigned, so the stage theme's player
        // color does not change the material asset that other renderers share.
        Material material = Instantiate(meshRenderer.sharedMaterial);
        material.SetColor("_Color", colMap.GetPlayerColor());
        meshRenderer.sharedMaterial = material;
    }

    /// <summary>
    /// 死亡時の演出
    /// </summary>
    private void DeadEffect()
    {
        // The local rotation is saved before reparenting because changing the parent keeps the
        // world rotation and alters the local angles; it is restored after the move.
        Vector3 tmpRotate = destroyParticleObj.transform.localEulerAngles;
        destroyParticleObj.transform.position = transform.position;
        destroyParticleObj.transform.parent = transform.root;
        destroyParticleObj.transform.localScale = transform.GetChild(0).localScale;
        destroyParticleObj.transform.localEulerAngles = tmpRotate;
        // The position is converted from the UI camera's screen point into the background camera's
        // world space, so the burst appears where the player was seen.
        var tmpScreenPos = PolyVaderObjectManager.GetUICameraObject().GetComponent<Camera>().WorldToScreenPoint(destroyParticleObj.transform.position);
        destroyParticleObj.transform.position = SingletonBehaviour<BackgroundCameraController>.Instance.GetBackgroundCamera().GetComponent<Camera>().ScreenToWorldPoint(tmpScreenPos);
        // The burst takes the player's current material, so it matches the stage theme color.
        destroyParticleObj.GetComponent<ParticleSystemRenderer>().material = GetComponentInChildren<MeshRenderer>(true).material;
        destroyParticleObj.SetActive(true);
        SingletonBehaviour<TimeManager>.Instance.Slowmotion(slowmotionTime, minTimeScale);
    }

    /// <summary>
    /// 死亡エフェクトを生成
    /// </summary>
    private void InstantiateDestroyParticle()
    {
        GameObject particlePrefab = ResourcesLoadUtil.GetGameObj("Game/PlayerDestroyParticle");
        destroyParticleObj = InstantiateUtil.Instantiate(gameObject, particlePrefab);
        // Copies the prefab's world rotation and stays hidden until DeadEffect activates it.
        destroyParticleObj.transform.eulerAngles = particlePrefab.transform.eulerAngles;
        destroyParticleObj.SetActive(false);
    }

    public void PlayerContinue()
    {
        SingletonBehaviour<GameManager>.Instance.ClearBullet();
        SingletonBehaviour<SoundPlayManager>.Instance.PlayBgmGame();
        // The continue starts below the normal spot at y -700 and tweens in local space up to -416
        // over 1 second with an ease-out; when the tween ends, OnMoveCompleteCallback resumes the
        // game.
        transform.localPosition = CommonUtil.SetVector3(DEFAULT_POS_X, CONTINUE_PLAYER_POS_Y, 0.0f);
        transform.localEulerAngles = CommonUtil.SetVector3(0.0f, 0.0f, 0.0f);
        nowHP = DefaultHP;
        InstantiateTriangle();
        InstantiateDestroyParticle();
        // iTween calls the completion method by its name on the target object, hence nameof.
        iTween.MoveTo(gameObject, iTween.Hash("y", DEFAULT_POS_Y,
                                              "time", CONTINUE_EFFECT_TIME,
                                              "easetype", iTween.EaseType.easeOutQuad,
                                              "isLocal", true,
                                              "oncompletetarget", gameObject,
                                              "oncomplete", nameof(OnMoveCompleteCallback)));
        SingletonBehaviour<GameUIContaintsView>.Instance.ShowMenuButton();
    }

    private void OnMoveCompleteCallback()
    {
        SingletonBehaviour<GameManager>.Instance.Continue();
    }

    public void DecreaseHP()
    {
        --nowHP;
        // Reaching zero or below ends the game instead of starting a shape change; otherwise the
        // change animation starts from its first half.
        if (nowHP <= 0)
        {
            Dead();
        }
        else
        {
            isShapeChangeRotating = true;
            isShapeChangeBeforeEnd = false;
            SingletonBehaviour<SoundPlayManager>.Instance.PlaySeEnemyDeath();
        }
    }

    public void AddHP()
    {
        // This method raises hit points without a cap; the next shape comes from whichever prefab
        // matches nowHP plus two.
        ++nowHP;
        isShapeChangeRotating = true;
        isShapeChangeBeforeEnd = false;
        SingletonBehaviour<SoundPlayManager>.Instance.PlaySeArmor();
    }

    /// <summary>
    /// 図形切り替え時の図形回転
    /// </summary>
    private void ShapeChangeWithRotateCalc()
    {
        if (!isShapeChangeRotating)
        {
            return;
        }
        if (nowHP <= 0)   // HPが0以下の場合は、ここまでの仕様で回転させない
        {
            return;
        }

        // At 720 degrees per second, each 180 degree half takes about 0.25 seconds, so a full
        // change lasts about half a second; the player turns in the negative z direction.
        nowRotate += ROTATE_SPEED * Time.deltaTime;
        transform.Rotate(CommonUtil.SetVector3(0, 0, 1), -ROTATE_SPEED * Time.deltaTime);

        if(!isShapeChangeBeforeEnd)
        {
            if (nowRotate > ROTATE_BEFORE)
            {
                // The overshoot past 180 carries into the second half: 190 becomes 10.
                nowRotate = nowRotate - ROTATE_BEFORE;
                isShapeChangeBeforeEnd = true;
                // 図形の変更
                SetObjectShape(nowHP);
            }
        }
        else
        {
            if (nowRotate > ROTATE_BEFORE)
            {
                isShapeChangeRotating = false;
                isShapeChangeBeforeEnd = false;
                // The second half ends by snapping back to zero rotation and drops any overshoot.
                transform.localEulerAngles = CommonUtil.SetVector3(0.0f, 0.0f, 0.0f);
                nowRotate = 0;
            }
        }
    }

    /// <summary>
    /// 自身のHPに応じて図形を現在の図形と入れ替える
    /// </summary>
    private void SetObjectShape(int hp)
    {
        // 今の図形を削除する
        foreach (Transform child in transform)
        {
            // Keeps the death particle, so a mid-game shape change does not remove the effect that
            // Dead relies on.
            if (child != destroyParticleObj.transform)
            {
                Destroy(child.gameObject);
            }
        }

        int shapeNum = hp + 2;
        GameObject shapePrefab = ResourcesLoadUtil.GetGameObj(string.Format("Game/Player_{0}_View", shapeNum));
        if (playerViewObj != null)
        {
            Destroy(playerViewObj);
        }
        playerViewObj = InstantiateUtil.Instantiate(gameObject, shapePrefab);
        SetPlayerMaterialColor(playerViewObj);
        playerViewObj.transform.eulerAngles = CommonUtil.SetVector3(0.0f, 0.0f, 0.0f);
        playerViewObj.transform.localEulerAngles = CommonUtil.SetVector3(0.0f, 0.0f, 0.0f);
    }
}
