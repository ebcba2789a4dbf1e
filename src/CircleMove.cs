/*
 * Moves the object around an ellipse in its local x–z plane, centred on its starting position,
 * using width and height as radii.
 */
using UnityEngine;

public class CircleMove : MonoBehaviour {
    Vector3 defaultPos, defaultAngle;
    public float speed = 2.0f;
    public float width = 4.0f;
    public float height = 4.0f;
    public float offsetAngle;


    void Start() {
        defaultPos = transform.localPosition;
    }

    void Update() {
        // offsetAngle is turned into radians before speed multiplies it, so 90 with speed 2 shifts
        // the phase by π.
        float x = Mathf.Cos((Time.time + Mathf.Deg2Rad * offsetAngle) * speed) * width;
        float z = Mathf.Sin((Time.time + Mathf.Deg2Rad * offsetAngle) * speed) * height;
        float y = 0;
        transform.localPosition = new Vector3(defaultPos.x + x, defaultPos.y + y, defaultPos.z + z);
    }
}
