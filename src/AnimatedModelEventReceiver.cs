/*
 * Defines a Unity component with five public methods that each take one float and have empty
 * bodies, so calling any of them changes no state and returns nothing.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	//----------------------------------------------------------------------------
	//  class <<AnimatedModelEventReceiver>>
	//----------------------------------------------------------------------------
	public class AnimatedModelEventReceiver : MonoBehaviour 
	{
		public void ExecuteEvent (float theValue) 
        { }
		
		public void ExecuteEventNoUpperTransition (float theValue) 
        { }

        public void footStep (float theValue)
        { }

        public void TurnoffCollider (float theValue)
        { }

        public void ItemUsed (float theValue)
        { }
    }
}
