// Stand-in for the car controller package: the controller's settings and gear, and the camera's
// target and view. No driving, physics or camera following.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public static RCCCarControllerV2 Instance;
    public bool automaticGear, steeringWheelControl, useAccelerometerForSteer, mobileController;
    public int currentGear;

    void Awake()
    {
        Instance = this;
    }

    public void GearUp()
    {
        currentGear++;
    }

    public void GearDown()
    {
        currentGear = System.Math.Max(0, currentGear - 1);
    }
}

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
    public float distance, height;
}
