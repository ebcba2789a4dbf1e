/*
 * Animates local scale on x, on y or on both between per-axis ranges, either bouncing between the
 * bounds or wrapping from one bound to the other. Each frame adds a step to the scale; the clamp
 * for the loop type then folds any overshoot back into the range and, in ping-pong mode, flips the
 * direction. z is never changed.
 */
using UnityEngine;

public class ScaleController : MonoBehaviour
{
    public enum LoopType
    {
        PingPong,
        Loop
    }
    [SerializeField]
    private LoopType loopType;
    [SerializeField]
    private float scalingSpeedX = 1f;
    [SerializeField]
    private Vector2 scalingRangeX = Vector2.zero;
    [SerializeField]
    private float scalingSpeedY = 1f;
    [SerializeField]
    private Vector2 scalingRangeY = Vector2.zero;
    [SerializeField]
    private bool useScalingX;
    [SerializeField]
    private bool useScalingY;

    private Transform targetTransform;
    private bool isScalingDirectionForwardX;
    private bool isScalingDirectionForwardY;

    void Start()
    {
        Init();
    }

    void Update()
    {
        ScalingUpdate();
    }

    private void Init()
    {
        targetTransform = transform;
        // With a positive speed, both axes start moving toward the upper bound.
        isScalingDirectionForwardX = true;
        isScalingDirectionForwardY = true;
    }

    private void ScalingUpdate()
    {
        float scalingX = scalingSpeedX * Time.deltaTime;
        float scalingY = scalingSpeedY * Time.deltaTime;
        
        float directionX = isScalingDirectionForwardX ? 1f : -1f;
        float directionY = isScalingDirectionForwardY ? 1f : -1f;

        Vector3 currentScale = targetTransform.localScale;

        if (useScalingX)
        {
            // Speed counts range widths per second: a range of 1 to 1.5 at speed 2 moves 1.0 per
            // second and crosses the range in 0.5 seconds.
            float scaleX = (scalingRangeX.y - scalingRangeX.x) * scalingX;
            currentScale.x += scaleX * directionX;
        }
        if (useScalingY)
        {
            float scaleY = (scalingRangeY.y - scalingRangeY.x) * scalingY;
            currentScale.y += scaleY * directionY;
        }

        // In loop mode the direction flags never flip, so the sign of the speed alone decides
        // whether the scale grows or shrinks.
        if(loopType == LoopType.Loop)
        {
            currentScale = ClampScaleLoop(currentScale);
        }
        else if (loopType == LoopType.PingPong)
        {
            currentScale = ClampScalePingpong(currentScale);
        }

        targetTransform.localScale = currentScale;
    }

    private Vector3 ClampScalePingpong(Vector3 scale)
    {
        Vector3 resultScale = scale;
        
        // 反映フラグがオンの場合、スケールの検査を行う

        if (useScalingX)
        {
            if (scale.x > scalingRangeX.y)
            {
                // Reflects the overshoot off the bound: with a range of 1 to 1.5, a scale of 1.52
                // becomes 1.48 and the axis then shrinks.
                resultScale.x = scalingRangeX.y - (scale.x - scalingRangeX.y);
                isScalingDirectionForwardX = !isScalingDirectionForwardX;
            }
            if (scale.x < scalingRangeX.x)
            {
                resultScale.x = scalingRangeX.x + (scalingRangeX.x - scale.x);
                isScalingDirectionForwardX = !isScalingDirectionForwardX;
            }
        }
        if (useScalingY)
        {
            if (scale.y > scalingRangeY.y)
            {
                resultScale.y = scalingRangeY.y - (scale.y - scalingRangeY.y);
                isScalingDirectionForwardY = !isScalingDirectionForwardY;
            }
            if (scale.y < scalingRangeY.x)
            {
                resultScale.y = scalingRangeY.x + (scalingRangeY.x - scale.y);
                isScalingDirectionForwardY = !isScalingDirectionForwardY;
            }
        }
        return resultScale;
    }

    private Vector3 ClampScaleLoop(Vector3 scale)
    {
        Vector3 resultScale = scale;

        // 反映フラグがオンの場合、スケールの検査を行う

        if (useScalingX)
        {
            if (scale.x > scalingRangeX.y)
            {
                // Carries the overshoot to the other bound: in a range of 1 to 1.5, 1.52 becomes
                // 1.02 and 0.98 becomes 1.48.
                resultScale.x = scalingRangeX.x + (scale.x - scalingRangeX.y);
            }
            if (scale.x < scalingRangeX.x)
            {
                resultScale.x = scalingRangeX.y - (scalingRangeX.x - scale.x);
            }
        }
        if (useScalingY)
        {
            if (scale.y > scalingRangeY.y)
            {
                resultScale.y = scalingRangeY.x + (scale.y - scalingRangeY.y);
            }
            if (scale.y < scalingRangeY.x)
            {
                resultScale.y = scalingRangeY.y - (scalingRangeY.x - scale.y);
            }
        }
        return resultScale;
    }
}
