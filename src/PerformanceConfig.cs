/*
 * Holds draw distances from the main actor and a cap on cars at once, as editable statics.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
    public class PerformanceConfig
    {
        //Distances from the main actor
        public static float AI_HUMAN_SHOWING_DISTANCE = 100.0f;
        public static float CAR_SHOWING_DISTANCE = 150.0f;

        //Amounts
        public static int MAX_CARS_AT_THE_SAME_TIME = 10;
    }
}
