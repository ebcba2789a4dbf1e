/*
 * Starts the first page flow of a scene, either in Start or when FirstFlow is called. It can
 * create a start logic from the type named by a TextAsset and set its first screen id. It then
 * calls PageFlowManager.Flow with no fade and the normal pattern.
 */
using UnityEngine;

namespace Dortefen.PageFlow
{
    /// <summary>
    /// シーン遷移を管理する。
    /// これは１つのシーンに対して１つ置かれる
    /// 最初の画面とそのロジックを指定できる
    /// ページ遷移マネージャのFlow関数を直接呼ぶと画面がまともに表示されないので
    /// このクラスを介して初回起動させる
    /// </summary>
    public class PageFlowEntryPoint : MonoBehaviour
    {
        static PageFlowEntryPoint instance;

        public string startScreenId;
        /// <summary>
        /// Only the asset's name is used, as the type name of the logic to create.
        /// </summary>
        public TextAsset startLogic;
        /// <summary>
        /// When false, nothing happens until FirstFlow is called by hand.
        /// </summary>
        public bool automaticStart = true;
        public static PageFlowEntryPoint Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (PageFlowEntryPoint)FindObjectOfType(typeof(PageFlowEntryPoint));
                }
                return instance;
            }
        }

        void Start()
        {
            if (automaticStart)
            {
                FirstFlow();

            }

        }

        public void FirstFlow()
        {
            AbstractFlowLogic logic = null;

            if (startLogic != null)
            {
                // Type.GetType must resolve the asset name to a type. If it cannot, it returns
                // null and CreateInstance throws.
                logic = (AbstractFlowLogic)System.Activator.CreateInstance(System.Type.GetType(startLogic.name));
                if (logic != null)
                {
                    logic.NextScreenId = startScreenId;
                }
            }

            // If startLogic is not set, logic stays null, and null is passed on as the logic.
            PageFlowManager.Instance.Flow(logic, PageFlowConst.PageFlowFadePattern.None, PageFlowConst.PageFlowPattern.Normal, false);

        }


    }






}
