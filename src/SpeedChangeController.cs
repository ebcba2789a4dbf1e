/*
 * Provides a multiplier for the current speed, set in the Inspector, and returns negative values
 * as zero.
 */
using UnityEngine;

public class SpeedChangeController : MonoBehaviour
{
    [SerializeField]
    private float speedCoefficient = 1.0f;

    // 現在のスピードにかける係数を取得
    public float GetSpeedCoefficientValue()
    {
        return Mathf.Max(0, speedCoefficient);
    }
}
