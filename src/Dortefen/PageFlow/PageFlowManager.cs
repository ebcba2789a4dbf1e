using System.Collections;
using UnityEngine;
using Dortefen.Utility;

namespace Dortefen.PageFlow
{
    /// <summary>
    /// ページ遷移管理クラス
    /// Flow runs one transition at a time, in this order: the logic's pre-process, fade out, the
    /// current screens are destroyed (Normal), disabled (ScreenDisable) or kept (BackScreenActive),
    /// the next screen's prefabs Screen/UI/UI_&lt;id&gt;, Screen/Main/Main_&lt;id&gt; and
    /// Screen/BG/BG_&lt;id&gt; that exist are made under their parents, one frame passes so they
    /// start, the intermediate process, fade in, the post-process, and last the back-flow entry is
    /// pushed when asked. A process is waited for only when its wait flag is set on the logic.
    /// A flow without a logic has no next screen, so it does nothing.
    /// The fade and sound managers are the fields, or else the components on this object.
    /// </summary>
    public class PageFlowManager : MonoBehaviour
    {
        static PageFlowManager instance;
        public static PageFlowManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (PageFlowManager)FindObjectOfType(typeof(PageFlowManager));
                }
                return instance;
            }
        }

        [SerializeField]
        private AbstractPageFlowFadeManager fadeManager;

        [SerializeField]
        private AbstractPageFlowSoundManager soundManager;

        private bool isTransition = false;

        /// <summary>
        /// Takes the managers from this object when the fields are not set. Looked up on use, so
        /// the order in which the components were added does not matter.
        /// </summary>
        private void FindManagers()
        {
            if (fadeManager == null)
            {
                fadeManager = GetComponent<AbstractPageFlowFadeManager>();
            }
            if (soundManager == null)
            {
                soundManager = GetComponent<AbstractPageFlowSoundManager>();
            }
        }

        /// <summary>
        /// ページ遷移中かどうか
        /// </summary>
        public bool IsTransition()
        {
            return isTransition;
        }

        /// <summary>
        /// ページ遷移を行う
        /// </summary>
        /// <param name="logic">フローロジック(次の画面のキーを持つ)</param>
        /// <param name="fadePattern">フェードパターン</param>
        /// <param name="flowPattern">今の画面の扱い</param>
        /// <param name="isStackBackFlow">戻りフローを積むかどうか</param>
        public void Flow(AbstractFlowLogic logic, PageFlowConst.PageFlowFadePattern fadePattern, PageFlowConst.PageFlowPattern flowPattern, bool isStackBackFlow)
        {
            if (logic == null)
            {
                return;
            }
            if (isTransition)
            {
                Debug.LogWarning("PageFlowManager: flow to " + logic.NextScreenId + " ignored during a transition");
                return;
            }
            isTransition = true;
            FindManagers();
            StartCoroutine(FlowCoroutine(logic, fadePattern, flowPattern, isStackBackFlow));
        }

        /// <summary>
        /// ボタン押下時の SE を再生する
        /// </summary>
        public void PlayButtonSE(PageFlowConst.ButtonPressSE buttonPressSE)
        {
            FindManagers();
            if (soundManager == null)
            {
                return;
            }
            switch (buttonPressSE)
            {
                case PageFlowConst.ButtonPressSE.Decide:
                    soundManager.PlayButtonSEDecide();
                    break;
                case PageFlowConst.ButtonPressSE.Cancel:
                    soundManager.PlayButtonSECancel();
                    break;
                case PageFlowConst.ButtonPressSE.Decide2:
                    soundManager.PlayButtonSEDecide2();
                    break;
            }
        }

        private IEnumerator FlowCoroutine(AbstractFlowLogic logic, PageFlowConst.PageFlowFadePattern fadePattern, PageFlowConst.PageFlowPattern flowPattern, bool isStackBackFlow)
        {
            // 前処理
            if (logic.IsPreProcessWait)
            {
                yield return logic.ExecutePreProcess();
            }
            else
            {
                StartCoroutine(logic.ExecutePreProcess());
            }

            // フェードアウト
            if (fadeManager != null && fadePattern != PageFlowConst.PageFlowFadePattern.None)
            {
                if (fadePattern == PageFlowConst.PageFlowFadePattern.SlowAllFade)
                {
                    fadeManager.PlaySlowFadeOut();
                }
                else
                {
                    fadeManager.PlayFadeOut();
                }
                while (fadeManager.IsFadeOut())
                {
                    yield return null;
                }
            }

            // 今の画面の処理
            SetCurrentScreens(GameObjectManager.GetUiScreenParentObj(), flowPattern);
            SetCurrentScreens(GameObjectManager.GetMainScreenParentObj(), flowPattern);
            SetCurrentScreens(GameObjectManager.GetBgScreenParentObj(), flowPattern);

            // 次の画面の生成
            LoadScreen(GameObjectManager.GetUiScreenParentObj(), PageFlowConst.UIResourcePathScreenUI + PageFlowConst.UIPrefabNamePrefixScreenUI + logic.NextScreenId);
            LoadScreen(GameObjectManager.GetMainScreenParentObj(), PageFlowConst.UIResourcePathScreenMain + PageFlowConst.UIPrefabNamePrefixScreeMain + logic.NextScreenId);
            LoadScreen(GameObjectManager.GetBgScreenParentObj(), PageFlowConst.UIResourcePathScreenBG + PageFlowConst.UIPrefabNamePrefixScreenBG + logic.NextScreenId);

            // The new screens get their Start before the intermediate process runs.
            yield return null;

            // 中間処理
            if (logic.IsIntermediateProcessWait)
            {
                yield return logic.ExecuteIntermediateProcess();
            }
            else
            {
                StartCoroutine(logic.ExecuteIntermediateProcess());
            }

            // フェードイン
            if (fadeManager != null && fadePattern != PageFlowConst.PageFlowFadePattern.None)
            {
                if (fadePattern == PageFlowConst.PageFlowFadePattern.SlowAllFade)
                {
                    fadeManager.PlaySlowFadeIn();
                }
                else
                {
                    fadeManager.PlayFadeIn();
                }
                while (fadeManager.IsFadeIn())
                {
                    yield return null;
                }
            }

            // 後処理
            if (logic.IsPostProcessWait)
            {
                yield return logic.ExecutePostProcess();
            }
            else
            {
                StartCoroutine(logic.ExecutePostProcess());
            }

            // 戻りフローを積む
            if (isStackBackFlow && BackFlowInfoManager.Instance != null)
            {
                BackFlowInfoManager.Instance.PushBackFlowStack(logic, fadePattern, flowPattern);
            }

            isTransition = false;
        }

        /// <summary>
        /// 親の下の今の画面を遷移パターンに従って消す・無効にする・そのままにする
        /// </summary>
        private void SetCurrentScreens(GameObject parent, PageFlowConst.PageFlowPattern flowPattern)
        {
            if (parent == null || flowPattern == PageFlowConst.PageFlowPattern.BackScreenActive)
            {
                return;
            }
            foreach (Transform child in parent.transform)
            {
                // Deactivated first in both cases, so the old screen is not found by searches
                // while its Destroy waits for the end of the frame.
                child.gameObject.SetActive(false);
                if (flowPattern == PageFlowConst.PageFlowPattern.Normal)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// プレハブがあれば親の下に生成する
        /// </summary>
        private void LoadScreen(GameObject parent, string path)
        {
            GameObject prefab = ResourcesLoadUtil.GetGameObj(path, false);
            if (prefab == null || parent == null)
            {
                return;
            }
            InstantiateUtil.Instantiate(parent, prefab);
        }
    }
}
