/*
 * Pools pedestrians, policemen, money pickups and blood effects, and shows pooled actors at spawn
 * points near the main actor. Start must run before the pools are used: it collects and hides
 * every active ActorTypeGeneratorPoint, makes one hidden actor per prefab, and builds fixed rings
 * of four item getters and nine blood objects. Each frame, Update links a free actor to every
 * spawn point within showing distance and releases actors whose point is farther away. The two-way
 * link between point and actor is what marks an actor as taken. NewKill raises a wanted counter
 * that Update decays by one per second and turns into a police star level, which sets policeman
 * behaviour and the siren.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaVex.VRSystem
{
    public class ActorHandler : MonoBehaviour
    {
        /// <summary>
        /// Assigned in both Awake and Start, so the last instance to run either method is the one
        /// other code reaches.
        /// </summary>
        public static ActorHandler Singleton = null;

        public ItemGetter ItemGetterPrefab;
        public SimulatedBlood simulatedBloodPrefab;
        /// <summary>
        /// When set, FreeNewBlood instantiates a fresh copy of this prefab on each call instead of
        /// reusing the simulated blood ring.
        /// </summary>
        public GameObject newBloodPrefab;

        /// <summary>
        /// Each non-null entry yields exactly one pooled actor in Start; null entries are skipped
        /// with a warning, so the pool can be smaller than this list.
        /// </summary>
        public List<HumanType> HumanTypePrefabList = new List<HumanType>();
        public List<HumanType> PolicemanPrefabList = new List<HumanType>();

        /// <summary>
        /// An actor in this pool counts as free while its LinkedActorTypeGeneratorPoint is unset.
        /// </summary>
        private List<HumanType> HumanTypeList = new List<HumanType>();
        private List<ActorTypeGeneratorPoint> humanTypeSpawnerList = new List<ActorTypeGeneratorPoint>();
        private List<HumanType> PolicemanList = new List<HumanType>();
        private List<ActorTypeGeneratorPoint> policemenSpawnerList = new List<ActorTypeGeneratorPoint>();
        private List<ItemGetter> ItemGetterList = new List<ItemGetter>();
        private List<SimulatedBlood> simulatedBloodList = new List<SimulatedBlood>();

        /// <summary>
        /// Next ring slot to reuse, wrapping back to 0 after the last one.
        /// </summary>
        private int actualItemGetterIndex = 0;
        private int actualSimulatedBloodIndex = 0;

        /// <summary>
        /// Set by NewKill to the position of the most recent victim.
        /// </summary>
        private Vector3 lastKilledPosition = GeneralDefines.HIDDEN_POSITION;
        /// <summary>
        /// Wanted counter: kills add to it, and Update subtracts elapsed seconds and clamps it to
        /// 0–600.
        /// </summary>
        private float policeEnabledCounter = 0;
        /// <summary>
        /// Derived from the counter in Update and kept unchanged between 30 and 130. Example: at
        /// 140 it becomes 1; as the counter decays to 100 it stays 1; it drops to 0 only below 30.
        /// </summary>
        private int policeStarLevel = 0;
        /// <summary>
        /// Makes the first Update that handles police apply markers and behaviour to every
        /// policeman, even though the star level is still 0.
        /// </summary>
        private bool firstStartHandling = true;

        void Awake()
        {
            // Sets the singleton before Start methods run, so other components can reach it during
            // their own Start.
            Singleton = this;
            
            if (HumanTypePrefabList.Count <= 0) { Debug.Log("Warning: there are no actor prefabs defined"); }
        }

        void Start()
        {
            Singleton = this;
            // Unity's FindObjectsOfType returns only active objects, so spawn points must be
            // active at load; they are deactivated here, and Update still reads their transforms.
            ActorTypeGeneratorPoint[] array = FindObjectsOfType<ActorTypeGeneratorPoint>();
            foreach (ActorTypeGeneratorPoint actorTypeGeneratorPoint in array)
            {
                actorTypeGeneratorPoint.gameObject.SetActive(false);
                
                // The point's policeman flag decides which spawner list it joins.
                if (actorTypeGeneratorPoint.policeman == true)
                {
                    policemenSpawnerList.Add(actorTypeGeneratorPoint);
                }
                else
                {
                    humanTypeSpawnerList.Add(actorTypeGeneratorPoint);
                }
            }
            
            GameObject humansAux = SystemFunctions.GenerateNewRootGameObject("Humans");
            for (int i = 0; i < HumanTypePrefabList.Count; i++)
            {
                if (HumanTypePrefabList[i])
                {
                    GameObject newHuman = Instantiate(HumanTypePrefabList[i].gameObject);
                    newHuman.transform.parent = humansAux.transform;
                    newHuman.name = "Human_" + (i + 1);
                    
                    HumanType newHumanType = newHuman.GetComponent<HumanType>();
                    // Each pooled actor is loaded at the hidden position and deactivated, and it
                    // waits there until Update links it to a point and calls Restore.
                    newHumanType.SecondaryLoad(GeneralDefines.HIDDEN_POSITION);
                    newHumanType.gameObject.SetActive(false);
                    // Replaces the "Human_n" name set above with the prefab's name.
                    newHumanType.gameObject.name = HumanTypePrefabList[i].gameObject.name;
                    
                    HumanTypeList.Add(newHumanType.GetComponent<HumanType>());
                }
                else
                {
                    Debug.Log("Warning: this human prefab is null");
                }
            }
            
            GameObject policemenAux = SystemFunctions.GenerateNewRootGameObject("Policemen");
            for (int i = 0; i < PolicemanPrefabList.Count; i++)
            {
                if (PolicemanPrefabList[i])
                {
                    GameObject newPoliceman = Instantiate(PolicemanPrefabList[i].gameObject);
                    newPoliceman.transform.parent = policemenAux.transform;
                    newPoliceman.name = "Policeman_" + (i + 1);
                    
                    HumanType newHumanType = newPoliceman.GetComponent<HumanType>();
                    newHumanType.SecondaryLoad(GeneralDefines.HIDDEN_POSITION);
                    newHumanType.gameObject.SetActive(false);
                    newHumanType.gameObject.name = PolicemanPrefabList[i].gameObject.name;
                    
                    PolicemanList.Add(newHumanType.GetComponent<HumanType>());
                }
                else
                {
                    Debug.Log("Warning: this policeman prefab is null");
                }
            }
            
            GameObject moneyAux = SystemFunctions.GenerateNewRootGameObject("Money");
            // The ring has four slots, so a fifth FreeNewItemGetter call moves the first pickup
            // away from where it was.
            for (int i = 0; i < 4; i++)
            {
                GameObject newItemGetter = Instantiate(ItemGetterPrefab.gameObject);
                newItemGetter.transform.parent = moneyAux.transform;
                newItemGetter.gameObject.SetActive(false);
                ItemGetterList.Add(newItemGetter.GetComponent<ItemGetter>());
            }
            
            // The blood ring is built only when blood is enabled; FreeNewBlood checks the same
            // flag before indexing it.
            if (MainDefines.BLOOD_ENABLED == true)
            {
                GameObject bloodAux = SystemFunctions.GenerateNewRootGameObject("Blood");
                for (int i = 0; i < 9; i++)
                {
                    GameObject newSimulatedBlood = Instantiate(simulatedBloodPrefab.gameObject);
                    newSimulatedBlood.transform.parent = bloodAux.transform;
                    newSimulatedBlood.gameObject.SetActive(false);
                    simulatedBloodList.Add(newSimulatedBlood.GetComponent<SimulatedBlood>());
                }
            }
        }
        
        public int PoliceStarLevel
        {
            get { return policeStarLevel; }
        }

        /// <summary>
        /// Moves the next ring slot to the position, activates it and advances the index. Example:
        /// from index 3, the index becomes 4, which is greater than 3, so it wraps to 0. Needs
        /// Start to have filled the list.
        /// </summary>
        public void FreeNewItemGetter(Vector3 position)
        {
            ItemGetterList[actualItemGetterIndex].transform.position = position;
            ItemGetterList[actualItemGetterIndex].gameObject.SetActive(true);
            actualItemGetterIndex++;
            if (actualItemGetterIndex > ItemGetterList.Count - 1) { actualItemGetterIndex = 0; }
        }
        
        public void FreeNewBlood(Vector3 position)
        {
            if (MainDefines.BLOOD_ENABLED == true)
            {
                // With no prefab set, blood comes from the nine-slot ring, which wraps the same
                // way as the item getters.
                if (newBloodPrefab)
                {
                    GameObject newBlood = Instantiate(newBloodPrefab);
                    newBlood.transform.localPosition = Vector3.zero;
                    newBlood.transform.position = position;
                }
                else
                {
                    SimulatedBlood simulatedBlood = simulatedBloodList[actualSimulatedBloodIndex];
                    simulatedBlood.transform.position = position;
                    simulatedBlood.Show();
                    actualSimulatedBloodIndex++;
                    if (actualSimulatedBloodIndex > simulatedBloodList.Count - 1) { actualSimulatedBloodIndex = 0; }
                }
            }
        }

        /// <summary>
        /// Random.Range(0, 100) returns 0–99, so each scan direction has an even chance. The scan
        /// returns the first actor with no linked point. Example: with free actors at 0 and 5 only,
        /// it returns 5 or 0 with equal odds. Returns null when every actor is linked.
        /// </summary>
        private HumanType GetFreeHumanType()
        {
            if (Random.Range(0, 100) < 50)
            {
                for (int i = (HumanTypeList.Count - 1); i >= 0; i--)
                {
                    if (!HumanTypeList[i].LinkedActorTypeGeneratorPoint)
                    { return HumanTypeList[i]; }
                }
            }
            else
            {
                for (int i = 0; i < HumanTypeList.Count; i++)
                {
                    if (!HumanTypeList[i].LinkedActorTypeGeneratorPoint)
                    { return HumanTypeList[i]; }
                }
            }

            return null;
        }

        /// <summary>
        /// Same selection as GetFreeHumanType, applied to the policeman pool.
        /// </summary>
        private HumanType GetFreePoliceman()
        {
            if (PolicemanList.Count > 0)
            {
                if (Random.Range(0, 100) < 50)
                {
                    for (int i = (PolicemanList.Count - 1); i >= 0; i--)
                    {
                        if (!PolicemanList[i].LinkedActorTypeGeneratorPoint)
                        { return PolicemanList[i]; }
                    }
                }
                else
                {
                    for (int i = 0; i < PolicemanList.Count; i++)
                    {
                        if (!PolicemanList[i].LinkedActorTypeGeneratorPoint)
                        { return PolicemanList[i]; }
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// A policeman kill adds 200 and any other kill adds 10. Example: 14 civilian kills give
        /// 140, above 130, so one star; two policemen give 400, not above 400, so two stars.
        /// </summary>
        public void NewKill(HumanType humanType)
        {
            this.lastKilledPosition = humanType.transform.position;
            
            if (humanType.policeman == true)
            {
                this.policeEnabledCounter += 200;
            }
            else
            {
                this.policeEnabledCounter += 10;
            }
        }
        
        /// <summary>
        /// True when at least one policeman was pooled in Start, whether or not any is currently
        /// shown.
        /// </summary>
        public bool GetThereIsPolice()
        {
            return (PolicemanList.Count > 0);
        }
        
        /// <summary>
        /// Does nothing until both TotalHandler and its main actor exist, so the counter does not
        /// decay before then.
        /// </summary>
        void Update()
        {
            if (TotalHandler.Singleton)
            {
                if (TotalHandler.Singleton.MainActor)
                {
                    for (int i = 0; i < humanTypeSpawnerList.Count; i++)
                    {
                        Vector3 auxPos = humanTypeSpawnerList[i].transform.position;
                        // The point's height is replaced with the actor's, so only horizontal
                        // distance is measured.
                        auxPos.y = TotalHandler.Singleton.MainActor.transform.position.y;
                        float distance = Vector3.Distance(TotalHandler.Singleton.MainActor.transform.position, auxPos);
                        // Out of range: the linked actor is hidden and both links are cleared,
                        // which returns it to the free pool.
                        if (distance > PerformanceConfig.AI_HUMAN_SHOWING_DISTANCE)
                        {
                            if (humanTypeSpawnerList[i].LinkedActorType)
                            {
                                humanTypeSpawnerList[i].LinkedActorType.gameObject.SetActive(false);
                                humanTypeSpawnerList[i].LinkedActorType.LinkedActorTypeGeneratorPoint = null;
                                humanTypeSpawnerList[i].LinkedActorType = null;
                            }
                        }
                        else
                        {
                            // In range with no actor: takes a free one. If the pool is exhausted
                            // the point stays empty, and the request is retried next frame.
                            if (!humanTypeSpawnerList[i].LinkedActorType)
                            {
                                humanTypeSpawnerList[i].LinkedActorType = GetFreeHumanType();
                                if (humanTypeSpawnerList[i].LinkedActorType)
                                {
                                    humanTypeSpawnerList[i].LinkedActorType.LinkedActorTypeGeneratorPoint = humanTypeSpawnerList[i];
                                    humanTypeSpawnerList[i].LinkedActorType.gameObject.SetActive(true);
                                    // Restore runs after activation and places the actor at the
                                    // point.
                                    humanTypeSpawnerList[i].LinkedActorType.Restore(humanTypeSpawnerList[i].transform.position);
                                }
                            }
                        }
                    }
                    
                    // Without pooled policemen the star level is never recomputed and stays 0.
                    if (PolicemanList.Count > 0)
                    {
                        for (int i = 0; i < policemenSpawnerList.Count; i++)
                        {
                            Vector3 auxPos = policemenSpawnerList[i].transform.position;
                            auxPos.y = TotalHandler.Singleton.MainActor.transform.position.y;
                            float distance = Vector3.Distance(TotalHandler.Singleton.MainActor.transform.position, auxPos);
                            if (distance > PerformanceConfig.AI_HUMAN_SHOWING_DISTANCE)
                            {
                                if (policemenSpawnerList[i].LinkedActorType)
                                {
                                    policemenSpawnerList[i].LinkedActorType.gameObject.SetActive(false);
                                    policemenSpawnerList[i].LinkedActorType.LinkedActorTypeGeneratorPoint = null;
                                    policemenSpawnerList[i].LinkedActorType = null;
                                }
                            }
                            else
                            {
                                if (!policemenSpawnerList[i].LinkedActorType)
                                {
                                    policemenSpawnerList[i].LinkedActorType = GetFreePoliceman();
                                    if (policemenSpawnerList[i].LinkedActorType)
                                    {
                                        policemenSpawnerList[i].LinkedActorType.LinkedActorTypeGeneratorPoint = policemenSpawnerList[i];
                                        policemenSpawnerList[i].LinkedActorType.gameObject.SetActive(true);
                                        policemenSpawnerList[i].LinkedActorType.Restore(policemenSpawnerList[i].transform.position);
                                    }
                                }
                            }
                        }

                        int oldPoliceStarLevel = policeStarLevel;

                        // Thresholds are checked from the highest down. A counter between 30 and
                        // 130 matches no branch and keeps the previous level.
                        if (policeEnabledCounter > 400) { policeStarLevel = 3; }
                        else if (policeEnabledCounter > 250) { policeStarLevel = 2; }
                        else if (policeEnabledCounter > 130) { policeStarLevel = 1; }
                        else if (policeEnabledCounter < 30) { policeStarLevel = 0; }

                        // Behaviour is reapplied only when the level changes or on the first pass,
                        // not every frame.
                        if ((oldPoliceStarLevel != policeStarLevel) || (firstStartHandling == true))
                        {
                            firstStartHandling = false;
                            
                            for (int i = 0; i < PolicemanList.Count; i++)
                            {
                                switch (PoliceStarLevel)
                                {
                                    case 0:
                                        // Each policeman prefab needs a MapMarker component here.
                                        // Levels 1 to 3 all show the marker and set killer
                                        // behaviour.
                                        PolicemanList[i].GetComponent<MapMarker>().isActive = false;
                                        PolicemanList[i].SetPeacefulBehaviour();
                                        break;
                                    case 1:
                                        PolicemanList[i].GetComponent<MapMarker>().isActive = true;
                                        PolicemanList[i].SetKillerBehaviour();
                                        break;
                                    case 2:
                                        PolicemanList[i].GetComponent<MapMarker>().isActive = true;
                                        PolicemanList[i].SetKillerBehaviour();
                                        break;
                                    case 3:
                                        PolicemanList[i].GetComponent<MapMarker>().isActive = true;
                                        PolicemanList[i].SetKillerBehaviour();
                                        break;
                                }
                            }
                        }
                    }

                    if (SoundHandler.Singleton)
                    {
                        // The siren state is pushed every frame and is on whenever the star level
                        // is above 0.
                        SoundHandler.Singleton.SetPoliceSirenState(PoliceStarLevel > 0);
                    }

                    // Decay and clamping happen after the star level is computed, so a counter
                    // pushed above 600 by NewKill is first rated and then clamped.
                    policeEnabledCounter -= Time.deltaTime;
                    if (policeEnabledCounter < 0) { policeEnabledCounter = 0; }
                    if (policeEnabledCounter > 600) { policeEnabledCounter = 600; }
                }
            }
        }
    }
}
