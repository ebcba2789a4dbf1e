/*
 * Finds the scene's layer parent objects by fixed names with GameObject.Find and caches them in
 * static fields. Unity's null check is true for destroyed objects, so after a scene change the
 * next call searches again. GameObject.Find returns only active objects, so a missing or inactive
 * parent yields null, and the search repeats on every call until one is found.
 */
using UnityEngine;

namespace Dortefen.PageFlow
{





    public static class GameObjectManager
    {
        /// <summary>
        /// These caches are static, so they are shared across scenes until the objects are
        /// destroyed.
        /// </summary>
        static GameObject uiBaseParentObj;
        static GameObject uiPopupParentObj;
        static GameObject uiScreenParentObj;
        static GameObject bgScreenParentObj;
        static GameObject mainScreenParentObj;

        public static GameObject GetUiBaseParentObj()
        {
            if (uiBaseParentObj == null)
            {
                uiBaseParentObj = GameObject.Find("UIBaseParent");
            }
            return uiBaseParentObj;
        }


        public static GameObject GetUiPopupParentObj()
        {
            if (uiPopupParentObj == null)
            {
                uiPopupParentObj = GameObject.Find("UIPopupParent");
            }
            return uiPopupParentObj;
        }

        public static GameObject GetUiScreenParentObj()
        {
            if (uiScreenParentObj == null)
            {
                uiScreenParentObj = GameObject.Find("UIScreenParent");
            }
            return uiScreenParentObj;
        }

        public static GameObject GetBgScreenParentObj()
        {
            if (bgScreenParentObj == null)
            {
                bgScreenParentObj = GameObject.Find("BGScreenParent");
            }
            return bgScreenParentObj;
        }


        public static GameObject GetMainScreenParentObj()
        {
            if (mainScreenParentObj == null)
            {
                mainScreenParentObj = GameObject.Find("MainScreenParent");
            }
            return mainScreenParentObj;
        }

    }






}
