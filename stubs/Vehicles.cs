// Stand-ins for the car controller's outside scripts. The vehicle physics they drive is the engine's
// and is not here; the camera follow is a small working replacement.
using UnityEngine;

// The car controller's settings.
public class RCC_Settings
{
    public static RCC_Settings instance = new RCC_Settings();
    public bool useAccelerometerForSteering;
}

// A loader's drive: applyBreak puts the brake on, kept in a public flag.
public class DriveScript : MonoBehaviour
{
    public bool braking;

    public void applyBreak()
    {
        braking = true;
    }
}

// Each frame puts its camera distance behind and height above its target.
public class SmoothFollowCSharp : MonoBehaviour
{
    public Transform target;
    public float distance = 10f;
    public float height = 5f;

    void LateUpdate()
    {
        if (target != null)
            transform.position = target.position + new Vector3(0, height, -distance);
    }
}
