/*
 * Keeps an endless run going around the player: Awake builds pools of track pieces, left and right
 * decoration and rows of lane obstacles along +z, and each frame Update runs the scene, distance,
 * health, speed and heading steps in that order. Pooled pieces are handed to
 * InfiniteRandomizer.UpdatePosition with their pool size and spacing, while the Curved World bend
 * drifts towards random targets at a rate tied to how far the runner advanced. Per-lane freeze
 * counters are shared with MovableObject, which asks ObstaclesCanBeMovedByLane before moving and
 * calls FreezeObstaclesByALane when it hits the human. The farthest distance reached drives both
 * the curve and the back limit.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using System;
using VacuumShaders.CurvedWorld;

namespace MelsaVex.VRSystem
{
    public class InfiniteSceneHandler : MonoBehaviour
    {
        /// <summary>
        /// Every Awake overwrites this, so with more than one handler in a scene the last one to
        /// wake is the one other scripts reach.
        /// </summary>
        public static InfiniteSceneHandler Singleton = null;
        /// <summary>
        /// Number of scene types; ChangeSceneRandomly picks actualSceneType from 1 to this value
        /// inclusive.
        /// </summary>
        public static int ZONE_NUMBER = 4;

        [Header("General Settings")]
        public bool reduceHealthEveryTime = false;
        /// <summary>
        /// Lane count; with floorZ it sets the lane spacing, and Awake makes one obstacle per lane
        /// in every obstacle row.
        /// </summary>
        public int laneNumber = 4;
        /// <summary>
        /// Total width shared by the lanes: the default 20 over 4 lanes gives 5 units between lane
        /// centres.
        /// </summary>
        public float floorZ = 20;
        public float distanceBetweenSegments = 20;
        public float distanceBetweenObstacles = 80;
        public float startingDistanceForObstacles = 60;
        /// <summary>
        /// Each slot holds one track piece plus a left and a right decoration, so the defaults make
        /// 72 objects.
        /// </summary>
        public int normalSegmentsPoolingSize = 24;
        /// <summary>
        /// Number of obstacle rows; each row has laneNumber obstacles, so the defaults make 48.
        /// </summary>
        public int obstaclePoolingSize = 12;
        public float maxSpeed = 12;
        /// <summary>
        /// Seconds left until the next health strike; it starts at zero, so the first strike lands
        /// on the first frame with reduceHealthEveryTime set.
        /// </summary>
        private float counterBetweenEveryHealthReduce = 0;
        public bool fixActorRotation = false;
        public Vector2 curveRangeX = new Vector2(-1, 1);
        public Vector2 curveRangeY = new Vector2(-4, 4);
        public int actualSceneType = 1;
        private float updateCurvedShaderCounter = 0;

        [Header("Link To Prefabs")]
        public InfiniteRandomizer mainTrackPrefab;
        public InfiniteRandomizer mainLateralDecorationPrefab;
        public InfiniteRandomizer mainObstaclePrefab;

        [Header("Link Shaders")]
        public CurvedWorld_Controller curvedController;

        [Header("Runtime Info")]
        private float runnedDistance = 0;
        /// <summary>
        /// Distance gained since UpdateCurve last ran; UpdateGameControl sets it and UpdateCurve
        /// clears it after use.
        /// </summary>
        private float runnedDifference = 0;
        public float healthToReduce = 1f;
        public float timeBetweenEveryHealthReduce = 1f;

        [Header("Fixing System")]
        public Vector2 fixedRotationLeft = new Vector2(200, 300);
        public Vector2 fixedRotationRight = new Vector2(60, 160);

        //Runtime Info
        private float targetCurveCounter = 9;
        /// <summary>
        /// Bend currently sent to the shader; Awake overwrites this start value with the first
        /// random targets.
        /// </summary>
        private Vector2 platformCurveAmount = new Vector2(-0.5f, 0);

        private float targetCurveX = -0.5f;
        private float targetCurveY = -0.5f;

        private float distanceBetweenLanes = 1;

        /// <summary>
        /// Seconds until the next random scene type; starting at zero makes Update pick one on the
        /// first frame as well.
        /// </summary>
        private float timeBetweenSceneTypeChange = 0;

        private Transform BackLimit = null;

        /// <summary>
        /// True only during the first UpdateScene call, which finishes turning the decorations and
        /// resets the obstacle rows.
        /// </summary>
        private bool firstUpdate = true;

        private List<InfiniteRandomizer> mainTrackList = new List<InfiniteRandomizer>();
        private List<InfiniteRandomizer> lateralLeftDecorationList = new List<InfiniteRandomizer>();
        private List<InfiniteRandomizer> lateralRightDecorationList = new List<InfiniteRandomizer>();
        private List<InfiniteRandomizer> obstacleList = new List<InfiniteRandomizer>();
        private List<InfiniteRandomizer> allObjectsList = new List<InfiniteRandomizer>();

        /// <summary>
        /// HIDDEN_POSITION marks that the runner's start point has not been recorded yet.
        /// </summary>
        private Vector3 playerOriginalPosition = GeneralDefines.HIDDEN_POSITION;

        /// <summary>
        /// Seconds of freeze per lane; a lane's obstacles may move only once its value is zero or
        /// below.
        /// </summary>
        private List<float> obstaclesCanBeMovedCounterByLaneList = new List<float>();

        void Awake()
        {
            Singleton = this;

            // Computed first because obstacle placement below depends on it.
            distanceBetweenLanes = floorZ / laneNumber;

            ChangeSceneRandomly();

            GameObject CreatedScenePool = SystemFunctions.GenerateNewRootGameObject("CreatedScenePool");

            for (int i = 0; i < normalSegmentsPoolingSize; i++)
            {
                InfiniteRandomizer created;
                created = Instantiate(mainTrackPrefab);
                created.name = (i + 1).ToString() + " -> " + mainTrackPrefab.name;
                // Pieces start end to end from z = 0: slot i sits at i times
                // distanceBetweenSegments, so slot 3 is at z = 60 with the defaults.
                created.transform.position = new Vector3(0, 0, i * distanceBetweenSegments);
                created.transform.parent = CreatedScenePool.transform;
                mainTrackList.Add(created);
                allObjectsList.Add(created);

                InfiniteRandomizer createdClone;
                createdClone = Instantiate(mainLateralDecorationPrefab);
                createdClone.name = (i + 1).ToString() + " -> " + mainLateralDecorationPrefab.name + "_Left";
                createdClone.transform.position = new Vector3(0, 0, i * distanceBetweenSegments);
                createdClone.transform.parent = CreatedScenePool.transform;
                // Both decoration copies are turned 180 degrees here; the first UpdateScene turns
                // the left ones another 180, so the left side ends at its prefab facing and the
                // right side stays reversed.
                createdClone.transform.Rotate(new Vector3(0, 180, 0));
                lateralLeftDecorationList.Add(createdClone);
                allObjectsList.Add(createdClone);

                InfiniteRandomizer createdClone2;
                createdClone2 = Instantiate(mainLateralDecorationPrefab);
                createdClone2.name = (i + 1).ToString() + " -> " + mainLateralDecorationPrefab.name + "_Right";
                createdClone2.transform.position = new Vector3(0, 0, i * distanceBetweenSegments);
                createdClone2.transform.parent = CreatedScenePool.transform;
                createdClone2.transform.Rotate(new Vector3(0, 180, 0));
                lateralRightDecorationList.Add(createdClone2);
                allObjectsList.Add(createdClone2);
            }

            for (int i = 0; i < obstaclePoolingSize; i++)
            {
                FirstObstacleOfTheLane firstObstacle = null;
                // One obstacle per lane in row i; rows start at startingDistanceForObstacles and
                // are spaced by distanceBetweenObstacles, so the defaults put them at z = 60, 140,
                // 220 and so on.
                for (int j = 0; j < laneNumber; j++)
                {
                    InfiniteRandomizer createdObstacle;
                    createdObstacle = Instantiate(mainObstaclePrefab);
                    createdObstacle.name = (i + 1).ToString() + " -> " + mainObstaclePrefab.name + "_Lane_" + (j + 1).ToString();
                    // Lane x positions are centred for four lanes: with a spacing of 5 they are
                    // -7.5, -2.5, 2.5 and 7.5.
                    createdObstacle.transform.position = new Vector3(-1.5f * distanceBetweenLanes + distanceBetweenLanes * j, 0, startingDistanceForObstacles + i * distanceBetweenObstacles);
                    createdObstacle.transform.parent = CreatedScenePool.transform;
                    createdObstacle.GetComponent<InfiniteRandomizer>().LaneIndexForInfiniteRandomizer = j;
                    obstacleList.Add(createdObstacle);
                    allObjectsList.Add(createdObstacle);

                    // The lane-0 obstacle of each row gets a FirstObstacleOfTheLane, and every
                    // obstacle of that row, itself included, is registered with it, so the
                    // component groups one row across all lanes.
                    if (j == 0)
                    {
                        createdObstacle.gameObject.AddComponent<FirstObstacleOfTheLane>();
                        firstObstacle = createdObstacle.GetComponent<FirstObstacleOfTheLane>();
                    }

                    firstObstacle.AddObstacleToTheLane(createdObstacle.gameObject);
                }
            }

            // One freeze counter per lane, starting at zero so every lane may move at once.
            for (int i = 0; i < laneNumber; i++)
            {
                obstaclesCanBeMovedCounterByLaneList.Add(0);
            }

            for (int i = 0; i < allObjectsList.Count; i++)
            {
                SystemFunctions.DisableCastShadowsForAllInside(allObjectsList[i].transform);
            }

            // Needs a child named BackLimit; its renderer is hidden but the object stays, and
            // UpdateGameControl keeps moving it behind the runner.
            BackLimit = SystemFunctions.GetTransformInChildsByName(this.transform, "BackLimit");
            if (BackLimit.GetComponent<Renderer>())
            {
                BackLimit.GetComponent<Renderer>().enabled = false;
            }

            targetCurveX = (curveRangeX.x * 1000 + UnityEngine.Random.Range(0, 2 * curveRangeX.y * 1000)) / 1000;
            // With the default curveRangeY of (-4, 4) this is (-4000 plus a value from 0 to 8000)
            // / 1000, a Y target from -4 to 4.
            targetCurveY = (curveRangeY.x * 1000 + UnityEngine.Random.Range(0, 2 * curveRangeY.y * 1000)) / 1000;

            platformCurveAmount.x = targetCurveX;
            platformCurveAmount.y = targetCurveY;
        }

        public float GetRunnedDistance()
        {
            return runnedDistance;
        }

        public float GetDistanceBetweenLanes()
        {
            return distanceBetweenLanes;
        }

        /// <summary>
        /// Moves the bend towards its targets by an amount tied to the distance gained since the
        /// last call, so the world stops reshaping while the runner stands still. It runs inside
        /// UpdateScene, before UpdateGameControl in the same frame, so it uses the gain measured on
        /// the previous frame.
        /// </summary>
        void UpdateCurve()
        {
            if (targetCurveCounter <= 0)
            {
                // Range with int arguments excludes the top, so the counter restarts at 4 to 8.
                targetCurveCounter = UnityEngine.Random.Range(4, 9);
                targetCurveX = (curveRangeX.x * 1000 + UnityEngine.Random.Range(0, 2 * curveRangeX.y * 1000)) / 1000;
                targetCurveY = (curveRangeY.x * 1000 + UnityEngine.Random.Range(0, 2 * curveRangeY.y * 1000)) / 1000;
            }

            targetCurveCounter -= Time.deltaTime * runnedDifference;

            // The lerp step is 0.001 per unit gained: a frame that gains 0.5 units moves the bend
            // 0.05 percent of the way to its target.
            float velocity = 0.001f * runnedDifference;
            platformCurveAmount.x = Mathf.Lerp(platformCurveAmount.x, targetCurveX, velocity);
            platformCurveAmount.y = Mathf.Lerp(platformCurveAmount.y, targetCurveY, velocity);

            // Clearing the gain keeps a frame without new progress from using it again.
            runnedDifference = 0;

            // The bend values and the runner as pivot reach the Curved World controller only while
            // a main actor exists.
            if (updateCurvedShaderCounter <= 0 && TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
            {
                // Get property by code
                curvedController._V_CW_Bend_X = platformCurveAmount.x;
                curvedController._V_CW_Bend_Y = platformCurveAmount.y;
                curvedController.pivotPoint = TotalHandler.Singleton.MainActor.transform;
            }
            updateCurvedShaderCounter -= Time.deltaTime;
        }

        /// <summary>
        /// Overwrites the lane's counter rather than adding to it, so the latest freeze decides how
        /// long the lane waits; Update counts it down. An index outside 0 to laneNumber - 1 throws
        /// from the list indexer.
        /// </summary>
        public void FreezeObstaclesByALane(int i, float time)
        {
            obstaclesCanBeMovedCounterByLaneList[i] = time;
        }

        /// <summary>
        /// True when the lane's counter has run down to zero or below. No lanes, or an index
        /// outside the list such as a MovableObject's default -1, gives false, and the bad index is
        /// logged with the caller's zone text.
        /// </summary>
        public bool ObstaclesCanBeMovedByLane(int i, string zone)
        {
            if (laneNumber <= 0)
            {
                return false;
            }
            else
            {
                try
                {
                    return obstaclesCanBeMovedCounterByLaneList[i] <= 0;
                }
                catch
                {
                    Debug.Log("ObstaclesCanBeMovedByLane: " + i + " in " + zone);
                }
            }

            return false;
        }

        /// <summary>
        /// Hands each pooled object its pool size and spacing for UpdatePosition. When
        /// obstacleLaneReposition is set, which UpdateScene does only on the first call, each row's
        /// FirstObstacleOfTheLane runs SecureOneWayToGo and every MovableObject under each object
        /// gets a new random speed and returns to its local origin.
        /// </summary>
        void UpdateObjectsPosition(List<InfiniteRandomizer> list, float distanceBetweenObjects, int poolingSize, bool obstacleLaneReposition, bool showDebug)
        {
            if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].UpdatePosition(poolingSize, distanceBetweenObjects, showDebug);
                }

                if (obstacleLaneReposition)
                {
                    if (showDebug)
                    {
                        Debug.Log("obstacleLaneReposition C");
                    }

                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].GetComponent<FirstObstacleOfTheLane>())
                        {
                            list[i].GetComponent<FirstObstacleOfTheLane>().SecureOneWayToGo();
                        }

                        List<MovableObject> myObsts = new List<MovableObject>(list[i].GetComponentsInChildren<MovableObject>());
                        for (int q = 0; q < myObsts.Count; q++)
                        {
                            myObsts[q].ResetMovable();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the pools and the bend in step with the runner. firstUpdate is cleared after the
        /// first call whether or not an actor exists, so the first-frame obstacle reset only
        /// happens if the actor already exists then.
        /// </summary>
        void UpdateScene()
        {
            if (firstUpdate)
            {
                for (int i = 0; i < lateralLeftDecorationList.Count; i++)
                {
                    lateralLeftDecorationList[i].transform.Rotate(new Vector3(0, 180, 0));
                }
            }

            if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
            {
                UpdateObjectsPosition(mainTrackList, distanceBetweenSegments, normalSegmentsPoolingSize, firstUpdate, false);
                UpdateObjectsPosition(lateralLeftDecorationList, distanceBetweenSegments, normalSegmentsPoolingSize, firstUpdate, false);
                UpdateObjectsPosition(lateralRightDecorationList, distanceBetweenSegments, normalSegmentsPoolingSize, firstUpdate, false);
                UpdateObjectsPosition(obstacleList, distanceBetweenObstacles, obstaclePoolingSize, firstUpdate, false);

                UpdateCurve();
            }

            firstUpdate = false;
        }

        /// <summary>
        /// Records the runner's start on the first frame with an actor, then tracks the farthest
        /// straight-line distance from it. The distance only grows: with 10 reached and the runner
        /// now 10.3 away, runnedDifference becomes 0.3; stepping back to 9 changes nothing.
        /// </summary>
        void UpdateGameControl()
        {
            if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
            {
                if (playerOriginalPosition == GeneralDefines.HIDDEN_POSITION)
                {
                    playerOriginalPosition = TotalHandler.Singleton.MainActor.transform.position;
                }
                else
                {
                    float tempRunnedDistance = Mathf.Abs(Vector3.Distance(playerOriginalPosition, TotalHandler.Singleton.MainActor.transform.position));

                    if (runnedDistance < tempRunnedDistance)
                    {
                        runnedDifference = tempRunnedDistance - runnedDistance;
                        runnedDistance = tempRunnedDistance;
                    }
                }

                // The back limit stays 6 units behind the farthest distance along z, so it is at z
                // = 94 after 100 units run, and it is shown once an actor exists.
                Vector3 myShowPosition = BackLimit.transform.position;
                myShowPosition.z = runnedDistance - 6;
                BackLimit.transform.position = myShowPosition;

                BackLimit.gameObject.SetActive(true);
            }
        }

        void ChangeSceneRandomly()
        {
            // Int Range excludes the top, so the result is 1 to ZONE_NUMBER; the check below
            // clamps it to ZONE_NUMBER.
            actualSceneType = UnityEngine.Random.Range(1, ZONE_NUMBER + 1);

            if (actualSceneType > ZONE_NUMBER)
            {
                actualSceneType = ZONE_NUMBER;
            }
        }

        /// <summary>
        /// When enabled, strikes the human for healthToReduce once every
        /// timeBetweenEveryHealthReduce seconds; the counter only runs down while enabled.
        /// </summary>
        void UpdateHealthReduce()
        {
            if (reduceHealthEveryTime)
            {
                if (counterBetweenEveryHealthReduce <= 0)
                {
                    counterBetweenEveryHealthReduce = timeBetweenEveryHealthReduce;

                    if (HumanType.Singleton)
                    {
                        HumanType.Singleton.Strike(HumanType.Singleton.transform.position, 25, healthToReduce, false, false, false, false, false, false, false, "UpdateHealthReduce");
                    }
                }
                counterBetweenEveryHealthReduce -= Time.deltaTime;
            }
        }

        /// <summary>
        /// While alwaysRunning is set or RunButton is held, the speed multiplier grows by 0.1 per
        /// second up to maxSpeed, so going from 1 to the default 12 takes 110 seconds; letting go
        /// snaps it back to 1. Animation speed follows the multiplier but stops at 1.5.
        /// </summary>
        void UpdateSpeedIncrease()
        {
            if (HumanType.Singleton)
            {
                bool canIncreaseSpeed = false;

                if (canIncreaseSpeed || HumanType.Singleton.alwaysRunning || CrossPlatformInputManager.GetButton("RunButton"))
                {
                    HumanType.Singleton.GeneralSpeedMultiplier += 0.1f * Time.deltaTime;

                    if (HumanType.Singleton.GeneralSpeedMultiplier >= maxSpeed)
                    {
                        HumanType.Singleton.GeneralSpeedMultiplier = maxSpeed;
                    }

                    HumanType.Singleton.AnimationSpeed = HumanType.Singleton.GeneralSpeedMultiplier;

                    if (HumanType.Singleton.AnimationSpeed > 1.5f)
                    {
                        HumanType.Singleton.AnimationSpeed = 1.5f;
                    }
                }
                else
                {
                    HumanType.Singleton.GeneralSpeedMultiplier = 1;
                }

                // Any height above zero is pulled down to zero, so the runner cannot rise above
                // ground level; positions below zero are left alone.
                Vector3 tempChangeLocation = HumanType.Singleton.transform.position;
                if (tempChangeLocation.y >= 0)
                {
                    tempChangeLocation.y = 0;
                }

                HumanType.Singleton.transform.position = tempChangeLocation;
            }
        }

        /// <summary>
        /// When fixActorRotation is on, pushes the runner's yaw out of the two bands, read as
        /// Unity's 0 to 360 euler yaw: with the defaults 250 becomes 300 and 100 becomes 60, while
        /// yaws outside both, such as 20 or 180, are kept.
        /// </summary>
        void UpdateRotationFixing()
        {
            if (fixActorRotation && TotalHandler.Singleton && TotalHandler.Singleton.MainActor)
            {
                Vector3 myRotationRaw = TotalHandler.Singleton.MainActor.transform.rotation.eulerAngles;
                float myRotation = myRotationRaw.y;

                if (myRotation < fixedRotationLeft.y && myRotation > fixedRotationLeft.x)
                {
                    if (myRotation < fixedRotationLeft.y)
                    {
                        myRotation = fixedRotationLeft.y;
                    }
                }

                if (myRotation > fixedRotationRight.x && myRotation < fixedRotationRight.y)
                {
                    if (myRotation > fixedRotationRight.x)
                    {
                        myRotation = fixedRotationRight.x;
                    }
                }

                myRotationRaw.y = myRotation;

                // The rotation is rebuilt from identity with the same euler angles, with only the
                // yaw changed.
                TotalHandler.Singleton.MainActor.transform.rotation = Quaternion.identity;
                TotalHandler.Singleton.MainActor.transform.Rotate(myRotationRaw);
            }
        }

        /// <summary>
        /// Scene and pools come first, then distance, health, speed and heading; this order is why
        /// UpdateCurve reads the distance gain from the previous frame.
        /// </summary>
        void Update()
        {
            UpdateScene();
            UpdateGameControl();
            UpdateHealthReduce();
            UpdateSpeedIncrease();
            UpdateRotationFixing();

            if (timeBetweenSceneTypeChange <= 0)
            {
                // A new scene type comes every 4 to 12 seconds, since int Range excludes 13.
                timeBetweenSceneTypeChange = UnityEngine.Random.Range(4, 13);
                ChangeSceneRandomly();
            }

            // Lane counters keep falling below zero, but FreezeObstaclesByALane overwrites them,
            // so each new freeze starts from its full time.
            for (int i = 0; i < obstaclesCanBeMovedCounterByLaneList.Count; i++)
            {
                obstaclesCanBeMovedCounterByLaneList[i] -= Time.deltaTime;
            }

            timeBetweenSceneTypeChange -= Time.deltaTime;
        }
    }
}
