/*
 * Prepares the review popup. When the review manager allows an in-app review, a review is
 * requested at once; one group of objects is shown for that case and the other group otherwise.
 * Both buttons end by changing to the next level map with false.
 */
using UnityEngine;

public class ReviewPopupView : MonoBehaviour
{
    [SerializeField]
    private GameObject[] canReviewInAppActiveObjs;
    [SerializeField]
    private GameObject[] canReviewInAppInActiveObjs;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        bool canReviewInApp = SingletonBehaviour<ReviewManager>.Instance.CanReviewInApp;

        if (canReviewInApp)
        {
            SingletonBehaviour<ReviewManager>.Instance.RequestReview();
        }

        foreach (GameObject tmpObj in canReviewInAppActiveObjs)
        {
            tmpObj.SetActive(canReviewInApp);
        }

        foreach (GameObject tmpObj in canReviewInAppInActiveObjs)
        {
            tmpObj.SetActive(!canReviewInApp);
        }
    }

    // 「良いレビューを送る」ボタン
    public void OnCloseReview()
    {
        SingletonBehaviour<ReviewManager>.Instance.RequestReview();
        OnClose();
    }

    // 「X」ボタン
    public void OnClose()
    {
        SingletonBehaviour<GameManager>.Instance.NextLevelMapChange(false);
    }
}
