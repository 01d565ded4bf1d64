/*
 * Displays the distance run in an infinite scene and keeps the saved distance record up to date.
 * It finds its labels once in Start and hides the extra panels. Then in LateUpdate, after the
 * frame's Update calls, it writes the distance and raises the record when the current run matches
 * or beats it. Nothing is updated unless an InfiniteSceneHandler exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelsaVex.VRSystem
{
    public class SpecialInformationHandler : MonoBehaviour
    {
        public static SpecialInformationHandler Singleton = null;

        Transform DownLayer = null;
        Transform JustForPositionateLayer = null;
        Text DistanceScore = null;
        Text MaxRecordScore = null;
        Text SimpleInformationText = null;
        Text AdvancedInformationText = null;

        void Start()
        {
            Singleton = this;

            SavegamesHandler.LoadIfNotExists();

            RetrieveMainObjects();
            InitialiseMainObjects();
        }

        void RetrieveMainObjects()
        {
            DownLayer = SystemFunctions.GetTransformInChildsByName(transform, "DownLayer");
            JustForPositionateLayer = SystemFunctions.GetTransformInChildsByName(transform, "JustForPositionateLayer");
            DistanceScore = SystemFunctions.GetTransformInChildsByName(transform, "DistanceScore").GetComponent<Text>();
            MaxRecordScore = SystemFunctions.GetTransformInChildsByName(transform, "MaxRecordScore").GetComponent<Text>();
            SimpleInformationText = SystemFunctions.GetTransformInChildsByName(transform, "SimpleInformationText").GetComponent<Text>();
            AdvancedInformationText = SystemFunctions.GetTransformInChildsByName(transform, "AdvancedInformationText").GetComponent<Text>();
        }

        void InitialiseMainObjects()
        {
            DownLayer.localPosition = Vector3.zero;//BEWARE: This is just in this version of the game!!

            // Only the distance label stays visible here; HandleAllScores toggles the record label
            // afterwards.
            JustForPositionateLayer.gameObject.SetActive(false);
            MaxRecordScore.gameObject.SetActive(false);
            SimpleInformationText.gameObject.SetActive(false);
            AdvancedInformationText.gameObject.SetActive(false);
        }

        void HandleAllScores()
        {
            if (InfiniteSceneHandler.Singleton)
            {
                // Distance is truncated to whole metres, so 135.7 shows as "135m".
                DistanceScore.text = ((int)InfiniteSceneHandler.Singleton.GetRunnedDistance()) + "m";

                //Controlamos el record para ir actualizadolo en caso de que sea menor o igual que la actual
                if (SavegamesHandler.Singleton.parameters.distanceRecord <= (int)InfiniteSceneHandler.Singleton.GetRunnedDistance())
                {
                    // For example, with a record of 120 and a run of 135.7, the record becomes
                    // 135.
                    SavegamesHandler.Singleton.parameters.distanceRecord = (int)InfiniteSceneHandler.Singleton.GetRunnedDistance();
                }
                MaxRecordScore.text = "Actual record: " + SavegamesHandler.Singleton.parameters.distanceRecord.ToString();

                // The record label is visible only while the weapon selector flag is raised.
                MaxRecordScore.gameObject.SetActive(SystemDefines.WE_ARE_ON_SELECTING_WEAPON);//This is just in this version of the game!!
            }
        }

        void LateUpdate()
        {
            // Skipped until TotalHandler and its main actor exist.
            if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
            {
                HandleAllScores();
            }
        }
    }
}
