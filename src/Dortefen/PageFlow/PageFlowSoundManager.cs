namespace Dortefen.PageFlow
{
	/// <summary>
	/// ページフローのサウンドマネージャー
	/// 
	/// ページフローシーンの効果音制御を行う
	/// </summary>
	public class PageFlowSoundManager : AbstractPageFlowSoundManager
	{
		/// <summary>
		/// ボタン決定時の効果音を再生する
		/// </summary>
		public override void PlayButtonSEDecide()
		{
            //ボタンSE再生
            SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();
        }

		/// <summary>
		/// ボタンキャンセル時の効果音を再生する
		/// </summary>
		public override void PlayButtonSECancel()
		{
            //ボタンSE再生
            SingletonBehaviour<SoundPlayManager>.Instance.PlayCancelButton();
        }

		/// <summary>
		/// 切り替えボタンを押した時の効果音を再生する
		/// </summary>
		public override void PlayButtonSEDecide2()
		{

		}
	}
}
