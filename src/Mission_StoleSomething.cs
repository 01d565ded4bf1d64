/*
 * Runs a steal-the-vehicle mission as a state machine that advances once per DoWorkingThings call.
 * It shows the vehicle, then waits until the main actor is that vehicle and is more than 600 units
 * from the vehicle's start. Next it waits for the actor to get out and move more than 100 units
 * from where they left it, then hides the vehicle and finishes. LoadGenericSpecifics records the
 * start pose, which Reset restores while hiding the vehicle and rewinding the state. Reset
 * therefore needs LoadGenericSpecifics to have run first, or it moves the vehicle to the origin.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class Mission_StoleSomething : GenericMission
    {
        public DrivableType vehicleToStole;
        /// <summary>
        /// States run strictly in this order, and the switch moves forward by at most one state per
        /// tick.
        /// </summary>
        enum cOwnState { enableVehicle, driveVehicleFar, leaveTheCar, runFromTheCar, finishing }
        cOwnState ownState;
        Vector3 vehicleBasePosition = Vector3.zero;
        Quaternion vehicleBaseRotation = Quaternion.identity;
        Vector3 vehicleLeavePosition = Vector3.zero;

        protected override void LoadGenericSpecifics()
        {
            vehicleBasePosition = vehicleToStole.transform.position;
            vehicleBaseRotation = vehicleToStole.transform.rotation;
        }

        public override void Reset()
        {
            vehicleToStole.gameObject.SetActive(false);
            vehicleToStole.transform.position = vehicleBasePosition;
            vehicleToStole.transform.rotation = vehicleBaseRotation;
            ownState = cOwnState.enableVehicle;
        }

        protected override void DoWorkingThings()
        {
            switch (ownState)
            {
                case cOwnState.enableVehicle:
                    vehicleToStole.gameObject.SetActive(true);
                    ownState = cOwnState.driveVehicleFar;
                    break;
                case cOwnState.driveVehicleFar:
                    // The player counts as driving only when the main actor's GameObject is the
                    // vehicle's own, so any other land vehicle only triggers the warning.
                    if (TotalHandler.Singleton.MainActor.gameObject == vehicleToStole.gameObject)
                    {
                        float distance = Vector3.Distance(TotalHandler.Singleton.MainActor.transform.position, vehicleBasePosition);
                        if ( distance > 600) {
                            ownState = cOwnState.leaveTheCar;
                        } else {
                            // The distance is truncated for display, e.g. 599.8 shows as "599m".
                            GuiHandler.Singleton.ShowTextTypeA(((int)distance) + "m", 1.0f);
                        }
                    } else {
                        if (TotalHandler.Singleton.MainActor.controllableType == SystemEnums.cControllableType.landDrivable)
                        {
                            GuiHandler.Singleton.ShowTextTypeA("THIS IS NOT THE VEHICLE!", 1.0f);
                        } else {
                            GuiHandler.Singleton.ShowTextTypeA("FIND THE VEHICLE!", 1.0f);
                        }
                    }
                        break;
                case cOwnState.leaveTheCar:
                    // Any actor other than the vehicle counts as having left, and the exit point
                    // is captured on the first such tick.
                    if (TotalHandler.Singleton.MainActor.gameObject != vehicleToStole.gameObject)
                    {
                        vehicleLeavePosition = TotalHandler.Singleton.MainActor.transform.position;
                        ownState = cOwnState.runFromTheCar;
                    }
                    else
                    {
                        GuiHandler.Singleton.ShowTextTypeB("LEAVE THE VEHICLE!", 1.0f);
                        GuiHandler.Singleton.ShowTextTypeA("LEAVE THE VEHICLE!", 1.0f);
                    }
                    break;
                case cOwnState.runFromTheCar:
                    {
                        float distance = Vector3.Distance(TotalHandler.Singleton.MainActor.transform.position, vehicleLeavePosition);
                        // This is measured from the exit point, not the start, e.g. leaving at 650
                        // units from the start still needs 100 more from that spot.
                        if (distance > 100)
                        {
                            vehicleToStole.gameObject.SetActive(false);
                            ownState = cOwnState.finishing;
                        }
                        else
                        {
                            GuiHandler.Singleton.ShowTextTypeB("RUN FROM THE VEHICLE!", 1.0f);
                            GuiHandler.Singleton.ShowTextTypeA("RUN FROM VEHICLE!", 1.0f);
                        }
                    }
                    break;
                case cOwnState.finishing:

                    // Finishing takes its own tick after the vehicle has been hidden.
                    Finish();
                    break;
            }
        }        
    }
	
}
