/*
 * Child trigger of an ItemGetter that fires when the main actor touches it on foot, or in a
 * vehicle if drivableCanGet. The pickup then applies its effect, and its parent is deactivated,
 * this detector included.
 */
using UnityEngine;

using VacuumShaders.CurvedWorld;


namespace MelsaVex.VRSystem
{
public class ItemGetterDetector : MonoBehaviour {

	public bool drivableCanGet;
	private ItemGetter ItemGetter;

	void Start () 
	{
		ItemGetter = transform.parent.gameObject.GetComponent<ItemGetter>();
	}

	void OnTriggerEnter (Collider col) 
	{
		if (TotalHandler.Singleton != null && TotalHandler.Singleton.MainActor != null && col.gameObject == TotalHandler.Singleton.MainActor.gameObject)
		{
			if (TotalHandler.Singleton.MainActor.GetComponent<ActorTypeExpanded>().controllableType == SystemEnums.cControllableType.human || drivableCanGet)
			{
				ItemGetter.HandleItemType();
				ItemGetter.gameObject.SetActive(false);
			}
		}
	}
}

}
