using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class MainDefines
    {
        //Actors
        public static float MAX_HEALTH = 100.0f;
        public static float AI_ACTORS_OFFSET_FROM_FLOOR = 0.0f;
        public static bool BLOOD_ENABLED = true;

        //Camera and looking
        public static float MOUSE_LOOK_SPEED = 1.0f;
        public static float MOUSE_LOOK_SMOOTH_SPEED = 0.3f;
        public static float CAMERA_ROTATION_SPEED_NORMAL = 9.0f;
        public static float CAMERA_ROTATION_SPEED_ARMED = 20.0f;
        public static float MAIN_SPINE_ROTATION_LIMIT = 45.0f;
        public static float CAR_Y_ROTATION_LIMIT = 40.0f;

        //VR
        //looking down is a rotation below this value for vehicles and above its opposite for humans
        public static float VR_LOOKING_DOWN_DETECTION_LIMIT = -30.0f;
        public static float VR_LOOKING_UP_DETECTION_LIMIT_FOR_CARS = 30.0f;
        public static float VR_LOOKING_UP_DETECTION_LIMIT_FOR_HUMANS = 30.0f;
        public static float VR_MAX_CAR_SPEED = 0.8f;

        //Shop
        public static bool INSTANT_DESCRIPTIONS = false;
    }
}
