/*
 * Tints the particle system found under the object made by this GameObject's
 * StageObjectInstantiate; the lookup runs on the first color change and is then cached.
 */
using UnityEngine;

public class BlindController : MonoBehaviour {
    private ParticleSystem particle;    // 設定するパーティクル

    /// <summary>
    /// パーティクルの色を変更する関数
    /// </summary>
    /// <param name="setColor"></param>
    public void ChangeParticleColor(Color setColor) {
        if (particle == null) {
            particle = GetComponent<StageObjectInstantiate>().GetInstantiateObj().GetComponentInChildren<ParticleSystem>();
        }
        particle.startColor = setColor;
    }
}
