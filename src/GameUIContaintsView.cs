/*
 * Drives the game scene's HUD: the menu and restart buttons, the tap-to-restart text, the stage
 * number intro, the armor button, the countdown circle and a stage-clear flash.
 * PlayNextStageAnimations restarts the stage tweens and schedules the menu button to reappear
 * after three seconds through a tracked coroutine. When the animation time has passed, it calls an
 * optional callback. HideMenuButton cancels that coroutine and, through its flag, keeps the button
 * hidden while a menu popup is open. Update ramps the flash image's alpha up to maxFadeAlpha and
 * back down to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using Dortefen.Utility;

/// <summary>
/// ゲームシーンのUIに関する実装
/// </summary>
public class GameUIContaintsView : SingletonBehaviour<GameUIContaintsView>
{
	//各オブジェクトの参照（Inspectorで注入する）
	[SerializeField]
	private GameObject menuButtonObject;

	[SerializeField]
	private GameObject restartButtonObject;

	[SerializeField]
	private Text stageNoText;

	[SerializeField]
	private Image stageImage;

	[SerializeField]
	private Tweener stageNoMoveTween;

	[SerializeField]
	private Tweener stageNoFadeTween;

	[SerializeField]
	private Image stageMaskImage;

	[SerializeField]
	private Tweener stageMaskFadeInTween;

	[SerializeField]
	private Tweener stageMaskFadeOutTween;

	//ステージ開始アニメーション終了時間
	private const float NextStageAnimationEndTime = 3f;

	/// <summary>
	/// When true, the delayed fade-in leaves the menu button hidden.
	/// </summary>
	private bool isShowMenuPopup;

	/// <summary>
	/// The running delayed fade-in of the menu button, kept so that it can be stopped.
	/// </summary>
	private Coroutine showMenuFadeInCoroutine;

	[SerializeField]
	private Text tapToRestartText;

	private GameObject tapToRestartObj;

	[SerializeField]
	private Image stageClearFadeImage;

	[SerializeField]
	private GameObject armorGetButtonObject;

	[SerializeField]
	private Tweener armorGetButtonTween;

	[SerializeField]
	private GameObject countDownObj;

	[SerializeField]
	private Image countDownCicleImage;

	/// <summary>
	/// None stops the flash; FadeIn raises alpha and FadeOut lowers it.
	/// </summary>
	private enum FadeState {
		None,
		FadeIn,
		FadeOut,
	}
	private float clearFadeNowAlpha;
	private FadeState clearFadeState;

	/// <summary>
	/// Seconds for alpha to change by 1.0; it must be above zero, since the per-frame step divides
	/// by it.
	/// </summary>
	[SerializeField]
	private float clearFadeDuration;

	[SerializeField]
	private float maxFadeAlpha;

	/// <summary>
	/// 毎フレームの更新処理
	/// </summary>
	public void Update() {
		StageClearFadeEffectCalc();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		SetActiveRestartButton(false);

		stageNoText.gameObject.SetActive(true);

		// Must be set before HideMenuButton, which uses it in the next step.
		tapToRestartObj = tapToRestartText.gameObject;

		HideMenuButton(false);
		stageNoText.gameObject.SetActive(false);
		stageImage.gameObject.SetActive(false);

		clearFadeState = FadeState.None;

	}

	/// <summary>
	/// リトライボタン表示切り替え
	/// </summary>
	/// <param name="value">trueで表示</param>
	public void SetActiveRestartButton(bool value) {
		// The tap-to-restart text keeps its colour, but its alpha is set to 0.
		this.restartButtonObject.SetActive(value);

		// Tap To Restart テキスト表示
		this.tapToRestartText.color = CommonUtil.SetColor (this.tapToRestartText.color.r, this.tapToRestartText.color.g,this.tapToRestartText.color.b, 0.0f);

	}

	/// <summary>
	/// Called by the delayed coroutine and directly by MenuView; the text object becomes active but
	/// stays at alpha 0.
	/// </summary>
	public void ShowMenuButton() {
		this.isShowMenuPopup = false;
		this.menuButtonObject.SetActive(true);

		// Tap To Restart テキスト表示
		this.tapToRestartObj.SetActive( true);
		this.tapToRestartText.color = CommonUtil.SetColor ( this.tapToRestartText.color.r, this.tapToRestartText.color.g, this.tapToRestartText.color.b, 0.0f);
	}
	public void HideMenuButton(bool isShowMenuPopup) {
		// Stopped first so that a pending fade-in cannot bring the button back.
		StopShowMenuFadeInCoroutine();

		this.isShowMenuPopup = isShowMenuPopup;
		this.menuButtonObject.SetActive(false);

		// Tap To Restart テキスト表示
		this.tapToRestartObj.SetActive( false);
	}

	/// <summary>
	/// 次ステージへ進む時のアニメーションを再生する
	/// </summary>
	/// <param name="animationAfterCallback">アニメーション終了後に実行するコールバック</param>
	public void PlayNextStageAnimations(UnityEngine.Events.UnityAction animationAfterCallback = null,bool isInstant = false) {

		//アニメーション実行
		this.stageNoText.text = (WaveManager.Instance.GetNowWave() + 1).ToString();

		// Waves count from zero, so wave 0 is shown as 1.
		this.stageNoText.gameObject.SetActive(true);
		this.stageImage.gameObject.SetActive(true);

		if(UserData.isHellMode)
		{
			this.stageNoText.GetComponent<BoxOutline>().enabled = true;
			this.stageNoText.color = GameConst.HellModeTextColor;

			this.stageImage.GetComponent<BoxOutline>().enabled = true;
			this.stageImage.color = GameConst.HellModeTextColor;
		}
		else
		{
			this.stageNoText.GetComponent<BoxOutline>().enabled = false;
			this.stageNoText.color = Color.white;

			this.stageImage.GetComponent<BoxOutline>().enabled = false;
			this.stageImage.color = Color.white;
		}

		if(isInstant)
		{
			Color tempColor = this.stageNoText.color;
			// In instant mode the text jumps to the fade tween's start alpha; this cast needs the
			// tween to be a TweenAlpha.
			tempColor.a = ((TweenAlpha)this.stageNoFadeTween).from;
			this.stageNoText.color = tempColor;
		}else{
			this.stageNoMoveTween.ResetToBeginning ();
			this.stageNoMoveTween.enabled = true;
		}

		if(!isInstant)
        {
			// The next-stage sound plays 1.3 seconds in, and only for the full animation.
			this.CallWaitForSeconds( 1.3f, () =>
			{
				SingletonBehaviour<SoundPlayManager>.Instance.PlaySeNexStage();
			});
		}

		this.stageNoFadeTween.ResetToBeginning ();
		this.stageNoFadeTween.enabled = true;

		this.menuButtonObject.SetActive( false);
		// Any earlier fade-in is stopped so that only one is pending; the button reappears after
		// three seconds even in instant mode, unless a popup is open.
		StopShowMenuFadeInCoroutine();
		this.showMenuFadeInCoroutine = StartCoroutine(ShowMenuFadeInCoroutine());

		this.stageMaskFadeOutTween.ResetToBeginning ();
		this.stageMaskFadeOutTween.enabled = true;

		// The mask fade-in and the clear flash run only for the full animation.
		if(!isInstant)
		{
		this.stageMaskFadeInTween.ResetToBeginning ();
		this.stageMaskFadeInTween.enabled = true;
		}

		if (!isInstant) {
			this.clearFadeState = FadeState.FadeIn;
		} else {
			this.clearFadeState = FadeState.None;
		}

		var duration = GameUIContaintsView.NextStageAnimationEndTime;
		if(isInstant)
		{
		 // Instant mode calls back after 1.5 seconds instead of 3.
		 duration /= 2;
		}

		// 指定した時間後,animationAfterCallbackを指定していたらそれを呼ぶ
		CoroutineCommon.CallWaitForSeconds(duration, () => {
			if ( animationAfterCallback != null) {
				animationAfterCallback();
			}
		});
	}

	private void StopShowMenuFadeInCoroutine()
	{
		if (this.showMenuFadeInCoroutine != null)
		{
			StopCoroutine(this.showMenuFadeInCoroutine);
		}
	}

	private  IEnumerator ShowMenuFadeInCoroutine()
	{
		yield return new WaitForSeconds(GameUIContaintsView.NextStageAnimationEndTime);
		// A popup opened during the wait keeps the button hidden.
		if (!this.isShowMenuPopup)
		{
			ShowMenuButton();
		}
	}

	public void SetActiveArmorGetButton(bool value) {
		this.armorGetButtonObject.SetActive( value);
	}
	public void SetActiveArmorGetButtonTween(bool value) {
		// The tween is rewound to its start, then either enabled or left disabled at that start
		// pose.
		this.armorGetButtonTween.ResetToBeginning();
		this.armorGetButtonTween.tweenFactor = 0.0f;
		this.armorGetButtonTween.enabled = value;
	}

	public void SetActiveCountDownObj(bool value) {
		this.countDownObj.SetActive(value);
	}

	public void SetCountDownCircleFillAmount(float value) {
		this.countDownCicleImage.fillAmount = value;
	}

	private void StageClearFadeEffectCalc() {
		if ( this.clearFadeState == FadeState.None) {
			return;
		}
		// Alpha moves by 1/clearFadeDuration per second; e.g. with a duration of 0.5 and
		// maxFadeAlpha of 0.6, it rises for about 0.3 s and falls for about 0.3 s.
		var addValue = (1.0f / this.clearFadeDuration) * Time.deltaTime;
		this.clearFadeNowAlpha += addValue * (this.clearFadeState == FadeState.FadeIn ? 1 : -1);
		this.stageClearFadeImage.color = CommonUtil.SetColor( this.stageClearFadeImage.color.r, this.stageClearFadeImage.color.g, this.stageClearFadeImage.color.b, this.clearFadeNowAlpha);
		// Alpha may pass the maximum by one frame's step before the direction turns.
		if (this.clearFadeNowAlpha > this.maxFadeAlpha) {
			this.clearFadeState = FadeState.FadeOut;
		}
		// Below zero the flash stops and alpha is reset to 0, because a later FadeIn starts from
		// the current alpha.
		if (this.clearFadeNowAlpha < 0.0f) {
			this.clearFadeState = FadeState.None;
			this.clearFadeNowAlpha = 0.0f;
		}
	}
}
