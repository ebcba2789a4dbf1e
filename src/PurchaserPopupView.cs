/*
 * Shows a message that starts empty and can be set by other code; closing asks PopupManager to
 * open the menu popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Dortefen.PageFlow;

public class PurchaserPopupView : MonoBehaviour
{

    [SerializeField]
    private Text messageText;

    void Start()
    {
        SetMessageText(string.Empty);
    }
    
    public void SetMessageText(string value)
    {
        messageText.text = value;
    }
    
    public void OnClose()
    {
        PopupManager.CreatePopup("MenuPopup", true);
    }
}
