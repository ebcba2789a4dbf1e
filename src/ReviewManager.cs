using Dortefen.Localize;
using Dortefen.Utility;
using UnityEngine;

/// <summary>
/// レビュー誘導を管理するクラス
/// </summary>
public class ReviewManager : SingletonBehaviour<ReviewManager>
{
    /// <summary>
    /// 各OSのID
    /// </summary>
    [Header("-----各OSのID-----")]
    [SerializeField]
    private int _iosID = 0;

    /// <summary>
    /// アプリ内レビュー機能が使用できるか
    /// </summary>
    private bool _canReviewInApp = false;

    /// <summary>
    /// 各OSのID
    /// </summary>
    [SerializeField]
    private string _androidID = string.Empty;

    public bool CanReviewInApp
    {
        get
        {
            // Stays false because no code here sets it.
            return _canReviewInApp;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
    }

    /// <summary>
    /// レビューを要求する
    /// </summary>
    public void RequestReview()
    {
        // Opens the Google Play store page via the market scheme; _androidID is the package name
        // set in the inspector.
        Application.OpenURL("market://details?id=" + _androidID);
    }
}
