// Stand-in for the Audience Network native ad view (AudienceNetwork.FacebookAdNativeUIView): a plain component.
using UnityEngine;

namespace AudienceNetwork
{
    /// <summary>
    /// ネイティブ広告の表示部分; callers only show or hide its GameObject.
    /// </summary>
    public class FacebookAdNativeUIView : MonoBehaviour
    {
    }
}
