/* TiltControls
This class will read values from the accelerometer in order to detect when the user is tilting the device
so the airplane moves accordingly
 */
using UnityEngine;

public class TiltControls : MonoBehaviour
{
    const float _hardLimit = 60f;

    float _xSpeed;
    float _zySpeed;
    float _xAngle;
    float _zyAngle;

    public float HorizontalTurn => _xAngle;
    public float VerticalTurn => _zyAngle;

    Vector2 _offsetZY = new Vector2(-.5f,.5f);

    private void FixedUpdate()
    {
        Vector3 v3 = Input.acceleration;

        _xAngle = ProcessHorizontalTurn(v3.x);
        // Clamped to ±60 degrees, then divided, giving -1..1. For example, 30 degrees gives 0.5.
        _xAngle = Mathf.Clamp(_xAngle, -_hardLimit, _hardLimit);
        _xAngle /= _hardLimit; // normalize it from -1 to 1

        _zyAngle = ProcessVerticalTurn(v3.z, v3.y);
        _zyAngle = Mathf.Clamp(_zyAngle, -_hardLimit, _hardLimit);
        _zyAngle /= _hardLimit; // normalize it from -1 to 1
    }

    private float ProcessHorizontalTurn(float x)
    {
        x = Mathf.Clamp(x, -1, 1);
        // Clamp first because Acos returns NaN outside -1..1. A reading of x=0 gives 90, so the
        // result is 0 when level.
        x = Mathf.Acos(x) * Mathf.Rad2Deg; //angle from the x axis in degrees, 90 when the device is level
        return 90 - x;
    }

    private float ProcessVerticalTurn(float z, float y)
    {
        float angle = Vector2.Angle(_offsetZY, new Vector2(z, y));
        // Zero when the device vector is perpendicular to the reference. Vector2.Angle is
        // unsigned, so the result ranges from -90 to 90.
        angle -= 90;
        return angle;
    }

    public void Calibrate()
    {
        Vector3 v3 = Input.acceleration;
        // Stores a vector perpendicular to the current (z, y) reading, so the current pose reads
        // as zero.
        _offsetZY = new Vector2(v3.y, -v3.z);
    }
}
