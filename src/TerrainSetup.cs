/*
 * Each frame, sets this terrain's heightmap pixel error and base map distance from the
 * controllable type of the main actor, read through TotalHandler.Singleton.
 */
using UnityEngine;

namespace MelsaVex.VRSystem {
	public class TerrainSetup : MonoBehaviour {

		private Terrain actualTerrain = null;

		public TerrainSetup() {
		}

		// Use this for initialization
		void Start () {
			actualTerrain = GetComponent<Terrain> ();
		}
	
		// Update is called once per frame
		void Update () {
			switch (TotalHandler.Singleton.MainActor.controllableType) {
			case SystemEnums.cControllableType.human:
				actualTerrain.heightmapPixelError = 200.0f;
				actualTerrain.basemapDistance = 400.0f;
				break;
			case SystemEnums.cControllableType.landDrivable:
				actualTerrain.heightmapPixelError = 200.0f;
				actualTerrain.basemapDistance = 400.0f;
				break;
			case SystemEnums.cControllableType.seaDrivable:
				actualTerrain.heightmapPixelError = 200.0f;
				actualTerrain.basemapDistance = 400.0f;
				break;
			// Air vehicles get finer terrain: pixel error 20 instead of 200, and base map distance
			// 2000 instead of 400. Human, land and sea types share the coarser values.
			case SystemEnums.cControllableType.airDrivable:
				actualTerrain.heightmapPixelError = 20.0f;
				actualTerrain.basemapDistance = 2000.0f;
				break;
			}
		}
	}
}
