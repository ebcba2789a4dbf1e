// Stand-in for the in-app billing plug-in (CompleteProject.Purchaser): the store answers unpaid.
using System;
using System.Collections;
using UnityEngine;
using Dortefen.PageFlow;

namespace CompleteProject
{
    /// <summary>
    /// 課金管理クラス (a component in the scene)
    /// A restore opens the PurchaserPopup and shows the store's answer there a moment later.
    /// </summary>
    public class Purchaser : MonoBehaviour
    {
        /// <summary>Whether the store holds a paid ad removal for this user (answer; default false = unpaid).</summary>
        public bool IsAdDeletePaid { get; set; }

        /// <summary>
        /// 購入を復元する
        /// </summary>
        public void RestorePurchases()
        {
            Console.WriteLine("store: restore requested");
            GameObject popup = PopupManager.CreatePopup("PurchaserPopup", true);
            StartCoroutine(AnswerRestore(popup));
        }

        /// <summary>
        /// The answer comes after the popup has started, so its Start does not clear the message.
        /// </summary>
        IEnumerator AnswerRestore(GameObject popup)
        {
            yield return null;
            yield return null;

            string message;
            if (IsAdDeletePaid)
            {
                UserData.isAdDeletePurchased = true;
                SaveDataManager.SaveIsAdDeletePurchased(true);
                message = Dortefen.Localize.Localization.Get("restore_purchases_done");
            }
            else
            {
                message = Dortefen.Localize.Localization.Get("restore_purchases_none");
            }
            Console.WriteLine("store: " + message);

            if (popup != null)
            {
                PurchaserPopupView view = popup.GetComponentInChildren<PurchaserPopupView>();
                if (view != null)
                {
                    view.SetMessageText(message);
                }
            }
        }
    }
}
