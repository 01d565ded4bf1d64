/*
 * Runs a wandering animal as a state machine over idle, walk, run, getHit and dead, moving with a
 * NavMeshAgent and playing legacy Animation clips. Start randomizes the heading and the first idle
 * timer, then Reset restores life and enters idle. Update advances the current state from a shared
 * countdown and the agent's path, then tilts the animal to the terrain normal while it faces its
 * steering target. Shoot takes the damage and acts only when the striker's speed reaches 6.
 */
using UnityEngine;
using System;
using MelsaVex.VRSystem;

namespace MelsaVex.VRSystem
{
  public class GeneralAnimalType : MonoBehaviour {

	public bool debug;
	public int directionFixer = 1;
	public AnimationClip idleClip;
	public AnimationClip walkClip;
	public AnimationClip runClip;
	public AnimationClip getHitClip;
	public AnimationClip deadClip;
	public float initialLife = 50;

	private float life = 100;
	private AnimationClip actualClip;
	private Animation mainAnimation;
	private NavMeshAgent mainAgent;
	private Vector3 basePosition;
	private Vector3 targetPosition;
	private float counterBetweenPositionChange = 9f;
	private Quaternion lookRotation;

	private cAnimalState animalState;
	//
	enum cAnimalState{
		idle,
		walk,
		run,
		getHit,
		dead
	};
	//__________________
	void Start () {

		basePosition = this.transform.position;
		this.transform.Rotate(UnityEngine.Random.Range(0,360)*Vector3.up);
		lookRotation = this.transform.rotation;
		mainAnimation = this.gameObject.GetComponent<Animation>();
		mainAgent = this.gameObject.GetComponent<NavMeshAgent>();
		counterBetweenPositionChange = UnityEngine.Random.Range(0,9);
		mainAgent.angularSpeed = 120f;
		mainAgent.stoppingDistance = 0.5f;
		// Rotation is left to Update, which blends toward a terrain-aligned look rotation.
		mainAgent.updateRotation = false;
		Reset();
	}
	//________________
	Vector3 GetTerrainNormal(){
		if (!TerrainSingletoner.Singleton){
			return Vector3.up;
		}
		Vector3 relativePosition = this.transform.position - TerrainSingletoner.Singleton.transform.position;
		// The position relative to the terrain origin, divided by the terrain size, gives the 0..1
		// coordinates that GetInterpolatedNormal expects; for example, 250 units into a 500-unit
		// terrain samples at 0.5.
		Vector2 samplePosition = new Vector2(relativePosition.x / TerrainSingletoner.Singleton.terrainData.size.x, relativePosition.z / TerrainSingletoner.Singleton.terrainData.size.z);
		return TerrainSingletoner.Singleton.terrainData.GetInterpolatedNormal(samplePosition.x, samplePosition.y);
	}
	//___________________
	void Reset(){
		life = initialLife;
		GoToIdleState();
	}
	//___________________
	public void Shoot(ActorStrikerType striker){
		// A hit spawns blood, subtracts damage, and moves the animal to getHit, or to dead once
		// life is zero or below.
		if (Mathf.Abs(striker.speed) >= 6f){
			ActorHandler.Singleton.FreeNewBlood(striker.transform.position);
			life -= striker.damage;
			if (life>0){
				GoToHitState();
			}
			else{
				GoToDeadState();
			}
		}
	}
	//___________________
	void GoToHitState(){
		// A hit during getHit or run changes no animation, but life has already been reduced, so a
		// running animal can still die.
		if (animalState != cAnimalState.getHit && animalState != cAnimalState.run){
			actualClip = getHitClip;
			mainAgent.speed = 0;
			mainAnimation.Stop();
			mainAnimation.Play(actualClip.name);
			animalState = cAnimalState.getHit;
		}
	}
	//___________________
	void GoToDeadState(){
		if (animalState != cAnimalState.dead){
			actualClip = deadClip;
			mainAgent.speed = 0;
			mainAnimation.Stop();
			mainAnimation.Play(actualClip.name);
			animalState = cAnimalState.dead;
		}
	}
	//____________________
	void GoToIdleState(){
		// Integer Random.Range excludes the upper bound, so idle lasts 9 to 17 seconds before
		// walking starts.
		counterBetweenPositionChange = UnityEngine.Random.Range(9,18);
		actualClip = idleClip;
		mainAgent.speed = 0;
		mainAgent.SetDestination(basePosition);
		animalState = cAnimalState.idle;
	}
	//____________________
	void GoToWalkingState(){
		targetPosition = this.transform.position + new Vector3(UnityEngine.Random.Range(-9,9), 0, UnityEngine.Random.Range(-9,9));
		actualClip = walkClip;
		mainAgent.speed = 1;
		animalState = cAnimalState.walk;
	}
	//____________________
	void GoToRunState(){
		actualClip = runClip;
		mainAgent.speed = 9;
		animalState = cAnimalState.run;
	}
	//____________________
	void Update () {
		if (debug){
			Debug.Log("animalState: "+animalState);
		}
		switch (animalState){
			case cAnimalState.idle:
				if (counterBetweenPositionChange <= 0f){
					GoToWalkingState();
				}
				mainAnimation.CrossFade(actualClip.name, 1f);
				break;
			case cAnimalState.walk:
				// Distance is measured to the target before its height is flattened. Within 2
				// units the animal returns to idle; with no path it picks a new target up to 40
				// units away.
				Vector3 aux = targetPosition;
				targetPosition.y = this.transform.position.y;
				float dist = Vector3.Distance(this.transform.position, aux);
				if (dist <= 2f){
					GoToIdleState();
				}
				else if (!mainAgent.hasPath){
					targetPosition = this.transform.position + new Vector3(UnityEngine.Random.Range(-40,40), 0f, UnityEngine.Random.Range(-40,40));
					counterBetweenPositionChange = UnityEngine.Random.Range(9,13);
				}
				mainAgent.SetDestination(targetPosition);
				mainAnimation.CrossFade(actualClip.name, 1f);
				break;
			case cAnimalState.getHit:
				// The hit clip plays without a crossfade, and once it ends the animal flees in the
				// run state.
				if (!mainAnimation.isPlaying){
					GoToRunState();
				}
				break;
			case cAnimalState.run:
				if (counterBetweenPositionChange <= 0f || !mainAgent.hasPath){
					targetPosition = this.transform.position + new Vector3(UnityEngine.Random.Range(-40,40), 0f, UnityEngine.Random.Range(-40,40));
					counterBetweenPositionChange = UnityEngine.Random.Range(9,13);
				}
				mainAgent.SetDestination(targetPosition);
				mainAnimation.CrossFade(actualClip.name, 1f);
				break;
			case cAnimalState.dead:
				break;
		}
		Vector3 normal = GetTerrainNormal();
		// directionFixer scales the facing vector; with -1 the animal faces away from its steering
		// target.
		Vector3 direction = this.directionFixer*(mainAgent.steeringTarget - transform.position);
		direction.y = 0;
		// The previous lookRotation is kept until the flattened direction is longer than 0.1,
		// which keeps LookRotation away from near-zero vectors.
		if (direction.magnitude > 0.1f && normal.magnitude > 0.1f){
			Quaternion directionRotation = Quaternion.LookRotation(direction, Vector3.up );
			Quaternion lookQuat = Quaternion.FromToRotation( Vector3.up, normal ); 
			lookRotation = lookQuat * directionRotation;
		}
		// At 60 fps, each frame turns about 8% of the remaining angle (1/60 divided by 0.2).
		this.transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime / 0.2f); 
		counterBetweenPositionChange -= Time.deltaTime;
	}
  }
}
