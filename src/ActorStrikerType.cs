/*
 * Applies a hit when something enters, or stays in, this object's trigger. Animals are handed the
 * striker itself, characters found up the collider's hierarchy take randomized damage through
 * Strike, and knockable objects can be launched with Explode. When the struck object is the main
 * actor's vehicle, the hit goes to the player character instead. Subclasses hook in through
 * StartExpanded, UpdateExpanded and ThingsToDoExpanded. NormalProjectile sets speed, damage,
 * killer and bulletDirection before each shot.
 */
using UnityEngine;


namespace MelsaVex.VRSystem
{
public class ActorStrikerType : MonoBehaviour 
{
	
	public bool showDebug;
	public float speed = 1.0f; 
	public float damage = 25.0f;
	/// <summary>
	/// Upper bound of the divisor for damage: 1 gives exact damage, and 2 with damage 25 gives
	/// between 12.5 and 25.
	/// </summary>
	public float damageRandomSplitter = 1.0f;
	/// <summary>
	/// NormalProjectile sets this to the projectile's velocity. Bullet hits are placed 0.1 times
	/// this vector behind the striker, so at a velocity of 50 forward the hit point is 5 units
	/// back.
	/// </summary>
	public Vector3 bulletDirection = Vector3.zero;
	/// <summary>
	/// Exactly one of OnTriggerStay or OnTriggerEnter strikes. With stay, a target is hit on every
	/// physics step while it overlaps.
	/// </summary>
	public bool doOnTriggerStay = false;
	public bool affectsToMainActor = true;
	public bool freeItemGetters = true;
	public bool weAreABullet = false;
	public bool handWeapon = false;
	public bool showBlood = true;
	/// <summary>
	/// Collider object this striker never hits, such as the shooter.
	/// </summary>
	public GameObject killer;
	
	public bool hideHumanTypeOnDiying = false; // used to hide actors after dying
	
	public bool allowDrivableStrikes = false;

	private bool strikerEnabled = true;

	public TransformShaker transformShaker;
	ActorTypeExpanded ActorTypeExpandedParent;

	HumanType lastKilledHumanType=null;	// the last strikered human type

    AudioSource actualAudio;

	// Use this for initialization
	void Start () 
	{
		// The parent actor is excluded from hits, both as the collider and as the struck
		// character.
		ActorTypeExpandedParent = SystemFunctions.GetParentActorTypeExpanded(this.transform);

        actualAudio = this.gameObject.GetComponent<AudioSource>();

		StartExpanded();
	}

	/// <summary>
	/// Write-only; while false, ThingsToDo ignores every contact.
	/// </summary>
	protected bool StrikerEnabled {
		
		set {
			strikerEnabled = value;
		}
	}

    protected virtual void StartExpanded () 
    {
		
	}

	public HumanType LastKilledHumanType {
		
		get {
			return lastKilledHumanType;
		}

		set {
			lastKilledHumanType = value;
		}
	}

	void OnCollisionEnter (Collision col) 
	{
		
	}

	protected virtual void UpdateExpanded () 
	{
		
	}

	// Update is called once per frame
	void Update () 
	{
		UpdateExpanded();
	}

	void OnTriggerStay (Collider col) 
	{
		// if it does trigger stay
		if (doOnTriggerStay)
			ThingsToDo(col);
	}

	void OnTriggerEnter (Collider col) 
	{
		// if it does trigger enter
		if (!doOnTriggerStay)
			ThingsToDo(col);
	}

	protected virtual void ThingsToDoExpanded (Collider col) 
	{



	}

