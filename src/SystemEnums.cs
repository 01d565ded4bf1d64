/*
 * MonoBehaviour used only as a container for nested enums. They describe loading stages, item
 * kinds, human control and behaviour, controllable kinds, gender, weapon style and the upper and
 * lower actor part states.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class SystemEnums : MonoBehaviour
    {
        //Defines

        public enum cLoadingState{ 
            /// <summary>
            /// SystemLoader steps through these states, but not strictly in declared order: rateUs
            /// is entered through GoToRateUs, and loading can follow showingLogo directly.
            /// </summary>
            init, 
            showingLogo, 
            showOtherGamesWeHave,
            rateUs,
            putLoadingBGAgain,
            finalLoad,
            loading, 
            tapStoStart,
            update
        }

        public enum cItemType {money, ammunition, health, randomWeapon};

        public enum cHumanType {manual, AI};
        public enum cBehaviourType {neutral, peaceful, scared, killer, slender, megakiller, zombie}
        public enum cControllableType {human, landDrivable, airDrivable, seaDrivable};

        public enum cGender {male, female};

        public enum cWeaponStyle {pistol, rifle, bazooka};

        public enum cActorUpPartState{ notArmed, armed, reloading, shooting };

        public enum cActorDownPartState{ idle, walkingForward, walkingBackward, runningForward, runningForwardFromDanger, strafeLeft, strafeRight };
    }
}
