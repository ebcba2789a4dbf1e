/*
 * A fade manager that does nothing: every Play call is empty and both IsFade checks return false,
 * so callers never see a fade as running.
 */
using UnityEngine;

namespace Dortefen.PageFlow
{

    public class EmptyPageFlowFadeManager : AbstractPageFlowFadeManager
    {
        public override void PlayFadeIn()
        {
            //none
        }

        public override void PlayFadeOut()
        {
            //none     
        }

        public override bool IsFadeIn()
        {
            return false;
        }

        public override bool IsFadeOut()
        {
            return false;
        }

		/// <summary>
		/// フェードインをゆっくりと実行します（デフォルトの一括遷移の時に使われる可能性がある予備メソッド）
        /// </summary>
        public override void PlaySlowFadeIn()
        {
            //none
        }

        public override void PlaySlowFadeOut()
        {
            //none
        }
    }



}
