/*
 * Defines a mission with no opening or closing text or sound and no payment, which finishes on its
 * first working tick.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class Mission_Story : GenericMission
    {

        protected override void LoadGenericSpecifics()
        {
            startingTextOn = false;
            startingSoundOn = false;
            endingTextOn = false;
            endingSoundOn = false;
            missionPayment = 0;
        }

        protected override void DoWorkingThings()
        {
            Finish();
        }      
    }  
}
