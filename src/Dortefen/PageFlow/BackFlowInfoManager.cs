/*
 * Keeps a history of page flows so the app can go back to the previous page. Each flow is pushed
 * onto a stack, and the top entry is the page currently shown. BackFlow pops that entry and flows
 * again to the entry now on top, through PageFlowManager. Pushes and back navigation do nothing
 * unless isEnabledBackFlow is true.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Dortefen.PageFlow
{

    public class BackFlowInfoManager : MonoBehaviour
    {
        static BackFlowInfoManager instance;
        /// <summary>
        /// Found once with FindObjectOfType and then cached. It returns null if no such component
        /// exists in the scene.
        /// </summary>
        public static BackFlowInfoManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (BackFlowInfoManager)FindObjectOfType(typeof(BackFlowInfoManager));
                }
                return instance;
            }
        }



        /// <summary>
        /// While this is false, pushes are dropped and BackFlow does nothing. ClearBackFlowStack
        /// still empties the stack.
        /// </summary>
        public bool isEnabledBackFlow = false;

        /// <summary>
        /// The top entry is the current page, and the entry just below it is where BackFlow goes.
        /// </summary>
        Stack<BackFlowStackInfo> backFlowStack = new Stack<BackFlowStackInfo>();

        class BackFlowStackInfo
        {
            public AbstractFlowLogic logic;
            public PageFlowConst.PageFlowPattern pageFlowPattern;
            public PageFlowConst.PageFlowFadePattern fadePattern = PageFlowConst.PageFlowFadePattern.AllFade;
        }

        void Awake()
        {
            Init();
        }


        public void Init()
        {
            ClearBackFlowStack();
        }

        public void ClearBackFlowStack()
        {
            backFlowStack = new Stack<BackFlowStackInfo>();
        }


        public void PushBackFlowStack(AbstractFlowLogic logic, PageFlowConst.PageFlowFadePattern fadePattern, PageFlowConst.PageFlowPattern pageFlowPattern)
        {
            if (!isEnabledBackFlow)
            {
                return;
            }

            BackFlowStackInfo info = new BackFlowStackInfo();

            info.logic = logic;
            info.fadePattern = fadePattern;
            info.pageFlowPattern = pageFlowPattern;


            backFlowStack.Push(info);
        }

        /// <summary>
        /// Replaces the top entry instead of adding one, so going back skips the page it replaced.
        /// On an empty stack it only pushes.
        /// </summary>
        public void PushCustomBackFlowStack(AbstractFlowLogic logic, PageFlowConst.PageFlowFadePattern fadePattern, PageFlowConst.PageFlowPattern pageFlowPattern)
        {
            if (!isEnabledBackFlow)
            {
                return;
            }

            if (backFlowStack.Count > 0)
            {
                backFlowStack.Pop();
            }


            PushBackFlowStack(logic, fadePattern, pageFlowPattern);
        }

        public bool ExistBackStack()
        {
            // Needs at least two entries, because the top one is the current page. With a single
            // entry there is nowhere to go back to.
            return backFlowStack.Count > 1;
        }


        public void BackFlow()
        {
            if (!isEnabledBackFlow)
            {
                return;
            }

            if (ExistBackStack())
            {
                backFlowStack.Pop();

                // Peek, not Pop, so the previous page stays on the stack and becomes the current
                // top.
                BackFlowStackInfo info = backFlowStack.Peek();

                PageFlowManager.Instance.Flow(info.logic, info.fadePattern, info.pageFlowPattern, false);
            }
        }
    }




}
