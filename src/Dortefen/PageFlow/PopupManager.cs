using UnityEngine;
using Dortefen.Utility;

namespace Dortefen.PageFlow
{
    /// <summary>
    /// ポップアップ管理クラス
    /// Popups are the prefabs "Screen/Popup/&lt;name&gt;", made under the popup parent
    /// (GameObjectManager.GetUiPopupParentObj).
    /// </summary>
    public static class PopupManager
    {
        /// <summary>
        /// ポップアップを生成する
        /// </summary>
        /// <param name="name">ポップアップ名(プレハブ名)</param>
        /// <param name="clearOthers">true なら開いているポップアップを先に消す</param>
        public static GameObject CreatePopup(string name, bool clearOthers)
        {
            if (clearOthers)
            {
                ClearPopup();
            }
            GameObject popup = InstantiateUtil.Instantiate(GameObjectManager.GetUiPopupParentObj(), PageFlowConst.UIResourcePathPopup + name);
            popup.name = name;
            return popup;
        }

        /// <summary>
        /// 開いているポップアップを全て消す
        /// </summary>
        public static void ClearPopup()
        {
            GameObject parent = GameObjectManager.GetUiPopupParentObj();
            if (parent == null)
            {
                return;
            }
            foreach (Transform child in parent.transform)
            {
                // Deactivated at once so the closing popup is not found again in this frame;
                // Destroy itself takes effect at the end of the frame.
                child.gameObject.SetActive(false);
                Object.Destroy(child.gameObject);
            }
        }
    }
}
