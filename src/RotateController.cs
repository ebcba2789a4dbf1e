/*
 * Rotates the object about z in one of four modes chosen by isSmoothRotate and isRotateRange: a
 * continuous spin, a timed back-and-forth sweep, fixed-angle steps, or fixed-angle steps that
 * reverse at the bounds of rotateRange. The timed modes add frame time to rotateTimer and subtract
 * one period at each event, so the remainder carries over. Clockwise here means that z decreases.
 */
using UnityEngine;

public class RotateController : MonoBehaviour
{
    [SerializeField]
    private float rotateSpeed;
    [SerializeField]
    private bool isSmoothRotate;
    [SerializeField]
    private float rotateAngle;
    [SerializeField]
    private bool isRotateRange; // trueの場合、rotateRangeの内部の値で回転
    [SerializeField]
    private Vector2 rotateRange = Vector2.zero;

    private Transform targetTransform;
    private float rotateTimer;
    /// <summary>
    /// True means z decreases; in step mode FirstCheckDirection may set this from the starting
    /// angle.
    /// </summary>
    private bool isRotateDirectionClockwise;

    void Start()
    {
        Init();
    }

    void Update()
    {
        RotateUpdate();
    }

    private void Init()
    {
        targetTransform = transform;
        rotateTimer = 0;
        isRotateDirectionClockwise = true;
        if (!isSmoothRotate)
        {
            FirstCheckDirection();
        }
    }

    private void RotateUpdate()
    {
        // A zero speed stops every mode and also avoids dividing by zero in the period formulas
        // below.
        if (rotateSpeed == 0)
        {
            return;
        }

        if (isSmoothRotate)
        {
            if (isRotateRange)
            {
                float rotateRangeWidth = rotateRange.y - rotateRange.x;
                // The formula reduces to range width over speed: a range of -30 to 30 at 120
                // degrees per second gives 0.5 seconds per sweep. Reversal is timed, not measured,
                // so each sweep covers the range width from whatever angle the object started at.
                float rotateTime = Mathf.Abs(360f / rotateSpeed / (360f / rotateRangeWidth));     // 回転時間（向きを変更するタイミングを計算するために使用）
                rotateTimer += Time.deltaTime;
                Vector3 changeAngle = Vector3.zero;
                if (isRotateDirectionClockwise)
                {
                    // Only z is set to the frame delta. Rotate applies the whole vector, so x and
                    // y stay zero here.
                    changeAngle.z = -rotateSpeed * Time.deltaTime;
                }
                else
                {
                    changeAngle.z = rotateSpeed * Time.deltaTime;
                }
                targetTransform.Rotate(changeAngle);
                if (rotateTimer >= rotateTime)
                {
                    rotateTimer -= rotateTime;
                    isRotateDirectionClockwise = !isRotateDirectionClockwise;
                }
            }
            else
            {
                Vector3 changeAngle = Vector3.zero;
                changeAngle.z = -rotateSpeed * Time.deltaTime;
                targetTransform.Rotate(changeAngle);
            }
        }
        else
        {
            if (isRotateRange)
            {
                // The period is rotateAngle over rotateSpeed: a 90 degree step at 180 degrees per
                // second jumps every 0.5 seconds.
                float rotateTime = Mathf.Abs(360f / rotateSpeed / (360f / rotateAngle));     // 回転時間（向きを変更するタイミングを計算するために使用）
                rotateTimer += Time.deltaTime;
                if (rotateTimer >= rotateTime)
                {
                    rotateTimer -= rotateTime;
                    Vector3 changeAngle = targetTransform.localEulerAngles;
                    float direction = isRotateDirectionClockwise ? 1 : -1;
                    changeAngle.z += rotateAngle * -1 * direction;
                    // Wraps z by one turn toward -180 to 180 before it is written back.
                    changeAngle.z = ClampAngle(changeAngle.z);
                    targetTransform.localEulerAngles = changeAngle;
                    CheckDirection();
                }
            }
            else
            {
                float rotateTime = Mathf.Abs(360f / rotateSpeed / (360f / rotateAngle));     // 回転時間（向きを変更するタイミングを計算するために使用）
                rotateTimer += Time.deltaTime;
                if (rotateTimer >= rotateTime)
                {
                    rotateTimer -= rotateTime;
                    Vector3 changeAngle = targetTransform.localEulerAngles;
                    changeAngle.z += rotateAngle * -1;
                    targetTransform.localEulerAngles = changeAngle;
                }
            }
        }
    }

    /// <summary>
    /// Shifts the angle by at most one turn: 200 becomes -160 and -200 becomes 160.
    /// </summary>
    private static float ClampAngle(float angle)
    {
        float clampedAngle = angle;
        if (angle > 180.0f) clampedAngle -= 360.0f;
        else if (angle < -180.0f) clampedAngle += 360.0f;
        return clampedAngle;
    }

    private void CheckDirection()
    {
        Vector3 currentAngle = targetTransform.localEulerAngles;
        currentAngle = ConvertWithin180Degree(currentAngle);

        // Angles are rounded to whole degrees, so a step that lands on a bound, such as 29.9999
        // against 30, still counts as reaching it.
        int currentAngleZ = Mathf.RoundToInt(currentAngle.z);
        int rotateRangeMin = Mathf.RoundToInt(rotateRange.x);
        int rotateRangeMax = Mathf.RoundToInt(rotateRange.y);

        if(currentAngleZ <= rotateRangeMin || currentAngleZ >= rotateRangeMax)
        {
            isRotateDirectionClockwise = !isRotateDirectionClockwise;
        }
    }

    /// <summary>
    /// Called only at start in step mode. An object starting at or below the minimum turns toward
    /// increasing z, and one at or above the maximum turns toward decreasing z; in between, the
    /// default clockwise stays.
    /// </summary>
    private void FirstCheckDirection()
    {
        Vector3 currentAngle = targetTransform.localEulerAngles;
        currentAngle = ConvertWithin180Degree(currentAngle);

        if (currentAngle.z < rotateRange.x || Mathf.Approximately(currentAngle.z, rotateRange.x))
        {
            isRotateDirectionClockwise = false;
        }
        else if (currentAngle.z > rotateRange.y || Mathf.Approximately(currentAngle.z, rotateRange.y))
        {
            isRotateDirectionClockwise = true;
        }
    }

    private Vector3 ConvertWithin180Degree(Vector3 vec)
    {
        // Maps Unity's 0 to 360 Euler angles to -180 to 180 on each axis: 350 becomes -10.
        return CommonUtil.SetVector3(
            (vec.x > 180) ? (vec.x - 360) : vec.x, 
            (vec.y > 180) ? (vec.y - 360) : vec.y, 
            (vec.z > 180) ? (vec.z - 360) : vec.z);
    }
}
