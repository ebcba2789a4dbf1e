/*
 * Defines the contracts the page flow builds on. AbstractFlowLogic is the base class that buttons
 * create by reflection and fill through its properties. It has three coroutine hooks and a wait
 * flag for each of them. AbstractPageFlowFadeManager and AbstractPageFlowSoundManager are
 * MonoBehaviour bases whose subclasses supply normal and slow fades, fade-state polling and button
 * sound effects. The buttons here set NextScreenId, the header and menu flags and ButtonObject;
 * none of them sets MonoBehaviourObject or the wait flags.
 */
using UnityEngine;

namespace Dortefen.PageFlow
{
    // アルゴリズム切り替えに必要な引数を定義する抽象クラス
    // 画面遷移の制御のアルゴリズムを

    // 抽象クラスと抽象メソッドは継承を作るときに使う
    public abstract class AbstractFlowLogic
    {
        // 注意
        // カスタマイズのために情報を適宜追加して良し !

        // モノビヘイビア情報

        [SerializeField]
        private MonoBehaviour monoBehaviourObject;

        // 次の画面のキー

        [SerializeField]
        private string nextScreenId;

        // ボタンのオブジェクト

        [SerializeField]
        private GameObject buttonObject;

        // ----- 制御に関する情報 -----

        // 前処理待機

        [SerializeField]
        protected bool isPreProcessWait = false;

        // 中間処理待機

        [SerializeField]
        protected bool isIntermediateProcessWait = false;

        // 後処理待機

        [SerializeField]
        protected bool isPostProcessWait = false;

        // ----- パーツ表示に関する情報 -----

        [SerializeField]
        protected bool isVisibleCommonHeader = true;

        /// <summary>
        /// Defaults to true, but every button here overwrites it; PageMultiFlowButton always sets
        /// it false.
        /// </summary>
        [SerializeField]
        protected bool isVisibleCommonMenu = true;
        // ----- 共通操作プロパティ -----
        // ----- コルーチン化 -----

        public abstract System.Collections.IEnumerator ExecutePreProcess();
        /// <summary>
        /// Returning IEnumerator lets each stage run as a Unity coroutine and span several frames.
        /// </summary>
        public abstract System.Collections.IEnumerator ExecuteIntermediateProcess();
        public abstract System.Collections.IEnumerator ExecutePostProcess();


        // モノビヘイビア情報

        public MonoBehaviour MonoBehaviourObject
        {
            // Never set by the buttons here, so it stays null unless another caller assigns it.
            get { return monoBehaviourObject; }
            set { monoBehaviourObject = value; }
        }

        // 次の画面のキー

        public string NextScreenId
        {
            // Written by every button here on each press, just before the logic is passed to
            // PageFlowManager.
            get { return nextScreenId; }
            set { nextScreenId = value; }
        }

        // ボタンのオブジェクト

        public GameObject ButtonObject
        {
            // Set to the pressing button's GameObject by every button in these files.
            get { return buttonObject; }
            set { buttonObject = value; }
        }

        // 前処理待機

        public bool IsPreProcessWait
        {
            // The three wait flags are protected fields, so a subclass can give them its own
            // defaults.
            get { return isPreProcessWait; }
            set { isPreProcessWait = value; }
        }

        // 中間処理待機

        public bool IsIntermediateProcessWait
        {
            get { return isIntermediateProcessWait; }
            set { isIntermediateProcessWait = value; }
        }

        // 後処理待機

        public bool IsPostProcessWait
        {
            get { return isPostProcessWait; }
            set { isPostProcessWait = value; }
        }

        // ヘッダ

        public bool IsVisibleCommonHeader
        {
            // Overwritten on each press: the single-flow buttons copy their Inspector flags, and
            // PageMultiFlowButton forces false.
            get { return isVisibleCommonHeader; }
            set { isVisibleCommonHeader = value; }
        }

        // メニュー

        public bool IsVisibleCommonMenu
        {
            get { return isVisibleCommonMenu; }
            set { isVisibleCommonMenu = value; }
        }
    }

    // フェードマネージャ（要親クラス）
    public abstract class AbstractPageFlowFadeManager : MonoBehaviour
    {
        // フェードイン

        public abstract void PlayFadeIn();

        // フェードアウト

        public abstract void PlayFadeOut();

        // フェードイン中 ... trueならフェードインアニメが再生中

        public abstract bool IsFadeIn();

        // フェードアウト中 ... trueならフェードアウトアニメが再生中

        public abstract bool IsFadeOut();

        // スロウフェードイン

        public abstract void PlaySlowFadeIn();

        // スロウフェードアウト

        public abstract void PlaySlowFadeOut();
    }

    // サウンドマネージャー（要親クラス）

    public abstract class AbstractPageFlowSoundManager : MonoBehaviour
    {
        // SE再生(Decide)

        public abstract void PlayButtonSEDecide();

        // SE再生(Cancel)

        public abstract void PlayButtonSECancel();

        // SE再生(Decide2)

        public abstract void PlayButtonSEDecide2();
    }
}
