/*
 * Shared static values for the VR system: a far-off position used to park objects out of view, two
 * part indices, a large sentinel float, a default input label, a save limit, and the string names
 * of actor animations. SystemLoader moves finished splash images to HIDDEN_POSITION instead of
 * deactivating them. Apart from the two layer constants, these are plain static fields, so any
 * code can reassign them at runtime.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class GeneralDefines
    {

        //Defines
        public static Vector3 HIDDEN_POSITION = 999999.0f * Vector3.one;

        public const int DOWN_PART_LAYER = 0;
        public const int UP_PART_LAYER = 1;

        public static float TOO_HIGH_VALUE = 999999.0f;

        public static string NOTHING_PRESSED = "NOTHING_PRESSED";

        public static int MAX_ITEMS_TO_SAVE = 40;

        //Actor animations
        public static string ANIMATION_ATTACK_1 = "Attack_1";
        public static string ANIMATION_ATTACK_2 = "Attack_2";
        public static string ANIMATION_ATTACK_3 = "Attack_3";
        public static string ANIMATION_RECEIVING_HIT = "ReceiveHit";
        public static string ANIMATION_IDLE_NORMAL = "IdleNormal";
        public static string ANIMATION_WALKING_FORWARD_NORMAL = "WalkForwardNormal";
        public static string ANIMATION_WALKING_BACKWARD_NORMAL = "WalkBackwardNormal";
        public static string ANIMATION_WALKING_LEFT_NORMAL = "WalkStrafeLeft";
        public static string ANIMATION_WALKING_RIGHT_NORMAL = "WalkStrafeRight";
        public static string ANIMATION_RUNNING_FORWARD_NORMAL = "RunForwardNormal";
        public static string ANIMATION_PISTOL_ARMED = "PistolArmed";
        public static string ANIMATION_RIFLE_ARMED = "RifleArmed";
        public static string ANIMATION_BAZOOKA_ARMED = "BazookaArmed";

        public static string ACTOR_ALWAYS_VISIBLE_RENDERER_A = "f01";
        public static string ACTOR_ALWAYS_VISIBLE_RENDERER_B = "f01";
    }
}
