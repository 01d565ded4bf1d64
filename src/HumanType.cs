/*
 * Drives one human character in a Unity scene, either player-controlled ("manual") or steered by a
 * NavMeshAgent ("AI"). Start registers a manual actor as the static Singleton, then MainLoad
 * caches child objects and components and places a manual actor on a starting point. SecondaryLoad
 * then adds hand strikers and a weapon container, and Restore resets health and position. Every
 * Update clears the per-frame action flags, refills them from input or AI, and turns them into
 * rigidbody velocity, two-layer animation names, agent speed and weapon visibility. LateUpdate
 * then bends the spine after the Animator pose. Strike applies incoming damage, switches AI
 * behaviour and handles death.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;

namespace MelsaVex.VRSystem
{
	public class HumanType : ActorTypeExpanded
	{
		/// <summary>
		/// Set only by DefineSingleton for a manual actor, so the last manual actor to run Start
		/// wins; AI behaviour code reads its Alive flag.
		/// </summary>
		public static HumanType Singleton = null;

		#region AI SETTINGS

		/// <summary>
		/// LoadWeapons gives an AI actor a weapon container only when this is true; manual actors
		/// get one whenever a "Weapons" child exists.
		/// </summary>
		public bool AI_WeaponsAllowed = false;
		/// <summary>
		/// When set, a dying actor is deactivated and this prefab is spawned at its position and
		/// destroyed 4 seconds later.
		/// </summary>
		public GameObject meatExplosionForDead;
		/// <summary>
		/// A policeman keeps its behaviour across Restore, and Strike always turns it into a killer
		/// instead of rolling between killer and scared.
		/// </summary>
		public bool policeman = false;
		public SystemEnums.cBehaviourType AI_BehaviourType = SystemEnums.cBehaviourType.peaceful;
		/// <summary>
		/// AI damage is divided by this value in Strike; for example, 20 damage with a resistance
		/// of 2 removes 10 health.
		/// </summary>
		public float AI_Resistance = 1.0f;
		/// <summary>
		/// Killer-type AIs start attacking inside this distance; Strike raises it to TOO_HIGH_VALUE
		/// once an AI is hit, so it then attacks from anywhere.
		/// </summary>
		public float AI_DetectionRadious = 30.0f;
		/// <summary>
		/// Chase thresholds: beyond the running distance the AI runs, and between the two distances
		/// it walks. Unarmed attackers overwrite them in CheckAIBehaviourTypeChange.
		/// </summary>
		private float AI_DistanceToMoveRunning = 5.0f;
		private float AI_DistanceToMoveWalking = 2.0f;
		/// <summary>
		/// Seconds until a peaceful AI makes its next wander decision; decremented in
		/// UpdateMainCounters and reset to a whole number from 2 to 8.
		/// </summary>
		private float AI_CounterToMoveWaking = 1.0f;

		/// <summary>
		/// Set once the main actor is inside the detection radius and cleared only by Restore;
		/// while set, CheckAIControls presses the attack button.
		/// </summary>
		private bool AI_Attacking = false;
		/// <summary>
		/// Set by LoadWeapons when a container was created. Armed AIs shoot at any distance;
		/// unarmed ones strike only within stoppingDistance + 0.5, which is 1.5 m with the
		/// stoppingDistance of 1 set at load.
		/// </summary>
		private bool AI_HaveWeapons = false;
		/// <summary>
		/// Copied into the agent's speed every frame by CheckAIAgent, and forced to 0 while a hit
		/// or attack animation plays.
		/// </summary>
		private float AI_AgentSpeed = 0.0f;

		#endregion

		#region ACTOR CONTROLS

		/// <summary>
		/// In 3D manual control, these force forward input every frame (running also sets the run
		/// flag).
		/// </summary>
		public bool alwaysWalking = false;
		public bool alwaysRunning = false;
		/// <summary>
		/// Units per second along transform.forward and transform.right; reset to 0 at the start of
		/// each frame.
		/// </summary>
		private int forwardMovementSpeed = 0;
		private int strafeSpeed = 0;
		/// <summary>
		/// Per-frame intents. ResetActions clears them, manual input or AI logic sets them, and
		/// UpdateMovement, CheckActorActions and CheckSpineIK consume them.
		/// </summary>
		private bool action_moveForward = false;
		private bool action_moveBackward = false;
		private bool action_strafeLeft = false;
		private bool action_strafeRight = false;
		private bool action_run = false;
		private bool action_ShootOrStrikeButton = false;
		/// <summary>
		/// True only for an AI that is being hit; UpdateMovement then leaves horizontal velocity at
		/// zero.
		/// </summary>
		private bool action_limitMovement = false;
		private float vr_enterACarCounter = 0.0f;
		/// <summary>
		/// Leg state that CheckActorState maps to animations. UpdateMovement sets it from the
		/// action flags, and the behaviour code sets it for AIs.
		/// </summary>
		private SystemEnums.cActorDownPartState actorDownPartState = SystemEnums.cActorDownPartState.idle;
		/// <summary>
		/// When true, both layers Play the upper-part animation name every frame instead of
		/// cross-fading.
		/// </summary>
		private bool alwaysPlayAnimations = false;
		/// <summary>
		/// Used by CheckAnimations to alternate the culling mode of a dead, off-screen actor.
		/// </summary>
		private int cullingProtectionCounter = 1;
		/// <summary>
		/// Component and bone references cached by RetrieveMainObjects.
		/// </summary>
		private Transform Model = null;
		private Animator mainAnimator = null;
		private NavMeshAgent mainAgent = null;
		private Rigidbody mainRigidBody = null;
		private Collider mainCollider = null;
		/// <summary>
		/// Spine bone found by trying several rig naming schemes; its original local rotation is
		/// restored when a manual actor dies.
		/// </summary>
		private Transform MainSpine = null;
		private Quaternion MainSpineOriginalRotation;
		private Vector3 originalPosition;
		private Vector3 targetPosition;
		private ViewController ViewController = null;
		/// <summary>
		/// Its Renderer's visibility decides the Animator culling mode in CheckAnimations.
		/// </summary>
		private Transform actorAlwaysVissibleRenderer = null;
		/// <summary>
		/// Local position given to Model each frame in UpdatePhysics; ResetActions sets it back to
		/// zero first.
		/// </summary>
		private Vector3 finalPositionEspecialOffset = Vector3.zero;
		private Vector3 ActorModelRotation = Vector3.zero;
		/// <summary>
		/// Chooses the Euler axis used for spine pitch. It stays true only when a "Spine" or
		/// "Spine1" bone was found; otherwise the X axis is used.
		/// </summary>
		private bool MainSpineZRotation = true;
		/// <summary>
		/// Accumulated spine pitch from touchpad and gyro, built in UpdateIK and applied in
		/// LateUpdate.
		/// </summary>
		private Vector3 MainSpineRotation = Vector3.zero;
		/// <summary>
		/// Picks the scream clip played on death.
		/// </summary>
		public SystemEnums.cGender visualType = SystemEnums.cGender.female;

		#endregion

		#region ACTOR VARIABLES

		/// <summary>
		/// GetAIEnabled returns false only for manual, so this one field switches every AI/manual
		/// branch in the class.
		/// </summary>
		public SystemEnums.cHumanType humanType = SystemEnums.cHumanType.AI;
		private Vector3 actorVelocity = Vector3.zero;
		/// <summary>
		/// Scales only the run speed, truncated to int; for example, 1.5 gives (int)9.0 = 9 and 1.2
		/// gives (int)7.2 = 7.
		/// </summary>
		private float generalSpeedMultiplier = 1.0f;
		/// <summary>
		/// True until SecondaryLoad first runs; later SecondaryLoad calls do nothing.
		/// </summary>
		private bool actorLoaded = true;
		/// <summary>
		/// False for an AI that is off the navmesh or has a disabled agent; CheckActorState then
		/// skips animation and behaviour updates.
		/// </summary>
		private bool actorUpdateEnabled = true;
		public bool manualAttackAllowed = true;
		private SystemEnums.cActorUpPartState actorUpPartState = SystemEnums.cActorUpPartState.notArmed;
		/// <summary>
		/// Recomputed only for AI actors in ResetActions.
		/// </summary>
		private float distanceToMainActor = 0.0f;
		/// <summary>
		/// Seconds until the next shot is allowed; it keeps falling below zero while no shot is
		/// fired.
		/// </summary>
		private float counterBetweenShoots = 0.0f;

		#endregion

		#region WEAPONS VARIABLES

		/// <summary>
		/// Filled from the children of the weapon container the first time CheckPossibleWeapons
		/// finds it, and indexed by SelectedWeaponIndex.
		/// </summary>
		private List<WeaponType> weaponList = new List<WeaponType>();
		private Transform Weapons = null;

		#endregion

		#region ANIMATION STATES

		/// <summary>
		/// State names chosen for the lower and upper Animator layers, applied in CheckAnimations.
		/// </summary>
		private string downPartAnimationName = GeneralDefines.ANIMATION_IDLE_NORMAL;
		private string upPartAnimationName = GeneralDefines.ANIMATION_IDLE_NORMAL;
		private float transitionDuration = 0.1f;
		private float normalizedTime = 1.0f;
		private float animationSpeed = 1.0f;

		#endregion

		#region ANIMATION VARIABLES

		/// <summary>
		/// Set by Strike and cleared, together with doingAnAttack, once the upper layer passes 99%
		/// of its clip.
		/// </summary>
		private bool receivingShoot = false;
		/// <summary>
		/// Strike's return value: true when the hit started a new hit reaction.
		/// </summary>
		private bool receivingShootLastFrame = false;
		private bool doingAnAttack = false;
		/// <summary>
		/// Chosen by DoNewAttack, in the range 0 to 2, and mapped to the three attack animations.
		/// </summary>
		private int strikeAnimationIndex = 0;
		/// <summary>
		/// Copied into each hand striker when strikers are created, so changing it later does not
		/// affect existing strikers.
		/// </summary>
		public float actorStrikerDamage = 5.0f;
		/// <summary>
		/// Degrees added to the spine pitch in CheckSpineIK while moving.
		/// </summary>
		private float spineRotationFixForNormalMovement = -10.0f;
		private float spineRotationFixForLateralMovement = -15.0f;
		/// <summary>
		/// Hand strikers created by LoadActorStrikers; their colliders are enabled only during an
		/// attack.
		/// </summary>
		private List<ActorStrikerType> manualActorStrikers = new List<ActorStrikerType> ();

		#endregion

		#region ACTOR MAIN FUNCTIONS

		/// <summary>
		/// DefineSingleton runs first so a manual actor is registered before loading.
		/// </summary>
		private void Start()
		{
			DefineSingleton ();
			MainLoad ();
		}

		/// <summary>
		/// RetrieveMainObjects must come before the rigidbody and collider are touched. AI bodies
		/// stay kinematic because the agent moves them. The actor is positioned before
		/// SecondaryLoad, so Restore records the starting point as originalPosition.
		/// </summary>
		public void MainLoad()
		{
			SavegamesHandler.LoadIfNotExists ();
			RetrieveMainObjects ();
			SystemFunctions.DesactivateAllChildsRigidBody (transform);
			mainRigidBody.isKinematic = GetAIEnabled ("MainLoad");
			mainCollider.enabled = true;
			PositionateOnStartingPointIfItsPossible ();
			SecondaryLoad (transform.position);
		}

		/// <summary>
		/// Runs its body only once; later calls, such as a second MainLoad, do nothing.
		/// </summary>
		public void SecondaryLoad(Vector3 pos)
		{
			if (actorLoaded) {
				actorLoaded = false;
				LoadActorStrikers ();
				LoadWeapons ();
				RetrieveMainObjects ();
				Restore (pos);
			}
		}

		/// <summary>
		/// The lookup runs only while Model is unset, so later calls reuse the cached references;
		/// if no "Model" child exists, the search repeats on every call.
		/// </summary>
		private void RetrieveMainObjects()
		{
			if (!Model) {
				Model = SystemFunctions.GetTransformInChildsByName (transform, "Model");
				if (!Model) {
					Debug.Log ("WARNING: No ActorModel defined");
				}
				actorAlwaysVissibleRenderer = SystemFunctions.GetTransformInChildsByName (transform, GeneralDefines.ACTOR_ALWAYS_VISIBLE_RENDERER_A);
				if (!actorAlwaysVissibleRenderer) {
					actorAlwaysVissibleRenderer = SystemFunctions.GetTransformInChildsByName (transform, GeneralDefines.ACTOR_ALWAYS_VISIBLE_RENDERER_B);
				}
				mainAnimator = Model.GetComponent<Animator> ();
				mainRigidBody = GetComponent<Rigidbody> ();
				mainCollider = GetComponent<Collider> ();
				// Bone names are tried in order: "Spine" and "Spine1" use Z-axis pitch, and the
				// mixamo and Bip01 names after them use X-axis pitch.
				MainSpine = SystemFunctions.GetTransformInChildsByName (transform, "Spine");
				if (!MainSpine) {
					MainSpine = SystemFunctions.GetTransformInChildsByName (transform, "Spine1");
				}
				if (!MainSpine) {
					MainSpineZRotation = false;
					MainSpine = SystemFunctions.GetTransformInChildsByName (transform, "mixamorig:Spine1");
				}
				if (!MainSpine) {
					MainSpine = SystemFunctions.GetTransformInChildsByName (transform, "mixamorig:Spine2");
				}
				if (!MainSpine) {
					MainSpine = SystemFunctions.GetTransformInChildsByName (transform, "Bip01 Spine");
				}
				if (!MainSpine) {
					MainSpine = SystemFunctions.GetTransformInChildsByName (transform, "Bip01 Spine1");
				}
				if (MainSpine) {
					MainSpineOriginalRotation = MainSpine.localRotation;
				}
				ViewController = GetComponent<ViewController> ();
				mainAgent = GetComponent<NavMeshAgent> ();
				// The agent is enabled only for a living AI; manual actors move through the
				// rigidbody instead.
				mainAgent.enabled = GetAIEnabled ("RetrieveMainObjects") && Alive;
				mainAgent.angularSpeed = 400.0f;
				mainAgent.stoppingDistance = 1.0f;
				mainAgent.baseOffset = MainDefines.AI_ACTORS_OFFSET_FROM_FLOOR;
			}
		}

		/// <summary>
		/// Resets a loaded actor to full health at pos and recomputes its AI and physics setup;
		/// SecondaryLoad calls it at the end of loading.
		/// </summary>
		public override void Restore(Vector3 pos)
		{
			RetrieveMainObjects ();
			Health = MainDefines.MAX_HEALTH;
			// The agent is disabled while the transform moves, so on re-enable it is placed at the
			// new position instead of holding the old one.
			mainAgent.enabled = false;
			transform.position = pos;
			mainAgent.enabled = GetAIEnabled ("Restore") && Alive;
			// The wander area of a peaceful AI is centred on this position.
			originalPosition = pos;
			targetPosition = pos;
			SystemFunctions.DesactivateAllChildsRigidBody (transform);
			mainRigidBody.isKinematic = GetAIEnabled ("Restore");
			mainCollider.enabled = true;
			mainAnimator.enabled = true;
			actorDownPartState = SystemEnums.cActorDownPartState.idle;
			// ChangeAI_BehaviourType refuses to leave megakiller or zombie, so those actors keep
			// their behaviour even here.
			if (!policeman) {
				ChangeAI_BehaviourType (SystemEnums.cBehaviourType.peaceful);
			}
			AI_Attacking = false;
		}

		/// <summary>
		/// Order matters. Flags are cleared, then input and AI set them. Limits are set before
		/// movement reads them, and leg state is set before CheckActorState turns it into animation
		/// names. AI speed is applied after the behaviour code has chosen it, and counters tick
		/// last. Nothing runs until TotalHandler has a MainActor.
		/// </summary>
		private void Update()
		{
			if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor) {
				ResetActions ();
				CheckManualControls ();
				CheckAIControls ();
				CheckActorLimits ();
				CheckActorActions ();
				UpdateMovement ();
				CheckActorState ();
				CheckAnimations ();
				CheckAIAgent ();
				CheckMouseMovement ();
				UpdateIK ();
				CheckPossibleWeapons ();
				UpdatePhysics ();
				UpdateActorStrikers ();
				UpdateMainCounters ();
			}
		}

		/// <summary>
		/// Runs after the Animator has written this frame's pose, so the spine offset is added on
		/// top of the animated bone.
		/// </summary>
		private void LateUpdate()
		{
			CheckSpineIK ();
		}

		#endregion

		#region ACTOR CONTROLS

		/// <summary>
		/// Acts as the AI's trigger finger. Only aggressive types that are already attacking press
		/// the button, and only while the main actor is alive.
		/// </summary>
		private void CheckAIControls()
		{
			if (Alive && GetAIEnabled ("CheckAIControls")) {
				switch (AI_BehaviourType) {
				case SystemEnums.cBehaviourType.neutral:
					break;
				case SystemEnums.cBehaviourType.peaceful:
					break;
				case SystemEnums.cBehaviourType.scared:
					break;
				case SystemEnums.cBehaviourType.killer:
				case SystemEnums.cBehaviourType.slender:
				case SystemEnums.cBehaviourType.megakiller:
				case SystemEnums.cBehaviourType.zombie:
					if (AI_Attacking) {
						// For example, an unarmed killer with stoppingDistance 1 strikes at 1.4 m
						// but not at 1.6 m; an armed one fires at any range.
						action_ShootOrStrikeButton = TotalHandler.Singleton.MainActor.Alive && (AI_HaveWeapons || distanceToMainActor <= mainAgent.stoppingDistance + 0.5f);
						if (AI_HaveWeapons) {
							actorUpPartState = SystemEnums.cActorUpPartState.armed;
						} else {
							actorUpPartState = SystemEnums.cActorUpPartState.notArmed;
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Also turns the agent off for manual and dead actors every frame, which undoes the
		/// disable in ResetActions one step later.
		/// </summary>
		private void CheckAIAgent()
		{
			mainAgent.enabled = GetAIEnabled ("CheckAIAgent") && Alive;
			// Zero speed keeps the AI in place during hit and attack animations.
			if (receivingShoot || doingAnAttack) {
				AI_AgentSpeed = 0.0f;
			}
			mainAgent.speed = AI_AgentSpeed;
		}

		/// <summary>
		/// Megakiller and zombie are sticky: requests to change away from them are ignored.
		/// </summary>
		private void ChangeAI_BehaviourType(SystemEnums.cBehaviourType bt)
		{
			if (AI_BehaviourType != SystemEnums.cBehaviourType.megakiller && AI_BehaviourType != SystemEnums.cBehaviourType.zombie) {
				AI_BehaviourType = bt;
			}
		}

		/// <summary>
		/// Called from CheckActorState only in the idle, walking-forward, running-forward and
		/// fleeing leg states, and only for AIs; it picks the destination, leg state and agent
		/// speed.
		/// </summary>
		private void CheckAIBehaviourTypeChange()
		{
			if(GetAIEnabled("CheckAIBehaviourTypeChange"))
			{
				switch (AI_BehaviourType)
				{
				case SystemEnums.cBehaviourType.neutral:
					break;
				case SystemEnums.cBehaviourType.peaceful:
					// A decision is forced early only when the AI is moving and within
					// stoppingDistance + 0.2 of its destination, meaning it has arrived.
					bool thereAreComeChanges = true;
					if (actorDownPartState == SystemEnums.cActorDownPartState.idle) {
						thereAreComeChanges = false;
					}
					if (mainAgent.remainingDistance > mainAgent.stoppingDistance + 0.2f) {
						thereAreComeChanges = false;
					}
					if (AI_CounterToMoveWaking <= 0.0f || thereAreComeChanges) {
						AI_CounterToMoveWaking = Random.Range(2, 9);
						// Integer Random.Range(0, 100) yields 0 to 99, so 30 of 100 outcomes stand
						// still and 70 wander.
						float random = Random.Range(0, 100);
						if (random < 30.0f) {
							actorDownPartState = SystemEnums.cActorDownPartState.idle;
							targetPosition = transform.position;
							mainAgent.SetDestination (targetPosition);
							AI_AgentSpeed = 0.0f;
						} else {
							actorDownPartState = SystemEnums.cActorDownPartState.walkingForward;
							if (showDebug) {
								Debug.Log ("originalPosition: " + originalPosition);
								Debug.Log ("targetPosition: " + targetPosition);
							}
							// Integer offsets from -20 to 19 on X and Z around the original
							// position, not around the current one.
							targetPosition = originalPosition + new Vector3 (Random.Range (-20, 20), 0, Random.Range (-20, 20));
							mainAgent.SetDestination (targetPosition);
							AI_AgentSpeed = 1.0f;
						}
					}
					break;
				case SystemEnums.cBehaviourType.scared:
					// Checks the manual Singleton's life. The fleeing below still runs this frame,
					// and the next frame follows the new behaviour.
					if (!HumanType.Singleton.Alive) {
						ChangeAI_BehaviourType (SystemEnums.cBehaviourType.peaceful);
					}
					actorDownPartState = SystemEnums.cActorDownPartState.runningForwardFromDanger;
					Vector3 forwardDirection =  TotalHandler.Singleton.MainActor.transform.position - transform.position;
					forwardDirection.y = 0;
					forwardDirection.Normalize ();
					// Recomputed every frame: the target is 4 m directly away from the main actor
					// on the ground plane, at speed 4.
					targetPosition = transform.position - 4.0f * forwardDirection;
					mainAgent.SetDestination (targetPosition);
					AI_AgentSpeed = 4.0f;
					break;
				case SystemEnums.cBehaviourType.killer:
				case SystemEnums.cBehaviourType.slender:
				case SystemEnums.cBehaviourType.megakiller:
				case SystemEnums.cBehaviourType.zombie:
					if (!HumanType.Singleton.Alive) {
						ChangeAI_BehaviourType (SystemEnums.cBehaviourType.peaceful);
					}
					mainAgent.transform.LookAt (TotalHandler.Singleton.MainActor.transform);
					if (distanceToMainActor < AI_DetectionRadious) {
						AI_Attacking = true;
						// Unarmed attackers close to melee range. Killers and megakillers run
						// beyond 3 m and walk below that. Slender and zombie have a 9999 m run
						// threshold, so in practice they always walk.
						if (!AI_HaveWeapons) {
							if (AI_BehaviourType == SystemEnums.cBehaviourType.slender || AI_BehaviourType == SystemEnums.cBehaviourType.zombie) {
								AI_DistanceToMoveRunning = 9999.0f;
							} else {
								AI_DistanceToMoveRunning = 3.0f;
							}
							AI_DistanceToMoveWalking = 0.0f;
							if (TotalHandler.Singleton.MainActor.Alive == false && AI_BehaviourType == SystemEnums.cBehaviourType.zombie) {
								// Assigned directly, so a zombie can become peaceful even though
								// ChangeAI_BehaviourType would refuse.
								AI_BehaviourType = SystemEnums.cBehaviourType.peaceful;
							}
						}
						// Armed attackers keep the 5 m and 2 m thresholds; below 2 m neither
						// branch runs, and the previous state and speed remain.
						if (!doingAnAttack) {
							if (distanceToMainActor > AI_DistanceToMoveRunning) {
								actorDownPartState = SystemEnums.cActorDownPartState.runningForward;
								targetPosition = TotalHandler.Singleton.MainActor.transform.position;
								mainAgent.SetDestination (targetPosition);
								AI_AgentSpeed = 4.0f;
							} else if(distanceToMainActor > AI_DistanceToMoveWalking) {
								actorDownPartState = SystemEnums.cActorDownPartState.walkingForward;
								targetPosition = TotalHandler.Singleton.MainActor.transform.position;
								mainAgent.SetDestination (targetPosition);
								AI_AgentSpeed = 1.0f;
							}
						}
					} else {
						// Outside the detection radius the AI stops, but its destination still
						// tracks the main actor.
						actorDownPartState = SystemEnums.cActorDownPartState.idle;
						targetPosition = TotalHandler.Singleton.MainActor.transform.position;
						mainAgent.SetDestination (targetPosition);
						AI_AgentSpeed = 0.0f;
					}
					break;
				}
			}
		}

		/// <summary>
		/// First step of each frame. It puts every per-frame flag and speed back to rest so that
		/// only this frame's input or AI can set them.
		/// </summary>
		private void ResetActions()
		{
			actorUpdateEnabled = true;
			if (GetAIEnabled ("ResetActions"))
			{
				distanceToMainActor = Vector3.Distance (transform.position, TotalHandler.Singleton.MainActor.transform.position);
				// An AI that is off the navmesh skips CheckActorState this frame, and its agent is
				// switched off until CheckAIAgent re-enables it.
				actorUpdateEnabled = mainAgent.isOnNavMesh && mainAgent.isActiveAndEnabled;
				if (!mainAgent.isOnNavMesh) {
					if (showDebug) {
						Debug.Log ("Disabling because is not on navMesh");
					}
					mainAgent.enabled = false;
				}
			}
			// The controlled actor's leg state returns to idle and must be set again by this
			// frame's input.
			if (WeCanHandleManualControls) {
				actorDownPartState = SystemEnums.cActorDownPartState.idle;
			}
			// Only the vertical component survives, so falling continues when no movement is
			// requested.
			actorVelocity = mainRigidBody.velocity;
			actorVelocity.x = 0;
			actorVelocity.z = 0;
			forwardMovementSpeed = 0;
			strafeSpeed = 0;
			finalPositionEspecialOffset = Vector3.zero;
			action_moveForward = false;
			action_moveBackward = false;
			action_strafeLeft = false;
			action_strafeRight = false;
			action_run = false;
			action_ShootOrStrikeButton = false;
		}

		public float GeneralSpeedMultiplier
		{
			get {
				return generalSpeedMultiplier;
			}
			set {
				generalSpeedMultiplier = value;
			}
		}

		/// <summary>
		/// Adds on-screen joystick input on top of the cross-platform axes. Any nonzero X strafes,
		/// Y above 0.1 walks, Y above 0.4 runs, and Y below -0.1 walks backward.
		/// </summary>
		private void CatchNewJoystickActions()
		{
			if (NewJoystick.Singleton != null) {
				if (NewJoystick.Singleton.JoystickInput.x < 0)
					action_strafeLeft = true;
				if (NewJoystick.Singleton.JoystickInput.x > 0)
					action_strafeRight = true;
				if (NewJoystick.Singleton.JoystickInput.y > 0.1f) {
					action_moveForward = true;
				}
				if (NewJoystick.Singleton.JoystickInput.y > 0.4f) {
					action_run = true;
				}
				if (NewJoystick.Singleton.JoystickInput.y < -0.1f) {
					action_moveBackward = true;
				}
			}
		}

		/// <summary>
		/// Reads player input only for the living, controlled, manual actor when no general lock is
		/// on; in 2D scenes buttons also set the facing to ±90.
		/// </summary>
		private void CheckManualControls()
		{
			if (WeCanHandleManualControls) {
				if (TotalHandler.Singleton.sceneIn2D) {
					action_moveForward = false;
					action_moveBackward = false;
					action_strafeLeft = false;
					action_strafeRight = false;
					if (CrossPlatformInputManager.GetButton ("Actor2DRightButton")) {
						TargetRotation2D = 90;
						action_moveForward = true;
					} else if (CrossPlatformInputManager.GetButton ("Actor2DLeftButton")) {
						TargetRotation2D = -90;
						action_moveForward = true;
					}
					// The run buttons are checked after the walk buttons, so they win when both
					// are held.
					if (CrossPlatformInputManager.GetButton ("Actor2DRightRunButton")) {
						TargetRotation2D = 90;
						action_moveForward = true;
						action_run = true;
					} else if (CrossPlatformInputManager.GetButton ("Actor2DLeftRunButton")) {
						TargetRotation2D = -90;
						action_moveForward = true;
						action_run = true;
					}
					action_ShootOrStrikeButton = CrossPlatformInputManager.GetButton ("ShootOrStrikeButton");
				} else {
					if (CrossPlatformInputManager.GetAxis ("Joystick_Vertical") > 0.5f)
						action_moveForward = true;
					if (CrossPlatformInputManager.GetAxis ("Joystick_Vertical") > 0.75f)
						action_run = true;
					if (CrossPlatformInputManager.GetAxis ("Joystick_Vertical") < -0.5f)
						action_moveBackward = true;
					if (CrossPlatformInputManager.GetAxis ("Joystick_Horizontal") < -0.1f)
						action_strafeLeft = true;
					if (CrossPlatformInputManager.GetAxis ("Joystick_Horizontal") > 0.1f)
						action_strafeRight = true;
					if (CrossPlatformInputManager.GetButton("ShootOrStrikeButton"))
						action_ShootOrStrikeButton = true;
					if (alwaysWalking == true) {
						action_moveForward = true;
					}
					if (alwaysRunning || CrossPlatformInputManager.GetButton ("RunButton")) {
						action_moveForward = true;
						action_run = true;
					}
					CatchNewJoystickActions ();
				}
			}
			// Footstep audio starts whenever forward movement is requested; AI actors do not set
			// this flag, because only manual input does.
			if (action_moveForward && GetComponent<AudioSource>().isPlaying == false)
			{
				GetComponent<AudioSource>().Play();
			}
		}

		#endregion

		#region ANIMATION FUNCTIONS

		/// <summary>
		/// Layers other than DOWN_PART_LAYER and UP_PART_LAYER are ignored.
		/// </summary>
		private void SetAnimationNameByLayer(int layer, string name)
		{
			switch (layer) {
			case GeneralDefines.DOWN_PART_LAYER:
				downPartAnimationName = name;
				break;
			case GeneralDefines.UP_PART_LAYER:
				upPartAnimationName = name;
				break;
			}
		}

		public float AnimationSpeed
		{
			get {
				return animationSpeed;
			}
			set {
				animationSpeed = value;
			}
		}

		/// <summary>
		/// Runs after CheckActorState, so the hit and attack names set here override its
		/// upper-layer choice. Root motion is off because the rigidbody and agent move the actor.
		/// </summary>
		private void CheckAnimations()
		{
			mainAnimator.applyRootMotion = false;
			mainAnimator.enabled = Alive;
			if (actorAlwaysVissibleRenderer) {
				// While a dead actor's renderer is off-screen, the counter alternates: one frame
				// AlwaysAnimate with the counter at 0, the next CullCompletely with it reset to 1.
				if (Alive == false && actorAlwaysVissibleRenderer.GetComponent<Renderer> ().isVisible == false && cullingProtectionCounter > 0) {
					cullingProtectionCounter--;
					mainAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
				} else {
					cullingProtectionCounter = 1;
					mainAnimator.cullingMode = AnimatorCullingMode.CullCompletely;
				}
			}
			if (receivingShoot) {
				SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GeneralDefines.ANIMATION_RECEIVING_HIT);
			}
			if (doingAnAttack) {
				switch (strikeAnimationIndex) {
				case 0:
					SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GeneralDefines.ANIMATION_ATTACK_1);
					break;
				case 1:
					SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GeneralDefines.ANIMATION_ATTACK_2);
					break;
				case 2:
					SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GeneralDefines.ANIMATION_ATTACK_3);
					break;
				}
			}
			mainAnimator.speed = animationSpeed;
			AnimatorStateInfo animationState = mainAnimator.GetCurrentAnimatorStateInfo (GeneralDefines.DOWN_PART_LAYER);
			// The lower layer cross-fades only when it is not already in a transition and not
			// already in the wanted state, so a state is not restarted every frame.
			if (!mainAnimator.IsInTransition (GeneralDefines.DOWN_PART_LAYER)) {
				if (alwaysPlayAnimations) {
					mainAnimator.Play (upPartAnimationName, GeneralDefines.DOWN_PART_LAYER);
				} else if (!animationState.IsName (downPartAnimationName)) {
					mainAnimator.CrossFade (downPartAnimationName, transitionDuration, GeneralDefines.DOWN_PART_LAYER, normalizedTime);
				}
			}
			AnimatorStateInfo animationStateForUpperPart = mainAnimator.GetCurrentAnimatorStateInfo (GeneralDefines.UP_PART_LAYER);
			// The state info read before this Play decides when the hit or attack is over: past
			// 99% of the upper clip, both flags clear.
			if (alwaysPlayAnimations || doingAnAttack || receivingShoot || actorUpPartState != SystemEnums.cActorUpPartState.notArmed) {
				if (animationStateForUpperPart.normalizedTime > 0.99f) {
					doingAnAttack = false;
					receivingShoot = false;
				}
				mainAnimator.Play (upPartAnimationName, GeneralDefines.UP_PART_LAYER);
			} else if (!mainAnimator.IsInTransition (GeneralDefines.UP_PART_LAYER)) {
				if (!animationStateForUpperPart.IsName (upPartAnimationName)) {
					mainAnimator.CrossFade (upPartAnimationName, transitionDuration, GeneralDefines.UP_PART_LAYER, normalizedTime);
				}
			}
		}

		/// <summary>
		/// Maps the leg state to names for both layers; an armed upper body uses the current
		/// weapon's pose instead of the movement clip. Shooting and reloading upper states keep the
		/// previous upper name.
		/// </summary>
		private void CheckActorState()
		{
			if (actorUpdateEnabled) {
				switch (actorDownPartState) {
				case SystemEnums.cActorDownPartState.idle:
					CheckAIBehaviourTypeChange ();
					if (actorUpPartState == SystemEnums.cActorUpPartState.armed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GetActualArmedAnimationName ());
					} else if (actorUpPartState == SystemEnums.cActorUpPartState.notArmed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GeneralDefines.ANIMATION_IDLE_NORMAL);
					}
					SetAnimationNameByLayer (GeneralDefines.DOWN_PART_LAYER, GeneralDefines.ANIMATION_IDLE_NORMAL);
					break;
				case SystemEnums.cActorDownPartState.walkingForward:
					CheckAIBehaviourTypeChange ();
					if (actorUpPartState == SystemEnums.cActorUpPartState.armed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GetActualArmedAnimationName ());
					} else if (actorUpPartState == SystemEnums.cActorUpPartState.notArmed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GeneralDefines.ANIMATION_WALKING_FORWARD_NORMAL);
					}
					SetAnimationNameByLayer (GeneralDefines.DOWN_PART_LAYER, GeneralDefines.ANIMATION_WALKING_FORWARD_NORMAL);
					break;
				case SystemEnums.cActorDownPartState.walkingBackward:
					if (actorUpPartState == SystemEnums.cActorUpPartState.armed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GetActualArmedAnimationName ());
					} else if (actorUpPartState == SystemEnums.cActorUpPartState.notArmed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GeneralDefines.ANIMATION_WALKING_BACKWARD_NORMAL);
					}
					SetAnimationNameByLayer (GeneralDefines.DOWN_PART_LAYER, GeneralDefines.ANIMATION_WALKING_BACKWARD_NORMAL);
					break;
				case SystemEnums.cActorDownPartState.runningForward:
					CheckAIBehaviourTypeChange ();
					if (actorUpPartState == SystemEnums.cActorUpPartState.armed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GetActualArmedAnimationName ());
					} else if (actorUpPartState == SystemEnums.cActorUpPartState.notArmed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GeneralDefines.ANIMATION_RUNNING_FORWARD_NORMAL);
					}
					SetAnimationNameByLayer (GeneralDefines.DOWN_PART_LAYER, GeneralDefines.ANIMATION_RUNNING_FORWARD_NORMAL);
					break;
				case SystemEnums.cActorDownPartState.strafeLeft:
					if (actorUpPartState == SystemEnums.cActorUpPartState.armed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GetActualArmedAnimationName ());
					} else if (actorUpPartState == SystemEnums.cActorUpPartState.notArmed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GeneralDefines.ANIMATION_WALKING_LEFT_NORMAL);
					}
					SetAnimationNameByLayer (GeneralDefines.DOWN_PART_LAYER, GeneralDefines.ANIMATION_WALKING_LEFT_NORMAL);
					break;
				case SystemEnums.cActorDownPartState.strafeRight:
					if (actorUpPartState == SystemEnums.cActorUpPartState.armed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GetActualArmedAnimationName ());
					} else if (actorUpPartState == SystemEnums.cActorUpPartState.notArmed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GeneralDefines.ANIMATION_WALKING_RIGHT_NORMAL);
					}
					SetAnimationNameByLayer (GeneralDefines.DOWN_PART_LAYER, GeneralDefines.ANIMATION_WALKING_RIGHT_NORMAL);
					break;
				case SystemEnums.cActorDownPartState.runningForwardFromDanger:
					CheckAIBehaviourTypeChange ();
					if (actorUpPartState == SystemEnums.cActorUpPartState.armed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GetActualArmedAnimationName ());
					} else if (actorUpPartState == SystemEnums.cActorUpPartState.notArmed) {
						SetAnimationNameByLayer (GeneralDefines.UP_PART_LAYER, GeneralDefines.ANIMATION_RUNNING_FORWARD_NORMAL);
					}
					SetAnimationNameByLayer (GeneralDefines.DOWN_PART_LAYER, GeneralDefines.ANIMATION_RUNNING_FORWARD_NORMAL);
					break;
				}
			}
		}

		#endregion

		#region COLLISIONS FUNCTIONS

		private void OnCollisionStay(Collision col)
		{
		}

		#endregion

		#region MAIN FUNCTION

		/// <summary>
		/// Only manual actors are placed. A point with index 0 is the fallback, and the first point
		/// matching LAST_WANTED_INDEX is taken and ends the search; with no match the position is
		/// unchanged.
		/// </summary>
		private void PositionateOnStartingPointIfItsPossible()
		{
			if (humanType == SystemEnums.cHumanType.manual) {
				StartingPoint starting_point = null;
				StartingPoint[] allStartingPoints = FindObjectsOfType<StartingPoint> ();
				foreach(StartingPoint sp in allStartingPoints)
				{
					if(sp.index == 0)
					{
						starting_point = sp;
					}
					if(sp.index == StartingPoint.LAST_WANTED_INDEX)
					{
						starting_point = sp;
						break;
					}
				}
				if (starting_point) {
					Debug.Log ("Positionating on starting point of index " + starting_point.index + " and position " + starting_point.transform.position);
					transform.position = starting_point.transform.position;
					TargetRotation2D = starting_point.targetRotation;
				}
			}
		}

		/// <summary>
		/// Needs weaponList to contain SelectedWeaponIndex; styles other than pistol, rifle and
		/// bazooka use the rifle pose.
		/// </summary>
		private string GetActualArmedAnimationName()
		{
			switch (weaponList [SelectedWeaponIndex].weaponStyle) {
			case SystemEnums.cWeaponStyle.pistol:
				return GeneralDefines.ANIMATION_PISTOL_ARMED;
			case SystemEnums.cWeaponStyle.rifle:
				return GeneralDefines.ANIMATION_RIFLE_ARMED;
			case SystemEnums.cWeaponStyle.bazooka:
				return GeneralDefines.ANIMATION_BAZOOKA_ARMED;
			default:
				return GeneralDefines.ANIMATION_RIFLE_ARMED;
			}
		}

		/// <summary>
		/// A second manual actor replaces the first as Singleton and logs a warning.
		/// </summary>
		private void DefineSingleton()
		{
			switch (humanType) {
			case SystemEnums.cHumanType.AI:
				break;
			case SystemEnums.cHumanType.manual:
				if (Singleton) {
					Debug.Log ("Warning: There is already an HumanType defined named " + Singleton.name);
				}
				Singleton = this;
				break;
			}
		}

		private void CheckActorLimits()
		{
			action_limitMovement = GetAIEnabled ("CheckActorLimits") && receivingShoot;
		}

		/// <summary>
		/// The zone argument is not read; the result is false only for manual actors and true for
		/// AI and any other value.
		/// </summary>
		private bool GetAIEnabled(string zone)
		{
			switch (humanType) {
			case SystemEnums.cHumanType.AI:
				return true;

			case SystemEnums.cHumanType.manual:
				return false;
			default:
				return true;
			}
		}

		/// <summary>
		/// True only for the living main actor under manual control while
		/// SystemDefines.WE_ARE_ON_GENERAL_LOCK is off.
		/// </summary>
		private bool WeCanHandleManualControls
		{
			get {
				return Alive && TotalHandler.Singleton.MainActor == this && !GetAIEnabled ("WeCanHandleManualControls") && !SystemDefines.WE_ARE_ON_GENERAL_LOCK;
			}
		}

		/// <summary>
		/// These setters do nothing for a dead actor and cannot change a megakiller or zombie.
		/// </summary>
		public void SetKillerBehaviour()
		{
			if (Alive) {
				ChangeAI_BehaviourType (SystemEnums.cBehaviourType.killer);
			}
		}

		public void SetPeacefulBehaviour()
		{
			if (Alive) {
				ChangeAI_BehaviourType (SystemEnums.cBehaviourType.peaceful);
			}
		}

		public void SetSlenderBehaviour()
		{
			if (Alive) {
				ChangeAI_BehaviourType (SystemEnums.cBehaviourType.slender);
			}
		}

		public override bool CrosshairCanBeShowed ()
		{
			return GetWeaponInHands ();
		}

		/// <summary>
		/// Pairs each loaded weapon index with the same index in listOfItemsToUnlock, where 1
		/// counts as available; it returns false while weaponList is still empty.
		/// </summary>
		public bool CheckIfThereIsAvailableWeapon()
		{
			for (int i = 0; i < weaponList.Count; i++) {
				if (SavegamesHandler.Singleton.parameters.listOfItemsToUnlock[i] == 1) {
					return true;
				}
			}
			return false;
		}

		private void UpdateMainCounters()
		{
			AI_CounterToMoveWaking -= Time.deltaTime;
			counterBetweenShoots -= Time.deltaTime;
		}

		/// <summary>
		/// Shooting counts as holding a weapon; notArmed and reloading do not.
		/// </summary>
		public override bool GetWeaponInHands ()
		{
			return actorUpPartState == SystemEnums.cActorUpPartState.armed || actorUpPartState == SystemEnums.cActorUpPartState.shooting;
		}

		#endregion

		#region ATOR STRIKERS

		/// <summary>
		/// The trigger sphere needs a Rigidbody on the same object to report trigger contacts. The
		/// striker speed of 6 exactly meets Strike's minimum speed of 6 for a hit to count.
		/// </summary>
		void LoadActorStriker(Transform t)
		{
			SphereCollider sphereCollider = t.gameObject.AddComponent<SphereCollider> ();
			sphereCollider.isTrigger = true;
			sphereCollider.radius = 0.24f;
			Rigidbody rb = sphereCollider.gameObject.AddComponent<Rigidbody>();
			rb.isKinematic = true;
			ActorStrikerType actorStrikerType = sphereCollider.gameObject.AddComponent<ActorStrikerType>();
			actorStrikerType.speed = 6.0f;
			actorStrikerType.damage = actorStrikerDamage;
			// Strikers of AI actors may hit the main actor; a manual actor's strikers are flagged
			// not to.
			actorStrikerType.affectsToMainActor = humanType == SystemEnums.cHumanType.AI;
			manualActorStrikers.Add (actorStrikerType);
		}

		/// <summary>
		/// Tries mixamo, then Bip01, then wrist bone names for each hand independently, and creates
		/// one striker per hand found, so zero to two in all.
		/// </summary>
		private void LoadActorStrikers()
		{
			Transform leftHand = SystemFunctions.GetTransformInChildsByName (transform, "mixamorig:LeftHand");
			Transform rightHand = SystemFunctions.GetTransformInChildsByName (transform, "mixamorig:RightHand");
			if (!leftHand) {
				leftHand = SystemFunctions.GetTransformInChildsByName (transform, "Bip01 L Hand");
			}
			if (!rightHand) {
				rightHand = SystemFunctions.GetTransformInChildsByName (transform, "Bip01 R Hand");
			}
			if (!leftHand) {
				leftHand = SystemFunctions.GetTransformInChildsByName (transform, "L_wrist");
			}
			if (!rightHand) {
				rightHand = SystemFunctions.GetTransformInChildsByName (transform, "R_wrist");
			}
			if (leftHand) {
				LoadActorStriker(leftHand);
			}
			if (rightHand) {
				LoadActorStriker(rightHand);
			}
		}


		/// <summary>
		/// The colliders are live only while attacking and alive; the rigidbody becomes
		/// non-kinematic exactly while its collider is on.
		/// </summary>
		private void UpdateActorStrikers()
		{
			for (int i = 0; i < manualActorStrikers.Count; i++) {
				manualActorStrikers[i].GetComponent<SphereCollider>().enabled = doingAnAttack && Alive;
				manualActorStrikers[i].GetComponent<Rigidbody>().isKinematic = !manualActorStrikers[i].GetComponent<SphereCollider>().enabled;
			}
		}
		#endregion

		#region PHYSICS FUNCTIONS

		/// <summary>
		/// Dead actors lose their main collider. Manual bodies turn kinematic on death; AI
		/// kinematic state is set at load and restore.
		/// </summary>
		private void UpdatePhysics ()
		{
			mainCollider.enabled = Alive;
			if (GetAIEnabled ("UpdatePhysics") == false) {
				mainRigidBody.isKinematic = !Alive;
			}
			Model.localPosition = finalPositionEspecialOffset;
		}

		#endregion

		#region MOUSE FUNCTIONS

		/// <summary>
		/// Camera look control belongs only to the living manual main actor; every other actor has
		/// its ViewController off.
		/// </summary>
		private void CheckMouseMovement()
		{
			if (GetAIEnabled ("CheckMouseMovement A")) {
				ViewController.enabled = false;
			} else {
				ViewController.enabled = TotalHandler.Singleton.MainActor.gameObject == gameObject && !GetAIEnabled ("CheckSpineIK B") && Alive;
			}
		}

		#endregion

		#region IK FUNCTIONS

		/// <summary>
		/// Applies only to a living manual actor with a spine bone. For example, armed and moving
		/// forward with a Z-axis rig and pitch 5 gives a Z rotation of 5 - 10 = -5. Running or
		/// strafing while not armed and walking gives an extra -15 instead.
		/// </summary>
		private void CheckSpineIK()
		{
			if (Alive && !GetAIEnabled ("CheckSpineIK") && MainSpine) {
				Vector3 euler = MainSpineRotation;
				float spineFix = 0.0f;
				if (GetWeaponInHands () && (action_moveBackward || action_moveForward)) {
					spineFix = spineRotationFixForNormalMovement;
				} else if (action_run || action_strafeLeft || action_strafeRight) {
					spineFix = spineRotationFixForLateralMovement;
				}
				if (MainSpineZRotation) {
					euler.z += spineFix;
				} else {
					euler.x += spineFix;
				}
				MainSpine.Rotate (euler);
			}
		}

		/// <summary>
		/// Both checks compare the accumulated spine pitch (Z or X by rig) with the limits in
		/// MainDefines; they do not read the bone itself.
		/// </summary>
		public override bool GetLookingDown()
		{
			if (MainSpineZRotation) {
				return MainSpineRotation.z >= -MainDefines.VR_LOOKING_DOWN_DETECTION_LIMIT;
			} else {
				return MainSpineRotation.x >= -MainDefines.VR_LOOKING_DOWN_DETECTION_LIMIT;
			}
		}

		public override bool GetLookingUp()
		{
			if (MainSpineZRotation) {
				return MainSpineRotation.z <= -MainDefines.VR_LOOKING_UP_DETECTION_LIMIT_FOR_HUMANS;
			} else {
				return MainSpineRotation.x <= -MainDefines.VR_LOOKING_UP_DETECTION_LIMIT_FOR_HUMANS;
			}
		}

		/// <summary>
		/// Eases mainFocus toward the shooting or normal focus by 2 × deltaTime of the remaining
		/// gap each frame, about 3.3% at 60 fps. It also accumulates spine pitch from input, or
		/// eases the pitch back to zero when dead or locked.
		/// </summary>
		private void UpdateIK()
		{
			float lerpFactor = 2.0f * Time.deltaTime;
			// Set focus for weapons
			if (actorUpPartState != SystemEnums.cActorUpPartState.notArmed) {
				mainFocus.transform.position = Vector3.Lerp (mainFocus.transform.position, mainFocusShooting.transform.position, lerpFactor);
				mainFocus.transform.rotation = Quaternion.Lerp (mainFocus.transform.rotation, mainFocusShooting.transform.rotation, lerpFactor);
			} else {
				mainFocus.transform.position = Vector3.Lerp (mainFocus.transform.position, mainFocusNormal.transform.position, lerpFactor);
				mainFocus.transform.rotation = Quaternion.Lerp (mainFocus.transform.rotation, mainFocusNormal.transform.rotation, lerpFactor);
			}
			// Move spine
			if (Alive && !SystemDefines.WE_ARE_ON_GENERAL_LOCK) {
				float spineRotation = CrossPlatformInputManager.GetAxis ("MovementTouchpad_Y");
				if (GeneralConfig.VR_ENABLED)
				{
					Input.gyro.enabled = true;
					spineRotation += 2.0f * MainDefines.MOUSE_LOOK_SPEED * Input.gyro.rotationRateUnbiased.x;
				}
				if (MainSpineZRotation) {
					// A step that would leave ±MAIN_SPINE_ROTATION_LIMIT is undone, so the pitch
					// stays inside the limit. The camera offset follows at 0.01 per degree, so a
					// pitch of 20 raises the look-at point by 0.2.
					MainSpineRotation.z += 2.0f * spineRotation;
					if (MainSpineRotation.z > MainDefines.MAIN_SPINE_ROTATION_LIMIT || MainSpineRotation.z < -MainDefines.MAIN_SPINE_ROTATION_LIMIT) {
						MainSpineRotation.z -= 2.0f * spineRotation;
					}

					cameraLookAtExtraOffset.y = 0.01f * MainSpineRotation.z;
				} else {
					// X-axis rigs use the opposite sign for both the pitch and the camera offset.
					MainSpineRotation.x -= 2.0f * spineRotation;
					if (MainSpineRotation.x > MainDefines.MAIN_SPINE_ROTATION_LIMIT || MainSpineRotation.x < -MainDefines.MAIN_SPINE_ROTATION_LIMIT) {
						MainSpineRotation.x += 2.0f * spineRotation;
					}

					cameraLookAtExtraOffset.y = -0.01f * MainSpineRotation.x;
				}
			} else {
				MainSpineRotation = Vector3.Lerp (MainSpineRotation, Vector3.zero, lerpFactor);
			}
		}

		#endregion

		#region MOVEMENT FUNCTIONS

		/// <summary>
		/// One leg state per frame, chosen by priority: forward, backward, left, right. Speeds are
		/// walk 2, run 6 × multiplier, back -4 and strafe ±2. The rigidbody's own vertical velocity
		/// is kept, so gravity still applies.
		/// </summary>
		private void UpdateMovement()
		{
			if (!action_limitMovement) {
				if (action_moveForward) {
					if (action_run) {
						forwardMovementSpeed = (int)(6.0f * generalSpeedMultiplier);
						actorDownPartState = SystemEnums.cActorDownPartState.runningForward;
					} else {
						actorDownPartState = SystemEnums.cActorDownPartState.walkingForward;
						forwardMovementSpeed = 2;
					}
				} else if (action_moveBackward) {
					actorDownPartState = SystemEnums.cActorDownPartState.walkingBackward;
					forwardMovementSpeed = -4;
				} else if (action_strafeLeft) {
					actorDownPartState = SystemEnums.cActorDownPartState.strafeLeft;
					strafeSpeed = -2;
				} else if (action_strafeRight) {
					actorDownPartState = SystemEnums.cActorDownPartState.strafeRight;
					strafeSpeed = 2;
				}
				actorVelocity = forwardMovementSpeed * transform.forward + strafeSpeed * transform.right;
				actorVelocity.y = mainRigidBody.velocity.y;
			}
			// Angular velocity is cleared every frame so collisions cannot spin the body.
			mainRigidBody.angularVelocity = Vector3.zero;
			mainRigidBody.velocity = actorVelocity;
		}

		#endregion

		#region WEAPONS FUNCTIONS

		public void ChangeToHands()
		{
			actorUpPartState = SystemEnums.cActorUpPartState.notArmed;
			Debug.Log ("ChangeToHands: " + SelectedWeaponIndex + " -> " + actorUpPartState.ToString ());
		}

		/// <summary>
		/// The index is not checked here; the animation, shooting and visibility code all read
		/// weaponList at SelectedWeaponIndex.
		/// </summary>
		public void ChangeToWeaponIndex(int i)
		{
			SelectedWeaponIndex = i;
			actorUpPartState = SystemEnums.cActorUpPartState.armed;
		}

		/// <summary>
		/// With integers 0 to 99: 0 to 32 choose attack 1, 33 to 65 attack 2, and 66 to 99 attack
		/// 3, giving 33, 33 and 34 outcomes.
		/// </summary>
		private void DoNewAttack()
		{
			doingAnAttack = true;
			float random = Random.Range (0, 100);
			if (random < 33.0f) {
				strikeAnimationIndex = 0;
			} else if (random < 66.0f) {
				strikeAnimationIndex = 1;
			} else {
				strikeAnimationIndex = 2;
			}
		}

		/// <summary>
		/// Armed actors fire when the button is down, the cooldown has run out and weapons are
		/// loaded; the cooldown restarts from the weapon's timeBetweenShoots, so 0.5 means a shot
		/// every 0.5 s at most. Unarmed actors start a melee attack only when no attack is already
		/// playing.
		/// </summary>
		private void CheckActorActions()
		{
			switch (actorUpPartState) {
			case SystemEnums.cActorUpPartState.armed:
				if (action_ShootOrStrikeButton && counterBetweenShoots <= 0.0f && weaponList.Count > 0) {
					counterBetweenShoots = weaponList [SelectedWeaponIndex].timeBetweenShoots;
					WeaponHandler.Singleton.ShootProjectile (GetAIEnabled ("CheckActorActions"), this, weaponList [SelectedWeaponIndex], "CheckManualControls");
				}
				break;
			case SystemEnums.cActorUpPartState.shooting:
				// Layer 0 is read here to decide when shooting returns to armed.
				AnimatorStateInfo animationState = mainAnimator.GetCurrentAnimatorStateInfo (0);
				if (animationState.normalizedTime > 0.99f) {
					actorUpPartState = SystemEnums.cActorUpPartState.armed;
				}
				break;
			case SystemEnums.cActorUpPartState.notArmed:
				if (manualAttackAllowed && action_ShootOrStrikeButton && !doingAnAttack) {
					DoNewAttack ();
				}
				break;
			case SystemEnums.cActorUpPartState.reloading:
				break;
			}
		}

		/// <summary>
		/// Fills weaponList once the container exists and the list is empty, then shows only the
		/// selected weapon, and only while armed and alive. An empty container is searched again
		/// every frame.
		/// </summary>
		private void CheckPossibleWeapons()
		{
			if (Weapons && weaponList.Count <= 0) {
				Transform weaponsContainer = SystemFunctions.GetTransformInChildsByName (Weapons, "WeaponsContainer");
				foreach (Transform weapon in weaponsContainer.transform) {
					weaponList.Add (weapon.gameObject.GetComponent<WeaponType> ());
				}
			}
			for (int i = 0; i < weaponList.Count; i++) {
				weaponList [i].gameObject.SetActive (i == SelectedWeaponIndex && actorUpPartState != SystemEnums.cActorUpPartState.notArmed && Alive);
			}
		}

		/// <summary>
		/// The container is named "WeaponsContainer" so CheckPossibleWeapons can find it later; its
		/// local transform is reset so it sits exactly on the "Weapons" child.
		/// </summary>
		private void LoadWeapons()
		{
			if (humanType == SystemEnums.cHumanType.manual || AI_WeaponsAllowed) {
				Weapons = SystemFunctions.GetTransformInChildsByName (transform, "Weapons");
				if (Weapons) {
					GameObject weaponsContainer = Instantiate<GameObject> (WeaponHandler.Singleton.weaponContainerPrefab);
					weaponsContainer.transform.parent = Weapons;
					weaponsContainer.transform.localScale = Vector3.one;
					weaponsContainer.transform.localPosition = Vector3.zero;
					weaponsContainer.transform.localRotation = Quaternion.identity;
					weaponsContainer.name = "WeaponsContainer";
					AI_HaveWeapons = true;
				}
			}
		}

		public override bool GetHasWeapons()
		{
			// Relies on the implicit bool conversion of a Unity object: true once a "Weapons"
			// child was found.
			return Weapons;
		}

		#endregion

		#region DAMAGE FUNCTIONS

		/// <summary>
		/// Returns true when this hit began a new hit reaction, which also plays the hit sound.
		/// Hits slower than 6 on either sign are ignored. A manual actor already in a hit reaction
		/// ignores further hits unless forced, while AIs always take damage.
		/// </summary>
		public bool Strike(Vector3 pos, float speed, float damage, bool freeItemGetters, bool showBlood, bool hideOnDiying, bool forceEvenIfReceivingShoting, bool enableReceivingShootAnimation, bool showStrokes, bool resetSpeedMultiplier, string zone)
		{
			if (resetSpeedMultiplier) {
				generalSpeedMultiplier = 1.0f;
			}
			receivingShootLastFrame = false;
			if (Alive && Mathf.Abs (speed) >= 6.0f) {
				// Taken before damage is applied; if enableReceivingShootAnimation is false,
				// receivingShoot stays false and the next hit also returns true.
				receivingShootLastFrame = !receivingShoot;
				if (!receivingShoot || GetAIEnabled ("Strike A") || forceEvenIfReceivingShoting) {
					if (showBlood) {
						ActorHandler.Singleton.FreeNewBlood (pos);
					}
					// AI health loses damage divided by resistance. A manual actor loses 10%, so a
					// 50-damage hit costs it 5 health.
					if (GetAIEnabled ("Strike B")) {
						AI_DetectionRadious = GeneralDefines.TOO_HIGH_VALUE;
						Health -= damage / AI_Resistance;
					} else {
						Health -= 0.1f * damage;
					}
					if (Health > 0.0f) {
						if (GetAIEnabled ("Strike C")) {
							// Integer roll 0 to 99: below 50 turns the AI into a killer, otherwise
							// it becomes scared, and a policeman always becomes a killer. Slender
							// AIs keep their behaviour, and ChangeAI_BehaviourType still protects
							// megakiller and zombie.
							if (Health >= MainDefines.MAX_HEALTH || AI_BehaviourType == SystemEnums.cBehaviourType.neutral || AI_BehaviourType == SystemEnums.cBehaviourType.peaceful) {
								float random = Random.Range (0, 100);
								if (AI_BehaviourType != SystemEnums.cBehaviourType.slender) {
									if (policeman || random < 50.0f) {
										ChangeAI_BehaviourType (SystemEnums.cBehaviourType.killer);
									} else {
										ChangeAI_BehaviourType (SystemEnums.cBehaviourType.scared);
									}
								}
							}
						}
						receivingShoot = enableReceivingShootAnimation;
						if (!GetAIEnabled ("Strike D") && GuiHandler.Singleton && showStrokes) {
							GuiHandler.Singleton.NewStroke ();
						}
					} else {
						// On death health is clamped to 0. AIs may drop an item getter 2 m above
						// them, while a manual actor gets its spine reset and the GUI death call.
						Health = 0.0f;
						if (GetAIEnabled ("Strike E")) {
							if (freeItemGetters) {
								ActorHandler.Singleton.FreeNewItemGetter (transform.position + 2.0f * Vector3.up);
							}
						} else {
							if (MainSpine) {
								MainSpine.localRotation = MainSpineOriginalRotation;
							}
							if (GuiHandler.Singleton) {
								GuiHandler.Singleton.Died ();
							}
						}
						mainAnimator.enabled = false;
						mainAgent.enabled = false;
						ActorHandler.Singleton.NewKill (this);
						// The actor is either hidden far away or turned into a ragdoll, with child
						// velocities derived from the hit position and speed.
						if (hideOnDiying) {
							gameObject.SetActive (false);
							transform.position = GeneralDefines.HIDDEN_POSITION;
						} else {
							SystemFunctions.ActivateAllChildsRigidBody (transform);
							SystemFunctions.SetVelocityToAllChilds (transform, pos, transform.position, speed, 10.9f);
						}
						mainRigidBody.isKinematic = true;
						mainCollider.enabled = false;
						// The meat explosion path deactivates the actor even when it was not
						// hidden above.
						if (meatExplosionForDead) {
							gameObject.SetActive (false);
							GameObject meatExplosion = Instantiate<GameObject> (meatExplosionForDead);
							Destroy (meatExplosion, 4.0f);
							meatExplosion.transform.position = transform.position;
						}
						GetComponent<AudioSource> ().PlayOneShot (SoundHandler.Singleton.GetRandomScreamAudio (visualType));
					}
				}
			}
			if (receivingShootLastFrame && GetComponent<AudioSource> ()) {
				GetComponent<AudioSource> ().Play ();
			}
			return receivingShootLastFrame;
		}

		#endregion
	}
}
