/*
 * Destroys its own GameObject when an animation event calls OnCallAnimationEnd.
 */
using UnityEngine;

public class DestroyEffectController : MonoBehaviour {

    #region Method
    // アニメーション呼び出し時に使用するイベント
    public void OnCallAnimationEnd() {
        Destroy(gameObject);
    }
    #endregion

}
