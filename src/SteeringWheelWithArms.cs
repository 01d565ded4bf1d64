/*
 * Rolls a steering wheel to match the front-right suspension's steer angle, found under the parent
 * vehicle at Start.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
public class SteeringWheelWithArms : MonoBehaviour
{
    Suspension suspensionFR;
    Quaternion baseLocalRotation = Quaternion.identity;

    void Start()
    {
        baseLocalRotation = transform.localRotation;
        VehicleParent vehicleParent_ = SystemFunctions.GetParentVehicleParent(transform);
        suspensionFR = SystemFunctions.GetTransformInChildsByName(vehicleParent_.transform, "suspensionFR").GetComponent<Suspension>();

    }

    void Update()
    {
        // Restoring the base rotation first keeps the turn absolute rather than cumulative, e.g.
        // steerAngle 0.5 gives -45 degrees about local z.
        transform.localRotation = baseLocalRotation;
        transform.Rotate(new Vector3(0, 0, -90 * suspensionFR.steerAngle));
    }
}

}