	void ThingsToDo (Collider col) 
	{
		// No hit happens unless the game handler, its main actor and the player character all
		// exist.
		if (TotalHandler.Singleton && TotalHandler.Singleton.MainActor && HumanType.Singleton && strikerEnabled)
		{
			
			GeneralAnimalType animalType = col.gameObject.GetComponent<GeneralAnimalType>();
			if (animalType != null)
			{
				// Animals get the striker itself, and nothing else is done for them.
				animalType.Shoot(this);
			}
			else
			{
				bool acceptedGetter = true;
				
				if (col.gameObject == killer)
				{
					acceptedGetter = false;
				}
				
				if ((ActorTypeExpandedParent != null) && (col.gameObject == ActorTypeExpandedParent.gameObject))
				{
					acceptedGetter = false;
				}
				
				// With this off, only colliders under a character other than the player are
				// accepted. Objects with no character parent, knockable ones included, are skipped
				// too.
				if (!affectsToMainActor)
				{
					HumanType HumanTypeParentExpanded = SystemFunctions.GetParentHumanType(col.transform);
					
					if (HumanTypeParentExpanded != null) 
					{
						if (HumanType.Singleton.gameObject == HumanTypeParentExpanded.gameObject)
						{
							acceptedGetter = false;
						}
					} 
					else 
					{
						acceptedGetter = false;
					}
				}
				
				if (acceptedGetter)
				{
					// si es un humano
					HumanType HumanTypeParent = SystemFunctions.GetParentHumanType(col.transform);
					
					
					if (HumanTypeParent != null) 
					{
						
						if ((ActorTypeExpandedParent != null) && (HumanTypeParent.gameObject == ActorTypeExpandedParent.gameObject))
						{
							acceptedGetter = false;
						}
						if (acceptedGetter)
						{
						
							Vector3 _masterPosition = this.transform.position;
							if (weAreABullet)
							{
								_masterPosition = this.transform.position - 0.1f * bulletDirection;
							}
							
							float finalDamage = damage / Random.Range(1.0f, damageRandomSplitter);

							// In 2D the hit point ignores the striker and uses the character's
							// position. It is randomly lowered by 0.5 or left as is, since
							// Random.Range(0, 2) yields 0 or 1.
							if (TotalHandler.Singleton.sceneIn2D)
								HumanTypeParent.Strike(HumanTypeParent.transform.position + 0.5f * (-1 + Random.Range(0, 2)) * Vector3.up, speed, finalDamage, freeItemGetters, showBlood, hideHumanTypeOnDiying, false, true, true, true, "OnTriggerEnter from "+ gameObject.name);
							else
								HumanTypeParent.Strike(_masterPosition, speed, finalDamage, freeItemGetters, showBlood, hideHumanTypeOnDiying, false, true, true, true, "OnTriggerEnter from "+ gameObject.name);

							ThingsToDoExpanded(col);
							// Recorded after every accepted character hit, whether or not it
							// killed.
							lastKilledHumanType = HumanTypeParent;
							
							if (transformShaker != null)
							{
								transformShaker.Restart();
							}
							
							if (SoundHandler.Singleton != null)
							{
								SoundHandler.Singleton.NewStrike();
							}
						}
					}
					
					// si es un objeto explosionable
					ExplosionableType ExplosionableTypeParent = SystemFunctions.GetParentExplosionableType(col.transform);
					if (ExplosionableTypeParent != null) 
					{
						// Knockback needs drivable strikes allowed and a contact that passed the
						// checks above. The object is launched away from the striker's position.
						if(allowDrivableStrikes && acceptedGetter)
						{
							Vector3 _masterPosition = this.transform.position;
							
							if (weAreABullet)
							{
								_masterPosition = this.transform.position - 0.1f * bulletDirection;
							}
							
							float finalDamage = damage / Random.Range(1.0f, damageRandomSplitter);
							
							ExplosionableTypeParent.Explode(this.transform.position, "OnTriggerEnter");
						}
						
						// Hitting the main actor's vehicle damages the player character instead.
						// In 2D the hit point is the vehicle's position with the same random 0 or
						// -0.5 vertical offset.
						if (ExplosionableTypeParent.gameObject == TotalHandler.Singleton.MainActor.gameObject)
						{
							Vector3 _masterPosition = this.transform.position;
							
							float finalDamage = damage / Random.Range(1.0f, damageRandomSplitter);

							if (TotalHandler.Singleton.sceneIn2D)
								HumanType.Singleton.Strike(ExplosionableTypeParent.transform.position + 0.5f * (-1 + Random.Range(0, 2)) * Vector3.up, speed, finalDamage, freeItemGetters, showBlood, hideHumanTypeOnDiying, false, true, true, true, "OnTriggerEnter from "+ gameObject.name);
							else
								HumanType.Singleton.Strike(_masterPosition, speed, finalDamage, freeItemGetters, showBlood, hideHumanTypeOnDiying, false, true, true, true, "OnTriggerEnter from "+ gameObject.name);

							ThingsToDoExpanded(col);

							if (transformShaker != null)
							{
								transformShaker.Restart();
							}
							
							if (SoundHandler.Singleton != null)
							{
								SoundHandler.Singleton.NewStrike();
							}
						}		
					}
				}
			}
		}
	}
}

}
