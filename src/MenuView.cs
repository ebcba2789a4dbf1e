/*
 * Menu screen for choosing the stage level and toggling hell mode. Start snapshots the playing
 * wave and mode, and ChangeViewLevel then steps the chosen wave within the limits WaveManager
 * applies. On close, the stage is rebuilt through a theme refresh only when the chosen wave or
 * mode differs from what is playing; otherwise only the menu button is shown again. The hell-mode
 * toggle appears once the normal-mode best reaches stage 50.
 */
using UnityEngine;
using UnityEngine.UI;
using Dortefen.PageFlow;
using Casual.Advertisements;
using AudienceNetwork;
using Dortefen.Utility;

public class MenuView : SingletonBehaviour<MenuView>
{
	[SerializeField]
	private Text nowLevelText;

	[SerializeField]
	private Text stageText;

	[SerializeField]
	private Button adClearButton;

	[SerializeField]
	private GameObject resumeButtonObj;

	[SerializeField]
	private GameObject arrow2ObjectParent;

	[SerializeField]
	private GameObject[] hellModeParentObjs;

	[SerializeField]
	private Animator hellModeAnimator;

	[SerializeField]
	private FacebookAdNativeUIView adNativeView;

	/// <summary>
	/// The wave chosen in the menu, counted from zero.
	/// </summary>
	private int nowWave;
	/// <summary>
	/// The mode at the time the menu opened, compared against the current mode on close.
	/// </summary>
	private bool nowIsHellMode;
	/// <summary>
	/// Set from outside; while false, only a mode change can trigger a rebuild.
	/// </summary>
	private bool isStageChanged;

	private void Start() {
		this.UpdateDisplay();
	}

	private void UpdateDisplay() {
		this.nowIsHellMode = SingletonBehaviour<WaveManager>.Instance.IsNowWaveHellMode();
		this.nowWave = SingletonBehaviour<WaveManager>.Instance.GetNowWave();
		// An offset of 0 only applies the wave limits and refreshes the label.
		this.ChangeViewLevel(0);

		if (UserData.isAdDeletePurchased) {
			this.adClearButton.interactable = false;
		} else {
			this.adClearButton.interactable = true;
		}
		SetViewHellMode();
		// Immediate, so the slider shows its state without animating when the menu opens.
		SetViewHellModeToggle(true);
		this.isStageChanged = false;
	}

	public void ChangeViewLevel(int levelOffset) {
		this.nowWave = SingletonBehaviour<WaveManager>.Instance.GetNextWaveWithLimited(this.nowWave, levelOffset);
		// Displayed counting from one, e.g. wave 9 shows 10.
		this.nowLevelText.text = (this.nowWave + 1).ToString();
	}

	public void OnClose() {
		this.resumeButtonObj.SetActive(false);

		//Play画面に戻るタイミングでAd表示するように設定 
		UnityEngine.Resources.UnloadUnusedAssets();
		AdManager.Instance.EnableAd(AdManager.AdType.Footer);

		if (this.IsStageChangeable()) {
			// The callback rebuilds the stage at the chosen wave, restarts the player only after a
			// game over, resets the armor state and plays the stage intro in instant form.
			SingletonBehaviour<GameManager>.Instance.RefreshStageThemeAndFade(() => {
				//ステージを作り直す
				SingletonBehaviour<SoundPlayManager>.Instance.PlayBgmGame();
				SingletonBehaviour<WaveManager>.Instance.SetNowWave(this.nowWave);

				SingletonBehaviour<WaveManager>.Instance.GetNowWaveControllerObject().ShowEnemy();
				if (SingletonBehaviour<GameManager>.Instance.IsGameOver()) {
					SingletonBehaviour<PlayerController>.Instance.RestartInit();
				}
				SingletonBehaviour<ArmorManager>.Instance.RetryCountReset();
				SingletonBehaviour<ArmorManager>.Instance.SetActiveArmorGetButton(false);

				SingletonBehaviour<GameUIContaintsView>.Instance.ShowMenuButton();
				SingletonBehaviour<GameUIContaintsView>.Instance.PlayNextStageAnimations(null, true);
			}, true, false);
		} else {
			// Nothing changed, so the current stage resumes with only the menu button restored.
			this.resumeButtonObj.SetActive(false);

			SingletonBehaviour<GameUIContaintsView>.Instance.ShowMenuButton();
		}
	}

	// ヘルモード切り替えUIの表示設定 通常モードで50ステージに到達していれば表示
	public void SetViewHellMode() {
		// A ReachedMaxLevelNormal of 50 or more shows the toggle.
		var showFlg = UserData.ReachedMaxLevelNormal >= 50;
		foreach (var obj in this.hellModeParentObjs) {
			obj.SetActive(showFlg);
		}
	}

	// ヘルモードの切り替え
	// ステージは到達済みの最大ステージに更新
	public void ChangeHellMode() {
		UserData.isHellMode = (UserData.isHellMode) ? false : true;
		SaveDataManager.SaveIsHellMode(UserData.isHellMode);
		// The choice moves to the highest reached level, capped at the last wave; e.g. 120 reached
		// with 99 as the maximum gives 99, before ChangeViewLevel applies its limits.
		this.nowWave = Mathf.Min(UserData.ReachedMaxLevel, WaveManager.Instance.GetMaxWave());
		ChangeViewLevel(0);
		SetViewHellModeToggle();
	}

	// ヘルモードのトグルスライダーの切り替え
	private void SetViewHellModeToggle(bool immediate = false) {
		var time = 0f;
		if(immediate) {
			// Immediate calls pass float.MaxValue rather than 0 as the time argument.
			time = float.MaxValue;
		}
		// アニメーション
		if (UserData.isHellMode) {
			AnimatorUtil.Play(hellModeAnimator, "Anm_VolumeSlider_ON", time);
		} else {
			AnimatorUtil.Play(hellModeAnimator, "Anm_VolumeSlider_OFF", time);
		}

		// 文字色を切り替え
		if (UserData.isHellMode) {
			this.nowLevelText.GetComponent<BoxOutline>().enabled = true;
			this.nowLevelText.color = GameConst.HellModeTextColor;

			this.stageText.GetComponent<BoxOutline>().enabled = true;
			this.stageText.color = GameConst.HellModeTextColor;

		} else {
			this.nowLevelText.GetComponent<BoxOutline>().enabled = false;
			this.nowLevelText.color = Color.white;

			this.stageText.GetComponent<BoxOutline>().enabled = false;
			this.stageText.color = Color.white;
		}
	}

	public void SetIsStageChanged(bool value) {
		this.isStageChanged = value;
	}

	private bool IsStageChangeable() {
		// Neither the stage flag nor the mode changed, so no rebuild is needed.
		if ( !isStageChanged && this.nowIsHellMode == UserData.isHellMode) {
			return false;
		}

		// Even with the flag set, a rebuild needs a different wave or mode from the one playing.
		if ( this.nowWave != WaveManager.Instance.GetNowWave() || this.nowIsHellMode != UserData.isHellMode) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// ネイティブ広告の表示/非表示を切り替える
	/// </summary>
	public void SetActiveMenuNativeAd( bool isVisible ) {
		adNativeView.gameObject.SetActive( isVisible );
	}
}
